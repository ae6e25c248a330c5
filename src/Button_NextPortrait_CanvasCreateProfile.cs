/*
 * Steps to the next portrait on the profile-creation canvas. Each gender keeps its own 1-based
 * portrait index on Canvas_CreateProfile. A click is accepted only while the canvas is shown, the
 * button is interactable and no HTTP request is active. It then raises the index for the current
 * GenderIndex, wraps it back to 1 past that gender's count, and calls SetPortrait.
 */
using UnityEngine;
using UnityEngine.UI;

public class Button_NextPortrait_CanvasCreateProfile : MonoBehaviour
{
	// --- ( Header 1 ) --- //
	[Header("Scripts")]
	public Canvas_CreateProfile Canvas_CreateProfile_Script;
	public Torberel_HTTP Torberel_HTTP_Script;
	
	// --- ( Header 2 ) --- //
	[Header("Game Objects")]
	public Button Button_NextPortrait_CanvasCreateProfile_GO;
	public Canvas Canvas_CreateProfile_GO;
	public Image Image_ButtonNextPortrait_CanvasCreateProfile_GO;
	public Sprite Sprite_ButtonNextPortrait_PointerEnter_CanvasCreateProfile_GO;
	public Sprite Sprite_ButtonNextPortrait_PointerExit_CanvasCreateProfile_GO;

	public void OnClick()
	{
		if(Canvas_CreateProfile_GO.enabled && Button_NextPortrait_CanvasCreateProfile_GO.interactable && !Torberel_HTTP_Script.HTTP_active)
		{
			// GenderIndex 0 picks the male index, 1 the female index, and any other value the
			// unknown set.
			if(Canvas_CreateProfile_Script.GenderIndex == 0)
			{
				Canvas_CreateProfile_Script.PortraitIndex_Male++;

				// Wrap example: with NumberOfMales 5 and index 5, the increment gives 6, which
				// exceeds 5, so the index returns to 1 and stays within 1..5.
				if(Canvas_CreateProfile_Script.PortraitIndex_Male > Canvas_CreateProfile_Script.NumberOfMales)
				{
					Canvas_CreateProfile_Script.PortraitIndex_Male = 1;
				}

			} else if(Canvas_CreateProfile_Script.GenderIndex == 1)
			{
				Canvas_CreateProfile_Script.PortraitIndex_Female++;

				if(Canvas_CreateProfile_Script.PortraitIndex_Female > Canvas_CreateProfile_Script.NumberOfFemales)
				{
					Canvas_CreateProfile_Script.PortraitIndex_Female = 1;
				}

			} else
			{
				Canvas_CreateProfile_Script.PortraitIndex_Unknown++;

				if(Canvas_CreateProfile_Script.PortraitIndex_Unknown > Canvas_CreateProfile_Script.NumberOfUnknowns)
				{
					Canvas_CreateProfile_Script.PortraitIndex_Unknown = 1;
				}
			}

			// Runs after the index change so the displayed image matches the new index.
			Canvas_CreateProfile_Script.SetPortrait();
		}
	}

	public void OnPointerEnter()
    {
		if(Button_NextPortrait_CanvasCreateProfile_GO.interactable && !Torberel_HTTP_Script.HTTP_active)
    	{
    		Image_ButtonNextPortrait_CanvasCreateProfile_GO.sprite = Sprite_ButtonNextPortrait_PointerEnter_CanvasCreateProfile_GO;
    	}
    }

	public void OnPointerExit()
    {
		Image_ButtonNextPortrait_CanvasCreateProfile_GO.sprite = Sprite_ButtonNextPortrait_PointerExit_CanvasCreateProfile_GO;
    }
}
