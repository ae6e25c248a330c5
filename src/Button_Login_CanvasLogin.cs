/*
 * Drives the login button on the login canvas. A click, or in the dev setting a press and release
 * of Enter, hides the login canvas through Canvas_Login and starts the portal's CSRF request.
 * Neither path runs while Torberel_HTTP reports a request in flight. The keyboard path also needs
 * the button to be interactable, and so does the hover path. EnableButton and DisableButton switch
 * the button's look and its interactability together, and the pointer handlers swap the border
 * sprite for hover.
 */
using UnityEngine;
using UnityEngine.UI;

public class Button_Login_CanvasLogin : MonoBehaviour
{
    //-------------------------------------

    // Scripts

    [Header("Scripts")]

    public Canvas_Login Canvas_Login_Script;

    public Torberel_Auth_Login_Portal Torberel_Auth_Login_Portal_Script;

    public Torberel_HTTP Torberel_HTTP_Script;

    public SFX_Button SFX_Button_Script;

    //-------------------------------------

    // GameObjects

    [Header("Game Objects")]

    public Button Button_Login_CanvasLogin_GO;

    public Canvas Canvas_DialogBoxOK_GO;

    public Canvas Canvas_Login_GO;

    public Image Image_ButtonLogin_Border_CanvasLogin_GO;

    public Image Image_ButtonLogin_Foreground_CanvasLogin_GO;

    public Sprite Sprite_ButtonLogin_Border_PointerEnter_CanvasLogin_GO;

    public Sprite Sprite_ButtonLogin_Border_PointerExit_CanvasLogin_GO;

    public Sprite Sprite_ButtonLogin_ForegroundActive_CanvasLogin_GO;

    public Sprite Sprite_ButtonLogin_ForegroundInactive_CanvasLogin_GO;

    public Text Text_ButtonLogin_CanvasLogin_GO;

    //.......................................................

    private void Update()
    {
        // The Enter shortcut exists only when Backend.singleton.dev_or_prod equals "dev". In any
        // other setting, login starts only through OnClick.
        if (Backend.singleton.dev_or_prod == "dev")
        {
            if (Input.GetKeyDown(KeyCode.Return) == true || Input.GetKeyDown(KeyCode.KeypadEnter) == true)
            {
                if (Button_Login_CanvasLogin_GO.interactable == true)
                {
                    if (Canvas_Login_GO.enabled == true)
                    {
                        if (Torberel_HTTP_Script.HTTP_active == false)
                        {
                            // Key down gives the button an opaque white normal colour while Enter
                            // is held, and key up below sets the alpha back to 0. ColorBlock is a
                            // struct, so it is copied, edited and assigned back, or the change
                            // would not reach the button.
                            ColorBlock colorBlock = Button_Login_CanvasLogin_GO.colors;
                            colorBlock.normalColor = new Color(1, 1, 1, 1);
                            Button_Login_CanvasLogin_GO.colors = colorBlock;
                        }
                    }
                }
            }

            if (Input.GetKeyUp(KeyCode.Return) == true || Input.GetKeyUp(KeyCode.KeypadEnter) == true)
            {
                if (Button_Login_CanvasLogin_GO.interactable == true)
                {
                    if (Canvas_Login_GO.enabled == true)
                    {
                        if (Torberel_HTTP_Script.HTTP_active == false)
                        {
                            // The login itself starts on release, checked against the same four
                            // conditions as the press.
                            SFX_Button_Script.OnKeyUp();

                            ColorBlock colorBlock = Button_Login_CanvasLogin_GO.colors;
                            colorBlock.normalColor = new Color(1, 1, 1, 0);
                            Button_Login_CanvasLogin_GO.colors = colorBlock;

                            Canvas_Login_Script.DisableCanvas();
                            Torberel_Auth_Login_Portal_Script.Portal_GetCSRF_start();
                        }
                    }
                }
            }
        }
    }

    public void OnClick()
    {
        // Needs no request in flight and the login canvas enabled. The dev setting is not checked,
        // so clicks work in every setting.
        if (Torberel_HTTP_Script.HTTP_active == false)
        {
            if (Canvas_Login_GO.enabled == true)
            {
                Canvas_Login_Script.DisableCanvas();
                Torberel_Auth_Login_Portal_Script.Portal_GetCSRF_start();
            }
        }
    }

    public void OnPointerEnter()
    {
        // The hover border shows only while the button is interactable, the OK dialog canvas is
        // hidden and no request is running. OnPointerExit resets it with no checks, so it cannot
        // stay highlighted after the pointer leaves.
        if (Button_Login_CanvasLogin_GO.interactable == true)
        {
            if (Canvas_DialogBoxOK_GO.enabled == false)
            {
                if (Torberel_HTTP_Script.HTTP_active == false)
                {
                    Image_ButtonLogin_Border_CanvasLogin_GO.sprite = Sprite_ButtonLogin_Border_PointerEnter_CanvasLogin_GO;
                }
            }
        }
    }

    public void OnPointerExit()
    {
        Image_ButtonLogin_Border_CanvasLogin_GO.sprite = Sprite_ButtonLogin_Border_PointerExit_CanvasLogin_GO;
    }

    public void EnableButton()
    {
        // The active look is the active foreground sprite with white text. DisableButton mirrors
        // it with the inactive sprite and black text.
        Image_ButtonLogin_Foreground_CanvasLogin_GO.sprite = Sprite_ButtonLogin_ForegroundActive_CanvasLogin_GO;
        Text_ButtonLogin_CanvasLogin_GO.color = new Color(1, 1, 1, 1);
        Button_Login_CanvasLogin_GO.interactable = true;
    }

    public void DisableButton()
    {

        Image_ButtonLogin_Foreground_CanvasLogin_GO.sprite = Sprite_ButtonLogin_ForegroundInactive_CanvasLogin_GO;
        Text_ButtonLogin_CanvasLogin_GO.color = new Color(0, 0, 0, 1);
        Button_Login_CanvasLogin_GO.interactable = false;
    }
}
