/*
 * Swaps the footer text's font on pointer enter and exit, and opens a fixed web address when
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class Text_Sacrosanct_CanvasFooter : MonoBehaviour
{
    //-------------------------------------

    // Game Objects

    [Header("Game Objects")]

    public Font Font_Sacrosanct_PointerEnter_CanvasFooter_GO;

    public Font Font_Sacrosanct_PointerExit_CanvasFooter_GO;

    public Text Text_Sacrosanct_CanvasFooter_GO;

    //.......................................................

    public void OnPointerEnter()
    {
        Text_Sacrosanct_CanvasFooter_GO.font = Font_Sacrosanct_PointerEnter_CanvasFooter_GO;
    }

    public void OnPointerExit()
    {
        Text_Sacrosanct_CanvasFooter_GO.font = Font_Sacrosanct_PointerExit_CanvasFooter_GO;
    }

    public void OnClick()
    { 
        // Application.OpenURL hands the address to the operating system's default handler.
        Application.OpenURL("http://game-site.example");
    }
}
