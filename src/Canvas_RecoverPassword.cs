/*
 * Shows or hides the password recovery canvas by setting its Canvas component's enabled flag,
 * leaving the GameObject itself active.
 */
using UnityEngine;
using UnityEngine.UI;

public class Canvas_RecoverPassword : MonoBehaviour
{
    // Game Objects
    [Header("Game Objects")]
    public Canvas Canvas_RecoverPassword_GO;

    public void ShowCanvas()
    {
        Canvas_RecoverPassword_GO.enabled = true;
    }

    public void HideCanvas()
    {
        Canvas_RecoverPassword_GO.enabled = false;
    }
}
