/*
 * Controls the signup canvas: it shows and clears the four input fields and the remember-me
 * toggle, locks and unlocks them around requests, and decides after each edit whether the signup
 * button may be used. The field scripts call SetState_ButtonSignup as the user types or moves
 * focus, while the request flow relies on DisableCanvas, ResetCanvas and HideCanvas. The shared
 * Torberel_HTTP_Script.HTTP_active flag gates most changes, so little is altered while a request
 * runs. CallingScript decides which canvas HideCanvas returns to.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Canvas_Signup : MonoBehaviour
{
	[Header("Scripts")]
	public Backend_Client_ValidateText Backend_Client_ValidateText_Script;
	public Button_Signup_CanvasSignup Button_Signup_CanvasSignup_Script;
	public Canvas_CreateProfile Canvas_CreateProfile_Script;
	public Canvas_Login Canvas_Login_Script;
	public Torberel_HTTP Torberel_HTTP_Script;

	[Header("Game Objects")]
	public Canvas Canvas_DialogBoxOK_GO;
	public Button Button_Signup_CanvasSignup_GO;
	public Button Button_Cancel_CanvasSignup_GO;
	public Canvas Canvas_Signup_GO;
	public Image Image_ButtonCancel_Border_CanvasSignup_GO;
	public Image Image_ButtonSignup_Border_CanvasSignup_GO;
	public InputField InputField_Login_CanvasSignup_GO;
	public InputField InputField_Password1_CanvasSignup_GO;
	public InputField InputField_Password2_CanvasSignup_GO;
	public InputField InputField_Email_CanvasSignup_GO;
	public Sprite Sprite_Button_Border_PointerExit_CanvasSignup_GO;
	public Text Text_StatusMessage_CanvasSignup_GO;
	public Toggle ToggleSquare_RememberMe_CanvasSignup_GO;
	/// <summary>
	/// One-shot flag read by DisableCanvas: when true, the next DisableCanvas leaves the signup
	/// Button component enabled and resets the flag to false, so the call after that disables it
	/// again.
	/// </summary>
	public bool BypassSetSignupButtonState = false;

	[Header("Variables")]
	public string CallingScript = String.Empty;


	//// START ////
	void Start()
	{
		Canvas_Signup_GO = GetComponent<Canvas>();

		// Outside the editor, restores the start scene's size in windowed mode whenever the screen
		// width differs from it; a matching width with a different height is left alone.
		if (Screen.width != Backend.singleton.StartSceneWidth && !Application.isEditor)
		{
			Screen.SetResolution(Backend.singleton.StartSceneWidth, Backend.singleton.StartSceneHeight, false);
		}
	}


    public void ShowCanvas()
	{
		// Account state is reset and every field blanked, so each visit starts empty with focus in
		// the login field; the toggle is switched off before it is made interactable.
		Backend_Client_Settings.singleton.DelaySFX(0.1f);
		Backend_Account.singleton.ResetVariables();
		Canvas_Signup_GO.enabled = true;
		InputField_Login_CanvasSignup_GO.text = string.Empty;
		InputField_Password1_CanvasSignup_GO.text = string.Empty;
		InputField_Password2_CanvasSignup_GO.text = string.Empty;
		InputField_Email_CanvasSignup_GO.text = string.Empty;
		InputField_Login_CanvasSignup_GO.ActivateInputField();
		ToggleSquare_RememberMe_CanvasSignup_GO.isOn = false;
		ToggleSquare_RememberMe_CanvasSignup_GO.interactable = true;

		// Refer to Message related code
		Torberel_HTTP_Script.Text_StatusMessage_GO = Text_StatusMessage_CanvasSignup_GO;

	}//end:ShowCanvas



	public void HideCanvas()
	{
		// Closing is ignored while a request is active, so the user cannot leave mid-request; on
		// exit the signup button is also made non-interactable.
		if (Torberel_HTTP_Script.HTTP_active == false)
		{
			Canvas_Signup_GO.enabled = false;
			Button_Signup_CanvasSignup_GO.interactable = false;

			// CallingScript is cleared before either target is shown, so a later close defaults to
			// the login canvas unless a caller sets it again.
			if (CallingScript == "CreateProfile")
			{
				CallingScript = String.Empty;
				Canvas_CreateProfile_Script.ShowCanvas();
			}
			else
			{
				CallingScript = String.Empty;
				Canvas_Login_Script.ShowCanvas();
			}

		}//end:HTTP is not active

	}//end:HideCanvas



	public void ResetCanvas()
	{
		// Clears the request flag itself, so after this call the HTTP_active checks in this canvas
		// and the field scripts pass again.
		Torberel_HTTP_Script.HTTP_active = false;

		// With remember-me on, the fields stay locked, matching the state the toggle's own handler
		// sets when it is switched on.
		if (ToggleSquare_RememberMe_CanvasSignup_GO.isOn == false)
		{
			InputField_Login_CanvasSignup_GO.interactable = true;
			InputField_Password1_CanvasSignup_GO.interactable = true;
			InputField_Password2_CanvasSignup_GO.interactable = true;
			InputField_Email_CanvasSignup_GO.interactable = true;
		}

		// The button script's DisableButton runs while the Button component is re-enabled; a later
		// SetState_ButtonSignup decides whether it becomes usable.
		Button_Signup_CanvasSignup_Script.DisableButton();
		Button_Signup_CanvasSignup_GO.enabled = true;
		Button_Cancel_CanvasSignup_GO.enabled = true;
		InputField_Login_CanvasSignup_GO.Select();

		// Hides any OK dialog left open, such as the remember-me warning.
		if (Canvas_DialogBoxOK_GO.enabled == true)
		{
			Canvas_DialogBoxOK_GO.enabled = false;
		}

	}//end:ResetCanvas



	public void DisableCanvas()
	{
		// Both button borders return to the pointer-exit sprite, so no hover highlight stays
		// visible while everything is locked.
		Image_ButtonSignup_Border_CanvasSignup_GO.sprite = Sprite_Button_Border_PointerExit_CanvasSignup_GO;
		Image_ButtonCancel_Border_CanvasSignup_GO.sprite = Sprite_Button_Border_PointerExit_CanvasSignup_GO;
		InputField_Login_CanvasSignup_GO.interactable = false;
		InputField_Password1_CanvasSignup_GO.interactable = false;
		InputField_Password2_CanvasSignup_GO.interactable = false;
		InputField_Email_CanvasSignup_GO.interactable = false;

		// Skipping the disable here keeps the signup button enabled through one DisableCanvas
		// call; the flag is reset so it only works once.
		if (BypassSetSignupButtonState == false)
		{
			Button_Signup_CanvasSignup_GO.enabled = false;
		}
		else
		{
			BypassSetSignupButtonState = false;
		}

		Button_Cancel_CanvasSignup_GO.enabled = false;
		ToggleSquare_RememberMe_CanvasSignup_GO.interactable = false;

	}//end:DisableCanvas



	public void SetState_ButtonSignup()
	{
		// Starts from the username check and then ANDs in three more rules: a non-empty stored
		// username, matching passwords and a valid stored email; any failure leaves the result
		// false.
		bool EnableButtonSignup = true;
		EnableButtonSignup = Backend_Client_ValidateText_Script.Username();

		if (Backend_Account.singleton.username == string.Empty)
		{
			EnableButtonSignup = false;
		}

		bool PasswordsMatch = Backend_Client_ValidateText_Script.PasswordsMatch();

		if (PasswordsMatch == false)
		{
			EnableButtonSignup = false;
		}

		bool EmailAddress = Backend_Client_ValidateText_Script.EmailAddress(Backend_Account.singleton.email);

		if (EmailAddress == false)
		{
			EnableButtonSignup = false;
		}

		// With HTTP_active true neither branch runs, so the button and toggle keep whatever state
		// they had during a request.
		if (EnableButtonSignup == true && Torberel_HTTP_Script.HTTP_active == false)
		{
			Button_Signup_CanvasSignup_Script.EnableButton();

			// The toggle only becomes usable once login and both password fields hold more than
			// whitespace; e.g. a login of two spaces trims to length 0, so the toggle is left as
			// it was.
			if (InputField_Login_CanvasSignup_GO.text.Trim().Length > 0 &&
				InputField_Password1_CanvasSignup_GO.text.Trim().Length > 0 && InputField_Password2_CanvasSignup_GO.text.Trim().Length > 0)
			{
				ToggleSquare_RememberMe_CanvasSignup_GO.interactable = true;

				// need to unselect the game remember choice because username not available and must resubmit username
				if (Text_StatusMessage_CanvasSignup_GO.text == "Username not available" || Text_StatusMessage_CanvasSignup_GO.text == "Server temporarily unavailable")
				{
					// These are exact string comparisons; if the status text differs at all, the
					// toggle keeps its state.
					ToggleSquare_RememberMe_CanvasSignup_GO.isOn = false;
				}
			}

		}
		else if (Torberel_HTTP_Script.HTTP_active == false)
		{
			// Invalid form: the button is disabled and the toggle is cleared and locked; isOn is
			// cleared before interactable is turned off.
			Button_Signup_CanvasSignup_Script.DisableButton();
			ToggleSquare_RememberMe_CanvasSignup_GO.isOn = false;
			ToggleSquare_RememberMe_CanvasSignup_GO.interactable = false;
		}

	}//end:SetState_ButtonSignup

}//end:Canvas_Signup
