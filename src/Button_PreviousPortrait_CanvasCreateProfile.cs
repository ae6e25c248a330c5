/*
 * Steps to the previous portrait on the profile-creation canvas, mirroring the next-portrait
 * button. A click is accepted only while the canvas is shown, the button is interactable and no
 * HTTP request is active. It then lowers the 1-based index for the current GenderIndex, wraps
 * below 1 to that gender's count, and calls SetPortrait.
 */
using UnityEngine;
using UnityEngine.UI;

public class Button_PreviousPortrait_CanvasCreateProfile : MonoBehaviour
{
	// --- ( Header 1 ) --- //
	[Header("Scripts")]
	public Canvas_CreateProfile Canvas_CreateProfile_Script;
	public Torberel_HTTP Torberel_HTTP_Script;
		
	// --- ( Header 2 ) --- //
	[Header("Game Objects")]
	public Button Button_PreviousPortrait_CanvasCreateProfile_GO;
	public Canvas Canvas_CreateProfile_GO;
	public Image Image_ButtonPreviousPortrait_CanvasCreateProfile_GO;
	public Sprite Sprite_ButtonPointerEnter_CanvasCreateProfile_GO;
	public Sprite Sprite_ButtonPointerExit_CanvasCreateProfile_GO;

	public void OnClick()
	{
		if(Canvas_CreateProfile_GO.enabled && Button_PreviousPortrait_CanvasCreateProfile_GO.interactable && !Torberel_HTTP_Script.HTTP_active)
		{
			// GenderIndex 0 picks males, 1 females, and anything else the unknown set.
			if(Canvas_CreateProfile_Script.GenderIndex == 0)
			{
				Canvas_CreateProfile_Script.PortraitIndex_Male--;

				// Wrap example: index 1 decremented to 0 falls below 1, so it jumps to
				// NumberOfMales, for instance 5, cycling backward through 1..5.
				if(Canvas_CreateProfile_Script.PortraitIndex_Male < 1)
				{
					Canvas_CreateProfile_Script.PortraitIndex_Male = Canvas_CreateProfile_Script.NumberOfMales;
				}

			} else if(Canvas_CreateProfile_Script.GenderIndex == 1)
			{
				Canvas_CreateProfile_Script.PortraitIndex_Female--;

				if(Canvas_CreateProfile_Script.PortraitIndex_Female < 1)
				{
					Canvas_CreateProfile_Script.PortraitIndex_Female = Canvas_CreateProfile_Script.NumberOfFemales;
				}

			} else
			{
				Canvas_CreateProfile_Script.PortraitIndex_Unknown--;

				if(Canvas_CreateProfile_Script.PortraitIndex_Unknown < 1)
				{
					Canvas_CreateProfile_Script.PortraitIndex_Unknown = Canvas_CreateProfile_Script.NumberOfUnknowns;
				}
			}

			// Called after the index change so the shown portrait follows it.
			Canvas_CreateProfile_Script.SetPortrait();
		}
	}

	public void OnPointerEnter()
    {
    	if(Button_PreviousPortrait_CanvasCreateProfile_GO.interactable && !Torberel_HTTP_Script.HTTP_active)
    	{
    		Image_ButtonPreviousPortrait_CanvasCreateProfile_GO.sprite = Sprite_ButtonPointerEnter_CanvasCreateProfile_GO;
    	}
    }

	public void OnPointerExit()
    {
		Image_ButtonPreviousPortrait_CanvasCreateProfile_GO.sprite = Sprite_ButtonPointerExit_CanvasCreateProfile_GO;
    }
}
