/*
 * Handles the signup canvas's remember-me toggle. Turning it on locks the four input fields,
 * stores 1 in client settings and under the "Remember me" player preference, locks the canvas
 * through Canvas_Signup.DisableCanvas and shows a warning in the OK dialog, moved level with the
 * signup panel. Turning it off unlocks the fields and stores 0. Changes are ignored unless the
 * toggle is interactable, the signup canvas is shown and no request is active. Hover swaps the
 * background sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSquare_RememberMe_CanvasSignup : MonoBehaviour
{
    [Header("Scripts")]
    public Canvas_DialogBoxOK Canvas_DialogBoxOK_Script;
    public Canvas_Signup Canvas_Signup_Script;
    public Torberel_HTTP Torberel_HTTP_Script;

    [Header("Game Objects")]
    public Canvas Canvas_Signup_GO;
    public Image Image_ToggleSquareRememberMe_Background_CanvasSignup_GO;
    public InputField InputField_Login_CanvasSignup_GO;
    public InputField InputField_Password1_CanvasSignup_GO;
    public InputField InputField_Password2_CanvasSignup_GO;
    public InputField InputField_Email_CanvasSignup_GO;
    public RectTransform RectTransform_Panel_CanvasSignup_GO;
    public RectTransform RectTransform_Panel_CanvasDialogBoxOK_GO;
    public RectTransform RectTransform_ImagePanelBacking_CanvasDialogBoxOK_GO;
    public Sprite Sprite_ToggleSquareRememberMe_PointerEnter_CanvasSignup_GO;
    public Sprite Sprite_ToggleSquareRememberMe_PointerExit_CanvasSignup_GO;
    public Toggle ToggleSquare_RememberMe_CanvasSignup_GO;
    public Text Text_Message_CanvasDialogBoxOK_GO;


    //// ON VALUE CHANGE ////
    public void OnValueChange()
    {
        // Values set in code while the toggle is non-interactable are skipped here, so they change
        // neither the fields nor the stored preference.
        if (ToggleSquare_RememberMe_CanvasSignup_GO.interactable == true && Canvas_Signup_GO.enabled == true && Torberel_HTTP_Script.HTTP_active == false)
        {
            if (ToggleSquare_RememberMe_CanvasSignup_GO.isOn == true)
            {
                // Disable Login inputfields
                InputField_Login_CanvasSignup_GO.interactable = false;
                InputField_Password1_CanvasSignup_GO.interactable = false;
                InputField_Password2_CanvasSignup_GO.interactable = false;
                InputField_Email_CanvasSignup_GO.interactable = false;
                Backend_Client_Settings.singleton.remember_me = 1;
                // PlayerPrefs.Save writes the value to storage straight away rather than only when
                // the application quits.
                PlayerPrefs.SetInt("Remember me", 1);
                PlayerPrefs.Save();

                // Disable canvas
                Canvas_Signup_Script.DisableCanvas();

                // Align Dialog Box Panel to Signup panel (cos they are on different canvases)
                RectTransform_Panel_CanvasDialogBoxOK_GO.localPosition = new Vector3(0f, RectTransform_Panel_CanvasSignup_GO.localPosition.y, 0f);
                // Only the signup panel's y is copied; x and z are set to 0 for both the dialog
                // panel and its backing image.
                RectTransform_ImagePanelBacking_CanvasDialogBoxOK_GO.localPosition = new Vector3(0f, RectTransform_Panel_CanvasSignup_GO.localPosition.y, 0f);

                // Show WARNING Dialog Box OK
                Backend_Client_Settings.singleton.DelaySFX(0.1f);
                // The text is set before ShowCanvas so the dialog opens with this warning.
                Text_Message_CanvasDialogBoxOK_GO.text = "Only use this option if computer is secure";
                Canvas_DialogBoxOK_Script.ShowCanvas(true);
            }
            else // isOn = false
            {
                // Enable Login inputfields
                InputField_Login_CanvasSignup_GO.interactable = true;
                InputField_Password1_CanvasSignup_GO.interactable = true;
                InputField_Password2_CanvasSignup_GO.interactable = true;
                InputField_Email_CanvasSignup_GO.interactable = true;
                // Off stores 0 in both places, mirroring the on branch, and leaves the canvas
                // usable because only the on branch calls DisableCanvas.
                Backend_Client_Settings.singleton.remember_me = 0;
                PlayerPrefs.SetInt("Remember me", 0);
                PlayerPrefs.Save();
            }

        }//end:OnValueChange
    }//end:OnValueChange



    public void OnPointerEnter()
    {
        // The hover highlight is suppressed while the toggle is locked or a request runs; exit
        // always restores the normal sprite so none is left behind.
        if (ToggleSquare_RememberMe_CanvasSignup_GO.interactable == true && Torberel_HTTP_Script.HTTP_active == false)
        {
            Image_ToggleSquareRememberMe_Background_CanvasSignup_GO.sprite = Sprite_ToggleSquareRememberMe_PointerEnter_CanvasSignup_GO;
        }

    }//end:OnPointerEnter



    public void OnPointerExit()
    {
        Image_ToggleSquareRememberMe_Background_CanvasSignup_GO.sprite = Sprite_ToggleSquareRememberMe_PointerExit_CanvasSignup_GO;

    }//end:OnPointerExit

}//end:ToggleSquare_RememberMe_CanvasSignup
