/*
 * Makes a text label act as a link to the terms of service: pointer enter and exit swap its font,
 * and a click opens the terms page through Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

public class Text_Terms_CanvasTermsAndPrivacy : MonoBehaviour
{
    [Header("Game Objects")]
    public Font Font_Terms_PointerEnter_CanvasTermsAndPrivacy_GO;
    public Font Font_Terms_PointerExit_CanvasTermsAndPrivacy_GO;
    public Text Text_Terms_CanvasTermsAndPrivacy_GO;



    // POINTER ENTER //
    public void OnPointerEnter()
    {
        Text_Terms_CanvasTermsAndPrivacy_GO.font = Font_Terms_PointerEnter_CanvasTermsAndPrivacy_GO;

    }//end:OnPointerEnter



    // POINTER EXIT //
    public void OnPointerExit()
    {
        // Exit restores the normal font; no state is kept, so enter and exit simply alternate.
        Text_Terms_CanvasTermsAndPrivacy_GO.font = Font_Terms_PointerExit_CanvasTermsAndPrivacy_GO;

    }//end:OnPointerExit



    // ON CLICK //
    public void OnClick()
    {
        // The page opens outside the game in the platform's default handler for web addresses.
        Application.OpenURL("http://game-site.example/termsofservice/");

    }//end:OnClick

}//end:Text_Terms_CanvasTermsAndPrivacy
