/*
 * Shows the yes/no dialog by enabling its canvas, and always plays the attention sound.
 */
using UnityEngine;

public class Canvas_DialogBoxYesNo : MonoBehaviour
{
    // Variables
    [Header("Scripts")]
    public SFX_Notifications SFX_Notifications_Script;

    [Header("Game Objects")]
    public Canvas Canvas_DialogBoxYesNo_GO;



    public void ShowCanvas()
    {
        Canvas_DialogBoxYesNo_GO.enabled = true;
        SFX_Notifications_Script.OnAttention();
    }
}
