/*
 * Handles keyboard and focus events for the password field on the login canvas, following the same
 * pattern as the username field's script. Handlers run only while the login canvas is enabled and
 * no request is active. Edits are copied into Backend_Account.singleton.password, and the login
 * button and remember-me toggle are then re-evaluated through Canvas_Login_Script.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InputField_Password_CanvasLogin : MonoBehaviour
{
    // Scripts
    [Header("Scripts")]
    public Canvas_Login Canvas_Login_Script;
    public Torberel_HTTP Torberel_HTTP_Script;
    public SFX_InputField SFX_InputField_Script;

    // Game Objects
    [Header("Game Objects")]
    public Canvas Canvas_Login_GO;
    public InputField InputField_Login_CanvasLogin_GO;
    public InputField InputField_Password_CanvasLogin_GO;
    public Toggle ToggleSquare_RememberMe_CanvasLogin_GO;

    public void Update()
    {
        // Password tab key
        if (InputField_Password_CanvasLogin_GO.isFocused && Input.GetKeyDown(KeyCode.Tab) && Canvas_Login_GO.enabled && !Torberel_HTTP_Script.HTTP_active)
        {
            SFX_InputField_Script.OnSelect();
            InputField_Login_CanvasLogin_GO.Select();
        }

        // Password cancel key
        if (InputField_Password_CanvasLogin_GO.isFocused && Canvas_Login_GO.enabled && Input.GetKey(KeyCode.Escape) && !Torberel_HTTP_Script.HTTP_active)
        {
            InputField_Password_CanvasLogin_GO.ActivateInputField();
            Backend_Account.singleton.password = String.Empty;
            InputField_Password_CanvasLogin_GO.text = String.Empty;
        }
    }

    public void OnSelect()
    {
        if (Canvas_Login_GO.enabled && !Torberel_HTTP_Script.HTTP_active)
        {
            // Records this field's name in Backend.singleton.InputFieldFocused; OnDeselect resets
            // it to empty.
            Backend.singleton.InputFieldFocused = "InputField_Password_CanvasLogin";
            Canvas_Login_Script.SetState_ButtonLogin_and_RememberMe();
        }
    }

    public void OnDeselect()
    {
        if (Canvas_Login_GO.enabled && !Torberel_HTTP_Script.HTTP_active)
        {
            Backend.singleton.InputFieldFocused = String.Empty;
        }
    }

    public void UpdatePassword()
    {
        // Nothing is copied while remember-me is checked; the field is also non-interactable then.
        if (Canvas_Login_GO.enabled && !Torberel_HTTP_Script.HTTP_active && !ToggleSquare_RememberMe_CanvasLogin_GO.isOn)
        {
            SFX_InputField_Script.OnKeyboardType();
            Backend_Account.singleton.password = InputField_Password_CanvasLogin_GO.text;
            Canvas_Login_Script.SetState_ButtonLogin_and_RememberMe();
        }
    }
}
