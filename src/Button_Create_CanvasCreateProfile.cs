/*
 * Handles the create button on the profile-creation canvas. A click is accepted only while no HTTP
 * request is active and the canvas is shown; it then hides the canvas and starts the
 * family-profile request through Jalrolio_GetCSRF_start. Hover highlight obeys the same idle check
 * plus interactable, while exit always restores the normal border.
 */
using UnityEngine;
using UnityEngine.UI;

public class Button_Create_CanvasCreateProfile : MonoBehaviour
{
	// --- ( Header 1 ) --- //
	[Header("Scripts")]
	public Canvas_CreateProfile Canvas_CreateProfile_Script;
	public Torberel_Game_CreateFamilyProfile Torberel_Game_CreateFamilyProfile_Script;
	public Torberel_HTTP Torberel_HTTP_Script;
				
	// --- ( Header 2 ) --- //
	[Header("Game Objects")]
	public Button Button_Create_CanvasCreateProfile_GO;
	public Canvas Canvas_CreateProfile_GO;
	public Image Image_ButtonCreate_Border_CanvasCreateProfile_GO;
	public Sprite Sprite_ButtonCreate_Border_PointerEnter_CanvasCreateProfile_GO;
	public Sprite Sprite_ButtonCreate_Border_PointerExit_CanvasCreateProfile_GO;

	public void OnClick()
	{
		if(!Torberel_HTTP_Script.HTTP_active && Canvas_CreateProfile_GO.enabled)
		{
			// The canvas is hidden first, so a repeated click fails the enabled check and cannot
			// start a second request.
			Canvas_CreateProfile_Script.DisableCanvas();
			Torberel_Game_CreateFamilyProfile_Script.Jalrolio_GetCSRF_start();
		}
	}

	public void OnPointerEnter()
    {
    	if(Button_Create_CanvasCreateProfile_GO.interactable && !Torberel_HTTP_Script.HTTP_active)
    	{
    		Image_ButtonCreate_Border_CanvasCreateProfile_GO.sprite = Sprite_ButtonCreate_Border_PointerEnter_CanvasCreateProfile_GO;
    	}
    }

	public void OnPointerExit()
    {
		Image_ButtonCreate_Border_CanvasCreateProfile_GO.sprite = Sprite_ButtonCreate_Border_PointerExit_CanvasCreateProfile_GO;
    }
}
