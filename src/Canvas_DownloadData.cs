/*
 * Shows and hides the download-data canvas by toggling its Canvas component, which stops drawing
 * it while its GameObject and scripts stay active.
 */
using UnityEngine;

public class Canvas_DownloadData : MonoBehaviour
{
    //-------------------------------------

    // GameObjects

    [Header("Game Objects")]

    public Canvas Canvas_DownloadData_GO;

    //.......................................................

    public void ShowCanvas()
    {
        Canvas_DownloadData_GO.enabled = true;
    }

    public void HideCanvas()
    {
        Canvas_DownloadData_GO.enabled = false;
    }
}
