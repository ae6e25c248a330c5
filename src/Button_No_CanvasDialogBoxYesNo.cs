/*
 * Handles the No button of the yes/no dialog. A click does something only when no HTTP request is
 * running and the signup canvas is enabled: it calls DelaySFX(0.1f), resets the signup canvas and
 * puts focus back in the email field. The hover sprite shows only while the button is
 * interactable, the dialog is enabled and no request is active.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Button_No_CanvasDialogBoxYesNo : MonoBehaviour
{
	// Variables
	[Header("Scripts")]
	public Canvas_Signup Canvas_Signup_Script;
	public Torberel_HTTP Torberel_HTTP_Script;

	[Header("Game Objects")]
	public Button Button_No_CanvasDialogBoxYesNo_GO;
	public Canvas Canvas_DialogBoxYesNo_GO;
	public Canvas Canvas_Signup_GO;
	public Image Image_ButtonNo_Border_CanvasDialogBoxYesNo_GO;
	public InputField InputField_Email_CanvasSignup_GO;
	public Sprite Sprite_ButtonNo_Border_PointerEnter_CanvasDialogBoxYesNo_GO;
	public Sprite Sprite_ButtonNo_Border_PointerExit_CanvasDialogBoxYesNo_GO;



	public void OnClick()
	{
		if (!Torberel_HTTP_Script.HTTP_active)
		{
			if (Canvas_Signup_GO.enabled) { Backend_Client_Settings.singleton.DelaySFX(0.1f); Canvas_Signup_Script.ResetCanvas(); InputField_Email_CanvasSignup_GO.Select(); }
		}
	}
	public void OnPointerEnter()
	{
		if (Button_No_CanvasDialogBoxYesNo_GO.interactable)
		{ if (Canvas_DialogBoxYesNo_GO.enabled) { if (!Torberel_HTTP_Script.HTTP_active) { Image_ButtonNo_Border_CanvasDialogBoxYesNo_GO.sprite = Sprite_ButtonNo_Border_PointerEnter_CanvasDialogBoxYesNo_GO; } } }
	}
	/// <summary>
	/// Restores the normal border with no checks, so leaving the button always undoes any hover
	/// sprite.
	/// </summary>
	public void OnPointerExit()
	{ Image_ButtonNo_Border_CanvasDialogBoxYesNo_GO.sprite = Sprite_ButtonNo_Border_PointerExit_CanvasDialogBoxYesNo_GO; }
}
