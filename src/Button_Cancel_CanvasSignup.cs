/*
 * Handles the Cancel button on the signup canvas. A click hides the signup canvas and shows the
 * terms-and-privacy and recover-password canvases, in that order, and pointer hover swaps the
 * button's border sprite. Click and hover are ignored while either signup dialog box (OK or
 * Yes/No) is shown or while Torberel_HTTP_Script.HTTP_active is set, so the screen cannot change
 * under an open dialog or a running request.
 */
using UnityEngine;
using UnityEngine.UI;

public class Button_Cancel_CanvasSignup : MonoBehaviour
{
    // Scripts
    [Header("Scripts")]
    public Canvas_Signup Canvas_Signup_Script;
    public Canvas_RecoverPassword Canvas_RecoverPassword_Script;
    public Canvas_TermsAndPrivacy Canvas_TermsAndPrivacy_Script;
    public Torberel_HTTP Torberel_HTTP_Script;

    // Game Objects
    [Header("Game Objects")]
    public Button Button_Cancel_CanvasSignup_GO;
    public Canvas Canvas_Signup_GameObject;
    public Canvas Canvas_DialogBoxOK_CanvasSignup_GO;
    public Canvas Canvas_DialogBoxYesNo_CanvasSignup_GO;
    public Image Image_ButtonCancel_Border_CanvasSignup_GO;
    public Sprite Sprite_ButtonCancel_Border_PointerEnter_CanvasSignup_GO;
    public Sprite Sprite_ButtonCancel_Border_PointerExit_CanvasSignup_GO;

    public void OnClick()
    {
        if (!Canvas_DialogBoxYesNo_CanvasSignup_GO.enabled && !Canvas_DialogBoxOK_CanvasSignup_GO.enabled)
        {
            // The click also requires the signup canvas itself to be enabled, so a click reaching
            // a hidden canvas does nothing.
            if (!Torberel_HTTP_Script.HTTP_active && Canvas_Signup_GameObject.enabled)
            {
                Backend_Client_Settings.singleton.DelaySFX(0.1f);
                Canvas_Signup_Script.HideCanvas();
                Canvas_TermsAndPrivacy_Script.ShowCanvas();
                Canvas_RecoverPassword_Script.ShowCanvas();
            }
        }
    }

    public void OnPointerEnter()
    {
        if (Button_Cancel_CanvasSignup_GO.interactable && !Canvas_DialogBoxYesNo_CanvasSignup_GO.enabled && !Canvas_DialogBoxOK_CanvasSignup_GO.enabled && !Torberel_HTTP_Script.HTTP_active)
        {
            Image_ButtonCancel_Border_CanvasSignup_GO.sprite = Sprite_ButtonCancel_Border_PointerEnter_CanvasSignup_GO;
        }
    }

    public void OnPointerExit()
    {
        // Resets unconditionally so the border never stays highlighted after the pointer leaves,
        // even when the enter guard has since become false.
        Image_ButtonCancel_Border_CanvasSignup_GO.sprite = Sprite_ButtonCancel_Border_PointerExit_CanvasSignup_GO;
    }
}
