/*
 * Controls the login canvas and acts as the hub for its input fields, buttons and remember-me
 * toggle. On start it either begins an automatic login from a saved cookie or leaves the form
 * empty for typing. The field scripts call SetState_ButtonLogin_and_RememberMe after each edit or
 * focus change to enable or disable the login button and toggle. DisableCanvas locks the form, and
 * ResetCanvas unlocks it and clears Torberel_HTTP_Script.HTTP_active, the flag every handler on
 * this screen checks before acting. HideCanvas switches to the create-profile or signup canvas
 * depending on CallingScript.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Canvas_Login : MonoBehaviour
{
    // Scripts
    [Header("Scripts")]
    public Backend_Client_ValidateText Backend_Client_ValidateText_Script;
    public Button_Login_CanvasLogin Button_Login_CanvasLogin_Script;
    public Canvas_CreateProfile Canvas_CreateProfile_Script;
    public Canvas_Login Canvas_Login_Script;
    public Canvas_Signup Canvas_Signup_Script;
    public Torberel_Auth_Login_Jalrolio Torberel_Auth_Login_Jalrolio_Script;
    public Torberel_HTTP Torberel_HTTP_Script;

    // Game Objects
    [Header("Game Objects")]
    public Button Button_Login_CanvasLogin_GO;
    public Button Button_Signup_CanvasLogin_GO;
    public Canvas Canvas_Login_GO;
    public Canvas Canvas_DialogBoxOK_GO;
    public Image Image_ButtonLogin_Border_CanvasLogin_GO;
    public Image Image_ButtonSignup_Border_CanvasLogin_GO;
    public InputField InputField_Login_CanvasLogin_GO;
    public InputField InputField_Password_CanvasLogin_GO;
    public Sprite Sprite_Button_Border_PointerExit_CanvasLogin_GO;
    public Text Text_StatusMessage_CanvasLogin_GO;
    public Toggle ToggleSquare_RememberMe_CanvasLogin_GO;

    // Variables
    [Header("Variables")]
    public string CallingScript = String.Empty;

    // Use this for initialization
    void Start()
    {
        // Overrides the inspector reference with this object's own Canvas component.
        Canvas_Login_GO = GetComponent<Canvas>();
        // Only the width is compared, so a mismatch in height alone keeps the current resolution.
        // Editor play mode is skipped, and the reset is windowed (fullscreen false).
        if (Screen.width != Backend.singleton.StartSceneWidth && !Application.isEditor)
            Screen.SetResolution(Backend.singleton.StartSceneWidth, Backend.singleton.StartSceneHeight, false);

        // Automatic login needs both the cookie file on disk and remember_me at 1. If either is
        // missing, the form is left for manual entry with the toggle unchecked and locked.
        if (File.Exists(Backend_Account.singleton.cookie_path_and_file) && Backend_Client_Settings.singleton.remember_me == 1)
        {
            ToggleSquare_RememberMe_CanvasLogin_GO.isOn = true;
            InputField_Login_CanvasLogin_GO.text = Backend_Account.singleton.username;
            InputField_Password_CanvasLogin_GO.text = "XXXXXXXXXX";
            Button_Login_CanvasLogin_Script.EnableButton();
            Canvas_Login_Script.DisableCanvas();
            // HTTP_active is raised before the request starts, so every guarded handler on this
            // screen ignores input until ResetCanvas clears it.
            Torberel_HTTP_Script.HTTP_active = true;
            Torberel_Auth_Login_Jalrolio_Script.PathToFollow = "JalrolioLogin";
            Torberel_Auth_Login_Jalrolio_Script.Jalrolio_GetCSRF_start();
        } else
        {
            ToggleSquare_RememberMe_CanvasLogin_GO.isOn = false;
            ToggleSquare_RememberMe_CanvasLogin_GO.interactable = false;
            InputField_Login_CanvasLogin_GO.ActivateInputField();
        }
        // Torberel_HTTP_Script writes status text to this canvas's label; ShowCanvas sets the same
        // binding again on return.
        Torberel_HTTP_Script.Text_StatusMessage_GO = Text_StatusMessage_CanvasLogin_GO;
    }

    public void ShowCanvas()
    {
        // Returning to the login canvas wipes account values through ResetVariables and clears
        // both fields, so nothing typed earlier survives. Unlike Start, the toggle is left
        // unchecked but interactable.
        Backend_Client_Settings.singleton.DelaySFX(0.1f);

        Backend_Account.singleton.ResetVariables();
        Canvas_Login_GO.enabled = true;

        InputField_Login_CanvasLogin_GO.text = String.Empty;
        InputField_Password_CanvasLogin_GO.text = String.Empty;
        InputField_Login_CanvasLogin_GO.ActivateInputField();

        ToggleSquare_RememberMe_CanvasLogin_GO.isOn = false;
        ToggleSquare_RememberMe_CanvasLogin_GO.interactable = true;

        Torberel_HTTP_Script.Text_StatusMessage_GO = Text_StatusMessage_CanvasLogin_GO;
    }

    public void HideCanvas()
    {
        // Ignored while a request is active. Any CallingScript other than "CreateProfile",
        // including empty, leads to the signup canvas.
        if (!Torberel_HTTP_Script.HTTP_active)
        {
            if (CallingScript == "CreateProfile")
            {
                CallingScript = String.Empty;
                Canvas_Login_GO.enabled = false;
                Canvas_CreateProfile_Script.ShowCanvas();
                return;
            } else
            {
                CallingScript = String.Empty;
                Canvas_Login_GO.enabled = false;
                Canvas_Signup_Script.ShowCanvas();
                return;
            }
        }
    }

    public void ResetCanvas()
    {
        // Fields stay locked while remember-me is on, matching the lock the toggle applies when
        // checked. Buttons come back through the component's enabled flag, the same flag
        // DisableCanvas clears.
        if (!ToggleSquare_RememberMe_CanvasLogin_GO.isOn)
        {
            InputField_Login_CanvasLogin_GO.interactable = true;
            InputField_Password_CanvasLogin_GO.interactable = true;
        }
        Button_Login_CanvasLogin_GO.enabled = true;
        Button_Signup_CanvasLogin_GO.enabled = true;
        InputField_Login_CanvasLogin_GO.Select();
        if (Canvas_DialogBoxOK_GO.enabled)
        {
            Canvas_DialogBoxOK_GO.enabled = false;
        }
        // Clearing HTTP_active re-opens every handler that checks it.
        Torberel_HTTP_Script.HTTP_active = false;
    }

    public void DisableCanvas()
    {
        // Does not set HTTP_active itself. Borders go back to the pointer-exit sprite so neither
        // button stays highlighted while the form is locked.
        InputField_Login_CanvasLogin_GO.interactable = false;
        InputField_Password_CanvasLogin_GO.interactable = false;
        Button_Login_CanvasLogin_GO.enabled = false;
        Button_Signup_CanvasLogin_GO.enabled = false;
        Image_ButtonLogin_Border_CanvasLogin_GO.sprite = Sprite_Button_Border_PointerExit_CanvasLogin_GO;
        Image_ButtonSignup_Border_CanvasLogin_GO.sprite = Sprite_Button_Border_PointerExit_CanvasLogin_GO;
        ToggleSquare_RememberMe_CanvasLogin_GO.interactable = false;
    }

    public void SetState_ButtonLogin_and_RememberMe()
    {
        bool result = true;
        // Both validators always run. result ends false when Username() fails, when the stored
        // username is empty, or when PasswordSingle() fails; for example, an accepted username
        // with a rejected password disables the button and unchecks and locks the toggle.
        result = Backend_Client_ValidateText_Script.Username();
        if (Backend_Account.singleton.username == String.Empty)
            result = false;
        bool result2 = Backend_Client_ValidateText_Script.PasswordSingle();
        if (result2 == false)
            result = false;
        // While a request is active neither branch runs, so the button and toggle keep their
        // current state.
        if (result && !Torberel_HTTP_Script.HTTP_active)
        {
            Button_Login_CanvasLogin_Script.EnableButton();
            // The toggle becomes usable only when both fields hold non-whitespace text. If the
            // status label shows either of the two failure messages, the toggle is also unchecked.
            if (InputField_Login_CanvasLogin_GO.text.Trim().Length > 0 && InputField_Password_CanvasLogin_GO.text.Trim().Length > 0)
            {
                ToggleSquare_RememberMe_CanvasLogin_GO.interactable = true;
                if (Text_StatusMessage_CanvasLogin_GO.text == "Authentication failed (New users Signup)" || Text_StatusMessage_CanvasLogin_GO.text == "Server temporarily unavailable")
                {
                    ToggleSquare_RememberMe_CanvasLogin_GO.isOn = false;
                }
            }
        } else if (!Torberel_HTTP_Script.HTTP_active)
        {
            Button_Login_CanvasLogin_Script.DisableButton();
            ToggleSquare_RememberMe_CanvasLogin_GO.isOn = false;
            ToggleSquare_RememberMe_CanvasLogin_GO.interactable = false;
        }
    }
}
