/*
 * Handles the remember-me checkbox on the login canvas. Checking it locks both fields, stores
 * remember_me as 1 in Backend_Client_Settings and PlayerPrefs, and shows a warning in the OK
 * dialog. Unchecking unlocks the fields, clears the password, and removes the saved cookie and
 * preference. Changes are ignored unless the toggle is interactable, the login canvas is enabled
 * and no request is active. Canvas_Login's Start reads the same cookie file and remember_me value
 * to decide on automatic login.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ToggleSquare_RememberMe_CanvasLogin : MonoBehaviour
{
    // Scripts
    [Header("Scripts")]
    public Canvas_DialogBoxOK Canvas_DialogBoxOK_Script;
    public Canvas_Login Canvas_Login_Script;
    public Torberel_HTTP Torberel_HTTP_Script;

    // Game Objects
    [Header("Game Objects")]
    public Canvas Canvas_Login_GO;
    public Image Image_ToggleSquareRememberMe_Background_CanvasLogin_GO;
    public InputField InputField_Login_CanvasLogin_GO;
    public InputField InputField_Password_CanvasLogin_GO;
    public RectTransform RectTransform_Panel_CanvasLogin_GO;
    public RectTransform RectTransform_Panel_CanvasDialogBoxOK_GO;
    public RectTransform RectTransform_ImagePanelBacking_CanvasDialogBoxOK_GO;
    public Sprite Sprite_ToggleSquareRememberMe_PointerEnter_CanvasLogin_GO;
    public Sprite Sprite_ToggleSquareRememberMe_PointerExit_CanvasLogin_GO;
    public Toggle ToggleSquare_RememberMe_CanvasLogin_GO;
    public Text Text_StatusMessage_CanvasLogin_GO;
    public Text Text_Message_CanvasDialogBoxOK_GO;

    public void OnValueChange()
    {
        if (ToggleSquare_RememberMe_CanvasLogin_GO.interactable && Canvas_Login_GO.enabled && !Torberel_HTTP_Script.HTTP_active)
        {
            if (ToggleSquare_RememberMe_CanvasLogin_GO.isOn)
            {
                InputField_Login_CanvasLogin_GO.interactable = false;
                InputField_Password_CanvasLogin_GO.interactable = false;
                Backend_Client_Settings.singleton.remember_me = 1;
                // PlayerPrefs.Save writes the preference to disk at once instead of waiting for a
                // normal save on quit.
                PlayerPrefs.SetInt("Remember me", 1);
                PlayerPrefs.Save();
                // The login form is locked while the dialog is open. The dialog panel and its
                // backing are moved to x 0 at the login panel's vertical position.
                Canvas_Login_Script.DisableCanvas();
                RectTransform_Panel_CanvasDialogBoxOK_GO.localPosition = new Vector3(0, RectTransform_Panel_CanvasLogin_GO.localPosition.y, 0);
                RectTransform_ImagePanelBacking_CanvasDialogBoxOK_GO.localPosition = new Vector3(0, RectTransform_Panel_CanvasLogin_GO.localPosition.y, 0);
                Backend_Client_Settings.singleton.DelaySFX(0.1f);
                
                Text_Message_CanvasDialogBoxOK_GO.text = "Only use this option if computer is secure";
                Canvas_DialogBoxOK_Script.ShowCanvas(true);
            }
            else
            {
                // Only the password text is emptied on uncheck; the username text is kept.
                InputField_Password_CanvasLogin_GO.text = String.Empty;
                InputField_Login_CanvasLogin_GO.interactable = true;
                InputField_Password_CanvasLogin_GO.interactable = true;
                // Deletion errors are swallowed, so a locked or unreadable file does not stop the
                // uncheck from finishing.
                try
                {
                    // Remove cookie on logout, not on server message
                    if (File.Exists(Backend_Account.singleton.cookie_path_and_file) && Text_StatusMessage_CanvasLogin_GO.text != "Server temporarily unavailable")
                        File.Delete(Backend_Account.singleton.cookie_path_and_file);
                }
                catch { }
                // Under the "Server temporarily unavailable" status, both the cookie and the
                // stored preference are kept, so an uncheck made while that message shows leaves
                // the saved login in place for the next start.
                if (Text_StatusMessage_CanvasLogin_GO.text != "Server temporarily unavailable")
                {
                    Backend_Client_Settings.singleton.remember_me = 0;
                    PlayerPrefs.SetInt("Remember me", 0);
                    PlayerPrefs.Save();
                }
            }
        }
    }

    public void OnPointerEnter()
    {
        if (ToggleSquare_RememberMe_CanvasLogin_GO.interactable && !Torberel_HTTP_Script.HTTP_active)
            Image_ToggleSquareRememberMe_Background_CanvasLogin_GO.sprite = Sprite_ToggleSquareRememberMe_PointerEnter_CanvasLogin_GO;
    }

    public void OnPointerExit()
    {
        // Resets the background sprite unconditionally, so it never stays highlighted after the
        // pointer leaves.
        Image_ToggleSquareRememberMe_Background_CanvasLogin_GO.sprite = Sprite_ToggleSquareRememberMe_PointerExit_CanvasLogin_GO;
    }
}
