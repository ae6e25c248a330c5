/*
 * Handles the OK button of the single-button dialog, choosing its action from which canvas is
 * enabled while no HTTP request is running. With the login canvas up it resets that canvas. With
 * the signup canvas up it either resets signup or clears the stored email and starts a
 * login-portal CSRF request, depending on the dialog's message text. Hover handlers swap the
 * border sprite like the yes/no buttons, but without a dialog-enabled check.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Button_OK_CanvasDialogBoxOK : MonoBehaviour
{
	// Variables
	[Header("Scripts")]
	public Canvas_Login Canvas_Login_Script;
	public Canvas_Signup Canvas_Signup_Script;
	public Torberel_HTTP Torberel_HTTP_Script;
	public Torberel_Auth_Login_Portal Torberel_Auth_Login_Portal_Script;

	[Header("Game Objects")]
	public Button Button_OK_CanvasDialogBoxOK_GO;
	public Canvas Canvas_DialogBoxOK_GO;
	public Canvas Canvas_Signup_GO;
	public Canvas Canvas_Login_GO;
	public InputField InputField_Email_CanvasSignup_GO;
	public InputField InputField_Login_CanvasSignup_GO;
	public Image Image_ButtonOK_Border_CanvasDialogBoxOK_GO;
	public Sprite Sprite_ButtonOK_Border_PointerEnter_CanvasDialogBoxOK_GO;
	public Sprite Sprite_ButtonOK_Border_PointerExit_CanvasDialogBoxOK_GO;
	public Text Text_Message_CanvasDialogBoxOK_GO;
	public Text Text_StatusMessage_CanvasSignup_GO;



	public void OnClick()
	{
		if (!Torberel_HTTP_Script.HTTP_active)
		{
			// Login is tested first, so if both canvases were enabled the signup branch would not
			// run.
			if (Canvas_Login_GO.enabled)
			{ Backend_Client_Settings.singleton.DelaySFX(0.1f); Canvas_Login_Script.ResetCanvas(); }
			else if (Canvas_Signup_GO.enabled)
			{
				// The branch is picked by exact match on the dialog's displayed text, so any other
				// message, including a reworded one, takes the else branch.
				if (Text_Message_CanvasDialogBoxOK_GO.text == "Only use this option if computer is secure")
				{ Text_StatusMessage_CanvasSignup_GO.text = "Press Signup to create account"; Backend_Client_Settings.singleton.DelaySFX(0.1f); Canvas_Signup_Script.ResetCanvas(); }
				else
				{
					InputField_Email_CanvasSignup_GO.text = string.Empty;
					InputField_Login_CanvasSignup_GO.Select();

					Backend_Account.singleton.email = string.Empty;

					// Hides the dialog itself before the portal request starts.
					Canvas_DialogBoxOK_GO.enabled = false;
					Backend_Client_Settings.singleton.DelaySFX(0.1f);
					Torberel_Auth_Login_Portal_Script.Portal_GetCSRF_start();
				}
			}
		}
	}
	public void OnPointerEnter()
	{
		if (Button_OK_CanvasDialogBoxOK_GO.interactable)
		{ if (!Torberel_HTTP_Script.HTTP_active) { Image_ButtonOK_Border_CanvasDialogBoxOK_GO.sprite = Sprite_ButtonOK_Border_PointerEnter_CanvasDialogBoxOK_GO; } }
	}
	public void OnPointerExit()
	{ Image_ButtonOK_Border_CanvasDialogBoxOK_GO.sprite = Sprite_ButtonOK_Border_PointerExit_CanvasDialogBoxOK_GO; }
}
