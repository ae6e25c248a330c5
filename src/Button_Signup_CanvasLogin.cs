/*
 * Handles the sign-up button on the login canvas. A click delays the next sound effect by 0.1
 * seconds through Backend_Client_Settings, then hides the terms, password-recovery and login
 * canvases. Hover swaps the border sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class Button_Signup_CanvasLogin : MonoBehaviour
{
    //-------------------------------------

    // Scripts

    [Header("Scripts")]

    public Canvas_Login Canvas_Login_Script;

    public Canvas_TermsAndPrivacy Canvas_TermsAndPrivacy_Script;

    public Canvas_RecoverPassword Canvas_RecoverPassword_Script;

    public Torberel_HTTP Torberel_HTTP_Script;

    //-------------------------------------

    // GameObjects

    [Header("Game Objects")]

    public Canvas Canvas_DialogBoxOK_GO;

    public Image Image_ButtonSignup_Border_CanvasLogin_GO;

    public Sprite Sprite_ButtonSignup_Border_PointerEnter_CanvasLogin_GO;

    public Sprite Sprite_ButtonSignup_Border_PointerExit_CanvasLogin_GO;

    //.......................................................

    public void OnClick()
    {
        Backend_Client_Settings.singleton.DelaySFX(0.1f);
        Canvas_TermsAndPrivacy_Script.HideCanvas();
        Canvas_RecoverPassword_Script.HideCanvas();
        Canvas_Login_Script.HideCanvas();
    }

    public void OnPointerEnter()
    {
        if (Torberel_HTTP_Script.HTTP_active == false)
        {
            if (Canvas_DialogBoxOK_GO.enabled == false)
            {
                Image_ButtonSignup_Border_CanvasLogin_GO.sprite = Sprite_ButtonSignup_Border_PointerEnter_CanvasLogin_GO;
            }
        }
    }

    public void OnPointerExit()
    {
        // Unlike the login button, exit resets the border only when no request is running. A
        // border highlighted before a request began therefore stays highlighted until the pointer
        // leaves again after the request ends.
        if (Torberel_HTTP_Script.HTTP_active == false)
        {
            Image_ButtonSignup_Border_CanvasLogin_GO.sprite = Sprite_ButtonSignup_Border_PointerExit_CanvasLogin_GO;
        }
    }
}
