/*
 * Makes a text label act as a link to the privacy policy: pointer enter and exit swap between two
 * fonts, and a click opens the policy page through Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

public class Text_Privacy_CanvasTermsAndPrivacy : MonoBehaviour
{
    [Header("Game Objects")]
    public Font Font_Privacy_PointerEnter_CanvasTermsAndPrivacy_GO;
    public Font Font_Privacy_PointerExit_CanvasTermsAndPrivacy_GO;
    public Text Text_Privacy_CanvasTermsAndPrivacy_GO;



    // POINTER ENTER //
    public void OnPointerEnter()
    {
        // Enter and exit set the font directly with no state check, so the last pointer event
        // decides which font shows.
        Text_Privacy_CanvasTermsAndPrivacy_GO.font = Font_Privacy_PointerEnter_CanvasTermsAndPrivacy_GO;

    }//end:OnPointerEnter



    // POINTER EXIT //
    public void OnPointerExit()
    {
        Text_Privacy_CanvasTermsAndPrivacy_GO.font = Font_Privacy_PointerExit_CanvasTermsAndPrivacy_GO;

    }//end:OnPointerExit



    // ON CLICK //
    public void OnClick()
    {
        // OpenURL hands the address to the operating system's default handler, usually a web
        // browser, outside the game.
        Application.OpenURL("http://game-site.example/privacypolicy/");

    }//end:OnClick

}//end:Text_Privacy_CanvasTermsAndPrivacy
