/*
 * Drives the first password field of the signup canvas. While it has focus and no dialog or
 * request blocks input, Tab moves to the repeat field and Shift+Tab back to login; holding Escape
 * clears the field and the account's password. Select and deselect keep the shared focus name, and
 * each edit copies the text into the account password and rechecks the signup button, whose rules
 * include both passwords matching.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputField_Password1_CanvasSignup : MonoBehaviour
{
	[Header("Scripts")]
	public Canvas_Signup Canvas_Signup_Script;
	public Torberel_HTTP Torberel_HTTP_Script;
	public SFX_InputField SFX_InputField_Script;

	[Header("Game Objects")]
	public Canvas Canvas_Signup_GO;
	public Canvas Canvas_DialogBoxOK_GO;
	public Canvas Canvas_DialogBoxYesNo_GO;
	public InputField InputField_Login_CanvasSignup_GO;
	public InputField InputField_Password1_CanvasSignup_GO;
	public InputField InputField_Password2_CanvasSignup_GO;


	//// UPDATE ////
	void Update () 
	{
		if (InputField_Password1_CanvasSignup_GO.isFocused == true && Canvas_Signup_GO.enabled == true &&
			Canvas_DialogBoxYesNo_GO.enabled == false && Canvas_DialogBoxOK_GO.enabled == false && Torberel_HTTP_Script.HTTP_active == false)
		{
			// Note: The event where the Shift key and Tab are both pressed will send two events so the logic here handles that
			if (Input.GetKey(KeyCode.LeftShift) == true || Input.GetKey(KeyCode.RightShift) == true)
			{
				// Inside the Shift branch, so Shift+Tab moves focus only backwards, once per
				// press.
				if (Input.GetKeyDown(KeyCode.Tab) == true)
				{
					SFX_InputField_Script.OnSelect();
					InputField_Login_CanvasSignup_GO.Select();
				}

			}
			else if (Input.GetKeyDown(KeyCode.Tab) == true)
			{
				SFX_InputField_Script.OnSelect();
				InputField_Password2_CanvasSignup_GO.Select();
			}

		}//end:focused=true


		// GetKey stays true on every frame Escape is held, so the field is cleared again each
		// frame.
		if (Backend.singleton.InputFieldFocused == "InputField_Password1_CanvasSignup" && Canvas_Signup_GO.enabled == true &&
			Input.GetKey(KeyCode.Escape) == true && Canvas_DialogBoxYesNo_GO.enabled == false && Canvas_DialogBoxOK_GO.enabled == false && Torberel_HTTP_Script.HTTP_active == false)
		{
			InputField_Password1_CanvasSignup_GO.ActivateInputField();
			// The account password is cleared along with the text, so the next match check in
			// SetState_ButtonSignup sees an empty value.
			Backend_Account.singleton.password = string.Empty;
			InputField_Password1_CanvasSignup_GO.text = string.Empty;
		}

	}//end:Update



	public void OnSelect()
	{
		if (Canvas_Signup_GO.enabled == true && Torberel_HTTP_Script.HTTP_active == false)
		{
			// Records this field as focused only while the canvas is shown and idle.
			Backend.singleton.InputFieldFocused = "InputField_Password1_CanvasSignup";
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



	public void UpdatePassword1()
	{
		if (Canvas_Signup_GO.enabled == true && Torberel_HTTP_Script.HTTP_active == false)
		{
			SFX_InputField_Script.OnKeyboardType();
			// Stored raw, spaces included; comparing it with the second password is left to the
			// validator.
			Backend_Account.singleton.password = InputField_Password1_CanvasSignup_GO.text;
			Canvas_Signup_Script.SetState_ButtonSignup();
		}

	}//end:UpdatePassword1

}//end:InputField_Password1_CanvasSignup
