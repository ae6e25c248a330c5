/*
 * Drives the Submit button on the signup canvas. A mouse click, or in the dev build Enter or
 * keypad Enter, disables the signup canvas and starts
 * Torberel_Auth_Signup_Portal_Script.Portal_GetCSRF_start. This happens only while the signup
 * canvas is shown, no dialog box is open and Torberel_HTTP_Script.HTTP_active is false.
 * EnableButton and DisableButton set the button's interactable flag together with its foreground
 * sprite and label colour; the keyboard path and the hover highlight check that flag, while
 * OnClick does not.
 */
using UnityEngine;
using UnityEngine.UI;

public class Button_Signup_CanvasSignup : MonoBehaviour
{
    // Scripts
    [Header("Scripts")]
    public Canvas_Signup Canvas_Signup_Script;
    public Torberel_Auth_Signup_Portal Torberel_Auth_Signup_Portal_Script;
    public Torberel_HTTP Torberel_HTTP_Script;
    public SFX_Button SFX_Button_Script;

    // Game Objects
    [Header("Game Objects")]
    public Button Button_Signup_CanvasSignup_GO;
    public Canvas Canvas_DialogBoxOK_GO;
    public Canvas Canvas_DialogBoxYesNo_GO;
    public Canvas Canvas_Signup_GO;
    public Image Image_ButtonSignup_Border_CanvasSignup_GO;
    public Image Image_ButtonSignup_Foreground_CanvasSignup_GO;
    public Sprite Sprite_ButtonSignup_Border_PointerEnter_CanvasSignup_GO;
    public Sprite Sprite_ButtonSignup_Border_PointerExit_CanvasSignup_GO;
    public Sprite Sprite_ButtonSignup_ForegroundActive_CanvasSignup_GO;
    public Sprite Sprite_ButtonSignup_ForegroundInactive_CanvasSignup_GO;
    public Text Text_ButtonSignup_CanvasSignup_GO;

    void Update()
    {
        // The keyboard shortcut runs only when Backend.singleton.dev_or_prod equals "dev"; any
        // other value leaves Enter with no effect here.
        if (Backend.singleton.dev_or_prod == "dev")
        {
            // Button press visual
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                // Key down only gives press feedback by turning the normal colour opaque white
                // (255,255,255,255). ColorBlock is a struct, so it is copied, changed and assigned
                // back to colors for the change to take effect.
                if (Button_Signup_CanvasSignup_GO.interactable && Canvas_Signup_GO.enabled && !Canvas_DialogBoxYesNo_GO.enabled && !Canvas_DialogBoxOK_GO.enabled && !Torberel_HTTP_Script.HTTP_active)
                {
                    Color newColor = new Color32(255, 255, 255, 255);
                    ColorBlock colorBlock = Button_Signup_CanvasSignup_GO.colors;
                    colorBlock.normalColor = newColor;
                    Button_Signup_CanvasSignup_GO.colors = colorBlock;
                }
            }
            if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter))
            {
                // The same guard is checked again on release, where the action fires: the normal
                // colour's alpha goes back to 0, the button sound plays, and the same two steps as
                // OnClick run.
                if (Button_Signup_CanvasSignup_GO.interactable && Canvas_Signup_GO.enabled && !Canvas_DialogBoxYesNo_GO.enabled && !Canvas_DialogBoxOK_GO.enabled && !Torberel_HTTP_Script.HTTP_active)
                {
                    SFX_Button_Script.OnKeyUp();
                    Color newColor = new Color32(255, 255, 255, 0);
                    ColorBlock colorBlock = Button_Signup_CanvasSignup_GO.colors;
                    colorBlock.normalColor = newColor;
                    Button_Signup_CanvasSignup_GO.colors = colorBlock;
                    Canvas_Signup_Script.DisableCanvas();
                    Torberel_Auth_Signup_Portal_Script.Portal_GetCSRF_start();
                }
            }
        }
    }

    /// <summary>
    /// Same two steps as the key-up path, without sound or colour change: the signup canvas is
    /// disabled first, then the CSRF step starts.
    /// </summary>
    public void OnClick()
    {
        if (Canvas_Signup_GO.enabled && !Canvas_DialogBoxYesNo_GO.enabled && !Canvas_DialogBoxOK_GO.enabled && !Torberel_HTTP_Script.HTTP_active)
        {
            Canvas_Signup_Script.DisableCanvas();
            Torberel_Auth_Signup_Portal_Script.Portal_GetCSRF_start();
        }
    }

    public void OnPointerEnter()
    {
        if (Button_Signup_CanvasSignup_GO.interactable && !Canvas_DialogBoxYesNo_GO.enabled && !Canvas_DialogBoxOK_GO.enabled && !Torberel_HTTP_Script.HTTP_active)
        {
            Image_ButtonSignup_Border_CanvasSignup_GO.sprite = Sprite_ButtonSignup_Border_PointerEnter_CanvasSignup_GO;
        }
    }

    public void OnPointerExit()
    {
        Image_ButtonSignup_Border_CanvasSignup_GO.sprite = Sprite_ButtonSignup_Border_PointerExit_CanvasSignup_GO;
    }

    /// <summary>
    /// Active look is the active foreground sprite with a white label; interactable true lets the
    /// Enter shortcut and the hover highlight work again.
    /// </summary>
    public void EnableButton()
    {
        Image_ButtonSignup_Foreground_CanvasSignup_GO.sprite = Sprite_ButtonSignup_ForegroundActive_CanvasSignup_GO;
        Text_ButtonSignup_CanvasSignup_GO.color = Color.white;

        Button_Signup_CanvasSignup_GO.interactable = true;
    }

    /// <summary>
    /// Inactive look is the inactive foreground sprite with a black label; with interactable false,
    /// Unity's Button stops reacting to clicks and this script's Enter and hover checks fail.
    /// </summary>
    public void DisableButton()
    {
        Image_ButtonSignup_Foreground_CanvasSignup_GO.sprite = Sprite_ButtonSignup_ForegroundInactive_CanvasSignup_GO;
        Text_ButtonSignup_CanvasSignup_GO.color = Color.black;

        Button_Signup_CanvasSignup_GO.interactable = false;
    }
}
