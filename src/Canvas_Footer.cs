/*
 * Shows and hides the footer by toggling its Canvas component, so the footer's GameObject and
 * scripts stay active while it is not drawn.
 */
using UnityEngine;

public class Canvas_Footer : MonoBehaviour
{
    //-------------------------------------

    // GameObjects

    [Header("Game Objects")]

    public Canvas Canvas_Footer_GO;

    //.......................................................

    public void ShowCanvas()
    {
        Canvas_Footer_GO.enabled = true;
    }

    public void HideCanvas()
    {
        Canvas_Footer_GO.enabled = false;
    }
}
