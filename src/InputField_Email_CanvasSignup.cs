/*
 * Drives the optional email field of the signup canvas. Each frame, while this field has focus,
 * the canvas shows, no dialog is open and no request runs, Tab moves to login and Shift+Tab to the
 * repeat password; holding Escape clears the field. On select it may lock the canvas and open the
 * Yes/No dialog when the username itself validates as an email and differs from the stored email;
 * a select while that dialog is open closes it and blocks reopening for 0.1 seconds. Each edit
 * copies the text into the account email and rechecks the signup button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class InputField_Email_CanvasSignup : MonoBehaviour
{
	[Header("Scripts")]
	public Backend_Client_ValidateText Backend_Client_ValidateText_Script;
	public Canvas_DialogBoxYesNo Canvas_DialogBoxYesNo_Script;
	public Canvas_Signup Canvas_Signup_Script;
	public Torberel_HTTP Torberel_HTTP_Script;
	public SFX_InputField SFX_InputField_Script;

	[Header("Game Objects")]
	public Canvas Canvas_Signup_GO;
	public Canvas Canvas_DialogBoxOK_GO;
	public Canvas Canvas_DialogBoxYesNo_GO;
	public InputField InputField_Email_CanvasSignup_GO;
	public InputField InputField_Login_CanvasSignup_GO;
	public InputField InputField_Password2_CanvasSignup_GO;
	public Text Text_StatusMessage_CanvasSignup_GO;

	[Header("Variables")]
	private bool SupressDialogBoxYesNo = false;


	//// UPDATE ////
	void Update () 
	{
		// isFocused is true only for the field taking keyboard input, so the key handling below
		// runs in one field's script at a time.
		if (InputField_Email_CanvasSignup_GO.isFocused == true && Canvas_Signup_GO.enabled == true &&
			Canvas_DialogBoxYesNo_GO.enabled == false && Canvas_DialogBoxOK_GO.enabled == false && Torberel_HTTP_Script.HTTP_active == false)
		{
			// Note: The event where the Shift key and Tab are both pressed will send two events so the logic here handles that
			if (Input.GetKey(KeyCode.LeftShift) == true || Input.GetKey(KeyCode.RightShift) == true)
			{
				// With Shift held only Shift+Tab acts, and the plain Tab branch is skipped, so one
				// press moves focus by one field.
				if (Input.GetKeyDown(KeyCode.Tab) == true)
				{
					SFX_InputField_Script.OnSelect();
					InputField_Password2_CanvasSignup_GO.Select();
					// Only this field's Tab handling rechecks the signup button right after moving
					// focus.
					Canvas_Signup_Script.SetState_ButtonSignup();
				}

			}
			else if (Input.GetKeyDown(KeyCode.Tab) == true)
			{
				SFX_InputField_Script.OnSelect();
				InputField_Login_CanvasSignup_GO.Select();
				Canvas_Signup_Script.SetState_ButtonSignup();
			}

		}//end:focused=true


		// Uses the stored focus name rather than isFocused, and GetKey rather than GetKeyDown, so
		// the clearing repeats on each frame Escape is held.
		if (Backend.singleton.InputFieldFocused == "InputField_Email_CanvasSignup" && Canvas_Signup_GO.enabled == true &&
			Input.GetKey(KeyCode.Escape) == true && Canvas_DialogBoxYesNo_GO.enabled == false && Canvas_DialogBoxOK_GO.enabled == false && Torberel_HTTP_Script.HTTP_active == false)
		{
			InputField_Email_CanvasSignup_GO.ActivateInputField();
			// Both the stored email and the visible text are cleared; ActivateInputField keeps the
			// caret in the field.
			Backend_Account.singleton.email = string.Empty;
			InputField_Email_CanvasSignup_GO.text = string.Empty;

		}//end:Escape

	}//end:Update



	public void OnSelect()
	{
		Backend.singleton.InputFieldFocused = "InputField_Email_CanvasSignup";

		bool EmailAddress = Backend_Client_ValidateText_Script.EmailAddress(Backend_Account.singleton.username);
		if (EmailAddress == true && Backend_Account.singleton.username != Backend_Account.singleton.email && Canvas_DialogBoxYesNo_GO.enabled == false &&
			Canvas_Signup_GO.enabled == true && SupressDialogBoxYesNo == false && Torberel_HTTP_Script.HTTP_active == false)
		{
			// Set before DisableCanvas so that call leaves the signup button enabled once.
			Canvas_Signup_Script.BypassSetSignupButtonState = true;
			Canvas_Signup_Script.DisableCanvas();
			Canvas_DialogBoxYesNo_Script.ShowCanvas();

		}
		else if (Canvas_DialogBoxYesNo_GO.enabled == true && Canvas_Signup_GO.enabled == true && Torberel_HTTP_Script.HTTP_active == false)
		{
			// Closing the dialog here and starting the timer means a new select within 0.1 seconds
			// skips the first branch.
			SupressDialogBoxYesNo = true;			// Supresses calling Dialog Box YesNo because of record oddness in this
			Canvas_DialogBoxYesNo_GO.enabled = false;
			StartCoroutine(SupressDialogBoxYesNo_IEnumerator(0.1f));
		}

		// Runs in every case, then the status line is replaced with the optional-email hint.
		Canvas_Signup_Script.SetState_ButtonSignup();
		Text_StatusMessage_CanvasSignup_GO.text = "E-mail for password reset (Optional)";

	}//end:OnSelect



	IEnumerator SupressDialogBoxYesNo_IEnumerator(float supress_for_seconds)
	{
		yield return new WaitForSeconds(supress_for_seconds);
		SupressDialogBoxYesNo = false;
	}//end:SupressDialogBoxYesNo_IEnumerator



	public void OnDeselect()
	{
		if (Canvas_Signup_GO.enabled == true && Torberel_HTTP_Script.HTTP_active == false)
		{
			// The focus name is only cleared while the canvas is shown and idle, so it survives a
			// deselect during a request or while the canvas is hidden.
			Backend.singleton.InputFieldFocused = string.Empty;
		}

	}//end:OnDeselect



	public void UpdateEmail()
	{
		// Edits during a request or with the canvas hidden are ignored: neither the account email
		// nor the button state changes.
		if (Canvas_Signup_GO.enabled == true && Torberel_HTTP_Script.HTTP_active == false)
		{
			SFX_InputField_Script.OnKeyboardType();
			Backend_Account.singleton.email = InputField_Email_CanvasSignup_GO.text;
			Canvas_Signup_Script.SetState_ButtonSignup();

		}//end:HTTP is not active

	}//end:UpdateEmail

}//end:InputField_Email_CanvasSignup
