/*
 * Makes the recover-password text act as a link. Hover swaps its font between two assigned fonts,
 * and a click opens the password reset page in the system browser through Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Text_RecoverPassword : MonoBehaviour
{
    // Game Objects
    [Header("Game Objects")]
    public Font Font_RecoverPassword_PointerEnter_CanvasRecoverPassword_GO;
    public Font Font_RecoverPassword_PointerExit_CanvasRecoverPassword_GO;
    public Text Text_RecoverPassword_CanvasRecoverPassword_GO;

    public void OnPointerEnter()
    {
        Text_RecoverPassword_CanvasRecoverPassword_GO.font = Font_RecoverPassword_PointerEnter_CanvasRecoverPassword_GO;
    }

    public void OnPointerExit()
    {
        // Restores the normal font unconditionally.
        Text_RecoverPassword_CanvasRecoverPassword_GO.font = Font_RecoverPassword_PointerExit_CanvasRecoverPassword_GO;
    }

    public void OnClick()
    {
        Application.OpenURL("http://game.example/accounts/password_reset/");
    }
}
