/*
 * Shows or hides the terms-and-privacy canvas by toggling its Canvas component, leaving the
 * GameObject and its scripts active.
 */
using UnityEngine;
using UnityEngine.UI;

public class Canvas_TermsAndPrivacy : MonoBehaviour
{
    [Header("Game Objects")]
    public Canvas Canvas_TermsAndPrivacy_GO;


    public void ShowCanvas()
    {
        Canvas_TermsAndPrivacy_GO.enabled = true;

    }//end:ShowCanvas



    public void HideCanvas()
    {
        Canvas_TermsAndPrivacy_GO.enabled = false;

    }//end:HideCanvas

}//end:Canvas_TermsAndPrivacy
