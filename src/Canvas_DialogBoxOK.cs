/*
 * Shows the OK dialog by enabling its canvas, playing the attention sound only when the caller
 * passes true.
 */
using UnityEngine;

public class Canvas_DialogBoxOK : MonoBehaviour
{
	// Variables
	[Header("Scripts")]
	public SFX_Notifications SFX_Notifications_Script;

	[Header("Game Objects")]
	public Canvas Canvas_DialogBoxOK_GO;



	public void ShowCanvas(bool PlaySFX)
	{
		Canvas_DialogBoxOK_GO.enabled = true;
		if (PlaySFX) { SFX_Notifications_Script.OnAttention(); }
	}
}
