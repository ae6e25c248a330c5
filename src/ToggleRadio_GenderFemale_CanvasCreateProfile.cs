/*
 * Handles the female gender radio toggle on the create-profile screen. A value change sets
 * Canvas_CreateProfile.GenderIndex to 1 and calls SetPortrait to show the stored female portrait,
 * and hover swaps the background sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleRadio_GenderFemale_CanvasCreateProfile : MonoBehaviour
{
    //-------------------------------------

    // Scripts

    [Header("Scripts")]

    public Canvas_CreateProfile Canvas_CreateProfile_Script;

    public Torberel_HTTP Torberel_HTTP_Script;

    //-------------------------------------

    // Game Objects

    [Header("Game Objects")]

    public Canvas CanvasCreateProfile_GO;

    public Image Image_ToggleRadioGenderFemale_Background_CanvasCreateProfile_GO;

    public Sprite Sprite_ToggleRadioGenderFemale_PointerEnter_CanvasCreateProfile_GO;

    public Sprite Sprite_ToggleRadioGenderFemale_PointerExit_CanvasCreateProfile_GO;

    public Toggle ToggleRadio_GenderFemale_CanvasCreateProfile_GO;

    //.......................................................

    public void OnValueChange()
    {
        if (ToggleRadio_GenderFemale_CanvasCreateProfile_GO.interactable == true)
        {
            if (CanvasCreateProfile_GO.enabled == true)
            {
                if (Torberel_HTTP_Script.HTTP_active == false)
                {
                    // GenderIndex is set before SetPortrait because SetPortrait builds the file
                    // name and folder from it, while the portrait number comes from the toggle
                    // that is on. The value 1 picks Female in genderNames.
                    Canvas_CreateProfile_Script.GenderIndex = 1;
                    Canvas_CreateProfile_Script.SetPortrait();
                }
            }
        }
    }

    public void OnPointerEnter()
    {
        if (ToggleRadio_GenderFemale_CanvasCreateProfile_GO.interactable == true)
        {
            if (Torberel_HTTP_Script.HTTP_active == false)
            {
                Image_ToggleRadioGenderFemale_Background_CanvasCreateProfile_GO.sprite = Sprite_ToggleRadioGenderFemale_PointerEnter_CanvasCreateProfile_GO;
            }
        }
    }

    public void OnPointerExit()
    {
        // Exit resets the background with no checks, so the hover look clears even if the toggle
        // became non-interactable while hovered.
        Image_ToggleRadioGenderFemale_Background_CanvasCreateProfile_GO.sprite = Sprite_ToggleRadioGenderFemale_PointerExit_CanvasCreateProfile_GO;
    }
}
