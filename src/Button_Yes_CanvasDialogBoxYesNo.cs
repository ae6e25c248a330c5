/*
 * Handles the Yes button of the yes/no dialog. When no HTTP request is running and the signup
 * canvas is enabled, a click copies the account's username into its email, shows it in the signup
 * email field, resets the signup canvas and focuses that field. The hover border shows only while
 * the button is interactable, the dialog is enabled and no request is active; exit always restores
 * the normal border.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Button_Yes_CanvasDialogBoxYesNo : MonoBehaviour
{
	// Variables
	[Header("Scripts")]
	public Canvas_Signup Canvas_Signup_Script;
	public Torberel_HTTP Torberel_HTTP_Script;

	[Header("Game Objects")]
	public Button Button_Yes_CanvasDialogBoxYesNo_GO;
	public Canvas Canvas_DialogBoxYesNo_GO;
	public Canvas Canvas_Signup_GO;
	public Image Image_ButtonYes_Border_CanvasDialogBoxYesNo_GO;
	public InputField InputField_Email_CanvasSignup_GO;
	public Sprite Sprite_ButtonYes_Border_PointerEnter_CanvasDialogBoxYesNo_GO;
	public Sprite Sprite_ButtonYes_Border_PointerExit_CanvasDialogBoxYesNo_GO;



	public void OnClick()
	{
		if (!Torberel_HTTP_Script.HTTP_active)
		{ if (Canvas_Signup_GO.enabled) { Backend_Client_Settings.singleton.DelaySFX(0.1f); Backend_Account.singleton.email = Backend_Account.singleton.username; InputField_Email_CanvasSignup_GO.text = Backend_Account.singleton.email; Canvas_Signup_Script.ResetCanvas(); InputField_Email_CanvasSignup_GO.Select(); } }
	}
	public void OnPointerEnter()
	{
		if (Button_Yes_CanvasDialogBoxYesNo_GO.interactable)
		{ if (Canvas_DialogBoxYesNo_GO.enabled) { if (!Torberel_HTTP_Script.HTTP_active) { Image_ButtonYes_Border_CanvasDialogBoxYesNo_GO.sprite = Sprite_ButtonYes_Border_PointerEnter_CanvasDialogBoxYesNo_GO; } } }
	}
	public void OnPointerExit()
	{ Image_ButtonYes_Border_CanvasDialogBoxYesNo_GO.sprite = Sprite_ButtonYes_Border_PointerExit_CanvasDialogBoxYesNo_GO; }
}
