/*
 * Drives the login field of the signup canvas. Start marks it as the focused field and shows a
 * hint that the login may be an email. Each frame, while it has focus and no dialog or request
 * blocks input, Tab moves to the first password and Shift+Tab to the email field; holding Escape
 * clears both the field and the account username. Select, deselect and edit handlers keep the
 * shared focus name and stored username in step and recheck the signup button.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputField_Login_CanvasSignup : MonoBehaviour
{
	[Header("Scripts")]
	public Canvas_Signup Canvas_Signup_Script;
	public Torberel_HTTP Torberel_HTTP_Script;
	public SFX_InputField SFX_InputField_Script;

	[Header("Game Objects")]
	public Canvas Canvas_Signup_GO;
	public Canvas Canvas_DialogBoxOK_GO;
	public Canvas Canvas_DialogBoxYesNo_GO;
	public InputField InputField_Email_CanvasSignup_GO;
	public InputField InputField_Login_CanvasSignup_GO;
	public InputField InputField_Password1_CanvasSignup_GO;
	public Text Text_StatusMessage_CanvasSignup_GO;


	//// START ////
	void Start ()
	{
		// Set at start, so the Escape check below applies to this field before the user selects
		// anything.
		Backend.singleton.InputFieldFocused = "InputField_Login_CanvasSignup";

		Text_StatusMessage_CanvasSignup_GO.text = "Login can be an E-mail";

	}//end:Start



	//// UPDATE ////
	public void Update () 
	{
		if (InputField_Login_CanvasSignup_GO.isFocused == true && Canvas_Signup_GO.enabled == true &&
			Canvas_DialogBoxYesNo_GO.enabled == false && Canvas_DialogBoxOK_GO.enabled == false && Torberel_HTTP_Script.HTTP_active == false)
		{
			// Note: The event where the Shift key and Tab are both pressed will send two events so the logic here handles that
			if (Input.GetKey(KeyCode.LeftShift) == true || Input.GetKey(KeyCode.RightShift) == true)
			{
				// Shift+Tab wraps backwards to the email field, the last in the order login,
				// password, repeat password, email.
				if (Input.GetKeyDown(KeyCode.Tab) == true)
				{
					SFX_InputField_Script.OnSelect();
					InputField_Email_CanvasSignup_GO.Select();
				}

			}
			else if (Input.GetKeyDown(KeyCode.Tab) == true)
			{
				SFX_InputField_Script.OnSelect();
				InputField_Password1_CanvasSignup_GO.Select();
			}

		}//end:LoginFocused=true


		// Keyed to the shared focus name and held Escape, so clearing repeats on each frame the
		// key stays down.
		if (Backend.singleton.InputFieldFocused == "InputField_Login_CanvasSignup" && Canvas_Signup_GO.enabled == true &&
			Input.GetKey(KeyCode.Escape) == true && Canvas_DialogBoxYesNo_GO.enabled == false && Canvas_DialogBoxOK_GO.enabled == false && Torberel_HTTP_Script.HTTP_active == false)
		{
			InputField_Login_CanvasSignup_GO.ActivateInputField();
			Backend_Account.singleton.username = string.Empty;
			InputField_Login_CanvasSignup_GO.text = string.Empty;
		}

	}//end:Update



	public void OnSelect()
	{
		// Ignored while the canvas is hidden or a request runs, so focus changes then do not
		// overwrite the focus name.
		if (Canvas_Signup_GO.enabled == true && Torberel_HTTP_Script.HTTP_active == false)
		{
			Backend.singleton.InputFieldFocused = "InputField_Login_CanvasSignup";
			Canvas_Signup_Script.SetState_ButtonSignup();
		}

	}//end:OnSelect



	public void OnDeselect()
	{
		if (Canvas_Signup_GO.enabled == true && Torberel_HTTP_Script.HTTP_active == false)
		{
			Backend.singleton.InputFieldFocused = string.Empty;
		}

	}//end:OnDeselect



	public void UpdateUsername()
	{
		if (Canvas_Signup_GO.enabled == true && Torberel_HTTP_Script.HTTP_active == false)
		{
			SFX_InputField_Script.OnKeyboardType();
			// The raw text is stored without trimming; SetState_ButtonSignup then checks it
			// through the account's username.
			Backend_Account.singleton.username = InputField_Login_CanvasSignup_GO.text;
			Canvas_Signup_Script.SetState_ButtonSignup();
		}

	}//end:UpdateUsername

}//end:InputField_Login_CanvasSignup
