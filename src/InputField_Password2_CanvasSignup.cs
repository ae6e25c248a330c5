/*
 * Drives the repeat-password field of the signup canvas, third in the order login, password,
 * repeat password, email. While it has focus and no dialog or request blocks input, Tab moves to
 * email and Shift+Tab back to the first password; holding Escape clears the field and the
 * account's password2. Select and deselect keep the shared focus name, and edits copy the text
 * into password2 and recheck the signup button.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputField_Password2_CanvasSignup : MonoBehaviour
{
    [Header("Scripts")]
    public Canvas_Signup Canvas_Signup_Script;
    public Torberel_HTTP Torberel_HTTP_Script;
    public SFX_InputField SFX_InputField_Script;

    [Header("Game Objects")]
    public Canvas Canvas_Signup_GO;
    public Canvas Canvas_DialogBoxOK_GO;
    public Canvas Canvas_DialogBoxYesNo_GO;
    public InputField InputField_Email_CanvasSignup_GO;
    public InputField InputField_Password1_CanvasSignup_GO;
    public InputField InputField_Password2_CanvasSignup_GO;


    //// UPDATE ////
    void Update()
    {
        if (InputField_Password2_CanvasSignup_GO.isFocused == true && Canvas_Signup_GO.enabled == true &&
            Canvas_DialogBoxYesNo_GO.enabled == false && Canvas_DialogBoxOK_GO.enabled == false && Torberel_HTTP_Script.HTTP_active == false)
        {
            // Shift is tested first so a Shift+Tab press is not also handled by the plain Tab
            // branch.
            if (Input.GetKey(KeyCode.LeftShift) == true || Input.GetKey(KeyCode.RightShift) == true)
            {
                if (Input.GetKeyDown(KeyCode.Tab) == true)
                {
                    SFX_InputField_Script.OnSelect();
                    InputField_Password1_CanvasSignup_GO.Select();
                }

            }
            else if (Input.GetKeyDown(KeyCode.Tab) == true)
            {
                SFX_InputField_Script.OnSelect();
                // Tab goes on to email, whose own Tab handler wraps back to login.
                InputField_Email_CanvasSignup_GO.Select();
            }

        }//end:focused=true


        // Runs on every frame Escape is held while this field is the recorded focus and nothing
        // blocks input.
        if (Backend.singleton.InputFieldFocused == "InputField_Password2_CanvasSignup" && Canvas_Signup_GO.enabled == true &&
                Input.GetKey(KeyCode.Escape) == true && Canvas_DialogBoxYesNo_GO.enabled == false && Canvas_DialogBoxOK_GO.enabled == false && Torberel_HTTP_Script.HTTP_active == false)
        {
            InputField_Password2_CanvasSignup_GO.ActivateInputField();
            // Clears password2 along with the text, so the stored repeat matches the empty field.
            Backend_Account.singleton.password2 = string.Empty;
            InputField_Password2_CanvasSignup_GO.text = string.Empty;
        }

    }//end:Update



    public void OnSelect()
    {
        if (Canvas_Signup_GO.enabled == true && Torberel_HTTP_Script.HTTP_active == false)
        {
            // The focus name set here is what the Escape check above compares against.
            Backend.singleton.InputFieldFocused = "InputField_Password2_CanvasSignup";
            Canvas_Signup_Script.SetState_ButtonSignup();
        }

    }//end:OnSelect



    public void OnDeselect()
    {
        if (Canvas_Signup_GO.enabled == true && Torberel_HTTP_Script.HTTP_active == false)
        {
            // Cleared only while the canvas is shown and idle; a deselect during a request keeps
            // the old name.
            Backend.singleton.InputFieldFocused = string.Empty;
        }

    }//end:OnDeselect



    public void UpdatePassword2()
    {
        if (Canvas_Signup_GO.enabled == true && Torberel_HTTP_Script.HTTP_active == false)
        {
            SFX_InputField_Script.OnKeyboardType();
            // Each edit re-runs the full button check, so a mismatch appearing mid-typing disables
            // the button at once.
            Backend_Account.singleton.password2 = InputField_Password2_CanvasSignup_GO.text;
            Canvas_Signup_Script.SetState_ButtonSignup();
        }

    }//end:UpdatePassword2

}//end:InputField_Password2_CanvasSignup
