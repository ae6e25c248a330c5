/*
 * Runs the create-profile screen: it picks a random gender and portrait, loads the matching avatar
 * sprite from Resources, and gates the Create button on name validation. The gender toggle scripts
 * set GenderIndex and call SetPortrait, and the name field scripts call SetState_ButtonCreate
 * after recapitalising a name, so this class holds the state they share. DisableCanvas locks the
 * controls, and ResetCanvas unlocks them and clears HTTP_active on the shared Torberel_HTTP.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Canvas_CreateProfile : MonoBehaviour
{
    //-------------------------------------

    // Scripts

    [Header("Scripts")]

    public Backend_Client_ValidateText Backend_Client_ValidateText_Script;

    public Torberel_HTTP Torberel_HTTP_Script;

    //-------------------------------------

    // GameObjects

    [Header("Game Objects")]

    public Button Button_Create_CanvasCreateProfile_GO;

    public Button Button_Random_CanvasCreateProfile_GO;

    public Button Button_NextPortrait_CanvasCreateProfile_GO;

    public Button Button_PreviousPortrait_CanvasCreateProfile_GO;

    public Canvas Canvas_CreateProfile_GO;

    public Image Image_Avatar_CanvasCreateProfile_GO;

    public Image Image_ButtonCreate_Foreground_CanvasCreateProfile_GO;

    public Image Image_ButtonCreate_Border_CanvasCreateProfile_GO;

    public Image Image_ButtonRandom_Border_CanvasCreateProfile_GO;

    public InputField InputField_FirstName_CanvasCreateProfile_GO;

    public InputField InputField_LastName_CanvasCreateProfile_GO;

    public Sprite Sprite_Button_BorderPointerExit_CanvasCreateProfile_GO;

    public Sprite Sprite_ButtonCreate_ForegroundActive_CanvasCreateProfile_GO;

    public Sprite Sprite_ButtonCreate_ForegroundInactive_CanvasCreateProfile_GO;

    public Sprite Sprite_Avatar_CanvasCreateProfile_GO;

    public Text Text_StatusMessage_CanvasCreateProfile_GO;

    public Text Text_ButtonCreate_CanvasCreateProfile_GO;

    public Toggle ToggleRadio_GenderFemale_CanvasCreateProfile_GO;

    public Toggle ToggleRadio_GenderMale_CanvasCreateProfile_GO;

    public Toggle ToggleRadio_GenderUnknown_CanvasCreateProfile_GO;

    //-------------------------------------

    // Variables

    [Header("Variables")]

    public float GenderIndex;

    /// <summary>
    /// One-based portrait number for each gender, kept separately so that switching gender shows
    /// that gender's last pick rather than a new one.
    /// </summary>
    public float PortraitIndex_Male = 1;

    public float PortraitIndex_Female = 1;

    public float PortraitIndex_Unknown = 1;

    public int PortraitIndex;

    /// <summary>
    /// Highest portrait number for each gender, written by PickRandomAvatar over any inspector
    /// value.
    /// </summary>
    public int NumberOfMales;

    public int NumberOfFemales;

    public int NumberOfUnknowns;

    //.......................................................

    private void Start()
    {
        // Invoke finds SetFocus_InputField_FirstName by name after 0.1 seconds, so renaming that
        // method stops the call without a compile error.
        if (Canvas_CreateProfile_GO.enabled == true)
        {
            Invoke("SetFocus_InputField_FirstName", 0.1f);
        }
        PickRandomAvatar();
    }

    public void PickRandomAvatar()
    {
        NumberOfMales   = 38;
        NumberOfFemales = 32;
        NumberOfUnknowns = 16;

        Image_Avatar_CanvasCreateProfile_GO.color = new Color32(255, 255, 255, 255);
        
        // Reseeds Unity's shared generator from the clock. The cast keeps only the low 32 bits of
        // the tick count, and the new seed affects every later UnityEngine.Random call.
        UnityEngine.Random.InitState((int)DateTime.Now.Ticks);

        // The int overload excludes its maximum, so this gives 0 (male), 1 (female) or 2 (unknown),
        // the whole index every reader of GenderIndex expects.
        GenderIndex = UnityEngine.Random.Range(0, 3);
        // Turning the matching toggle on lets SetPortrait, which reads the toggles, agree with the
        // gender that GenderIndex names.
        if ((int)GenderIndex == 0)
        {
            ToggleRadio_GenderMale_CanvasCreateProfile_GO.isOn = true;
        }
        else if ((int)GenderIndex == 1)
        {
            ToggleRadio_GenderFemale_CanvasCreateProfile_GO.isOn = true;
        }
        else
        {
            ToggleRadio_GenderUnknown_CanvasCreateProfile_GO.isOn = true;
        }

        // The int overload excludes its upper bound, so Range(1, 38 + 1) gives 1 to 38 and Range(1,
        // 16 + 1) gives 1 to 16.
        PortraitIndex_Male = UnityEngine.Random.Range(1, NumberOfMales + 1);
        PortraitIndex_Female = UnityEngine.Random.Range(1, NumberOfFemales + 1);
        PortraitIndex_Unknown = UnityEngine.Random.Range(1, NumberOfUnknowns + 1);

        SetPortrait();
    }

    public void SetPortrait()
    {
        string[] genderNames = { "Male", "Female", "Unknown" };

        // The portrait number comes from whichever toggle is on, while the file name and folder
        // come from GenderIndex. Callers therefore set both to the same gender first, as
        // PickRandomAvatar and the toggle scripts do.
        if (ToggleRadio_GenderMale_CanvasCreateProfile_GO.isOn == true)
        {
            PortraitIndex = (int)PortraitIndex_Male;
        }
        else if (ToggleRadio_GenderFemale_CanvasCreateProfile_GO.isOn == true)
        {
            PortraitIndex = (int)PortraitIndex_Female;
        }
        else
        {
            PortraitIndex = (int)PortraitIndex_Unknown;
        }

        string pathSprite;

        // Create pathSprite (Avatar_Male)
        if (PortraitIndex < 10)
        {
            // Numbers below 10 get a leading zero, so female portrait 7 gives Avatar_Female_07
            // while male portrait 12 gives Avatar_Male_12.
            pathSprite = "Avatar_" + genderNames[(int)GenderIndex] + "_0" + PortraitIndex;
        }
        else
        {
            pathSprite = "Avatar_" + genderNames[(int)GenderIndex] + "_" + PortraitIndex;
        }

        // Create pathSprite (Sprites/Avatars/Male/Avatar_Male_01)
        if ((int)GenderIndex == 0)
        {
            // Adds the gender folder under Resources, giving for example
            // Sprites/Avatars/Female/Avatar_Female_07.
            pathSprite = "Sprites/Avatars/Male/" + pathSprite;
        }
        else if ((int)GenderIndex == 1)
        {
            pathSprite = "Sprites/Avatars/Female/" + pathSprite;
        }
        else
        {
            pathSprite = "Sprites/Avatars/Unknown/" + pathSprite;
        }

        // Load Resource (forward slashes only)
        Sprite_Avatar_CanvasCreateProfile_GO = Resources.Load(pathSprite, typeof(Sprite)) as Sprite;

        // Resources.Load returns null when no sprite exists at the path, and the image is then
        // left with no sprite.
        Image_Avatar_CanvasCreateProfile_GO.sprite = Sprite_Avatar_CanvasCreateProfile_GO;
    }

    //.......................................................

    public void ShowCanvas()
    {
        // Names are cleared on every show. Torberel_HTTP's status text field is pointed at this
        // screen's label, replacing whatever label another screen set there.
        Backend_Client_Settings.singleton.DelaySFX(0.1f);
        Canvas_CreateProfile_GO.enabled = true;
        InputField_FirstName_CanvasCreateProfile_GO.text = string.Empty;
        InputField_LastName_CanvasCreateProfile_GO.text = string.Empty;
        Torberel_HTTP_Script.Text_StatusMessage_GO = Text_StatusMessage_CanvasCreateProfile_GO;
        Invoke("SetFocus_InputField_FirstName", 0.1f);
    }

    private void SetFocus_InputField_FirstName()
    {
        InputField_FirstName_CanvasCreateProfile_GO.ActivateInputField();
    }

    public void HideCanvas()
    {
        Canvas_CreateProfile_GO.enabled = false;
    }
   
    public void ResetCanvas()
    {
        // Undoes DisableCanvas and selects the first-name field again. It also clears HTTP_active,
        // which lifts the in-flight guard checked by the login and profile scripts.
        InputField_FirstName_CanvasCreateProfile_GO.interactable = true;
        InputField_LastName_CanvasCreateProfile_GO.interactable = true;
        ToggleRadio_GenderFemale_CanvasCreateProfile_GO.enabled = true;
        ToggleRadio_GenderMale_CanvasCreateProfile_GO.enabled = true;
        ToggleRadio_GenderUnknown_CanvasCreateProfile_GO.enabled = true;
        Button_NextPortrait_CanvasCreateProfile_GO.enabled = true;
        Button_PreviousPortrait_CanvasCreateProfile_GO.enabled = true;
        Button_Create_CanvasCreateProfile_GO.enabled = true;
        Button_Random_CanvasCreateProfile_GO.enabled = true;
        InputField_FirstName_CanvasCreateProfile_GO.Select();
        Torberel_HTTP_Script.HTTP_active = false;
    }

    public void DisableCanvas()
    {
        // Resets both borders to the non-hover sprite. It then locks the inputs through
        // interactable and locks the toggles and buttons by disabling their components, and
        // ResetCanvas restores each of these.
        Image_ButtonCreate_Border_CanvasCreateProfile_GO.sprite = Sprite_Button_BorderPointerExit_CanvasCreateProfile_GO;
        Image_ButtonRandom_Border_CanvasCreateProfile_GO.sprite = Sprite_Button_BorderPointerExit_CanvasCreateProfile_GO;
        InputField_FirstName_CanvasCreateProfile_GO.interactable = false;
        InputField_LastName_CanvasCreateProfile_GO.interactable = false;
        ToggleRadio_GenderFemale_CanvasCreateProfile_GO.enabled = false;
        ToggleRadio_GenderMale_CanvasCreateProfile_GO.enabled = false;
        ToggleRadio_GenderUnknown_CanvasCreateProfile_GO.enabled = false;
        Button_NextPortrait_CanvasCreateProfile_GO.enabled = false;
        Button_PreviousPortrait_CanvasCreateProfile_GO.enabled = false;
        Button_Create_CanvasCreateProfile_GO.enabled = false;
        Button_Random_CanvasCreateProfile_GO.enabled = false;
    }

    public void SetState_ButtonCreate()
    {
        bool enable = true;

        // Checks run in order: empty first name, first-name validation, empty last name, last-name
        // validation, then both names joined with no space as "combo" (Ann and Lee give AnnLee). A
        // validator call is skipped once any earlier check has failed.
        if (InputField_FirstName_CanvasCreateProfile_GO.text == string.Empty)
        {
            enable = false;
        }

        if (enable == true)
        {
            bool result = Backend_Client_ValidateText_Script.FirstAndLastName(InputField_FirstName_CanvasCreateProfile_GO.text, "first");

            if (result == false)
            {
                enable = false;
            }
        }

        if (InputField_LastName_CanvasCreateProfile_GO.text == string.Empty)
        {
            enable = false;
        }

        if (enable == true)
        {
            bool result = Backend_Client_ValidateText_Script.FirstAndLastName(InputField_LastName_CanvasCreateProfile_GO.text, "last");

            if (result == false)
            {
                enable = false;
            }
        }

        if (enable == true)
        {
            bool result = Backend_Client_ValidateText_Script.FirstAndLastName(InputField_FirstName_CanvasCreateProfile_GO.text + InputField_LastName_CanvasCreateProfile_GO.text, "combo");

            if (result == false)
            {
                enable = false;
            }
        }

        // Even with valid names, the button stays inactive while a request is in flight.
        if (enable == true && Torberel_HTTP_Script.HTTP_active == false)
        {
            Image_ButtonCreate_Foreground_CanvasCreateProfile_GO.sprite = Sprite_ButtonCreate_ForegroundActive_CanvasCreateProfile_GO;
            Text_ButtonCreate_CanvasCreateProfile_GO.color = new Color(1, 1, 1, 1);
            Button_Create_CanvasCreateProfile_GO.interactable = true;
        }
        else
        {
            Image_ButtonCreate_Foreground_CanvasCreateProfile_GO.sprite = Sprite_ButtonCreate_ForegroundInactive_CanvasCreateProfile_GO;
            Text_ButtonCreate_CanvasCreateProfile_GO.color = new Color(0, 0, 0, 1);
            Button_Create_CanvasCreateProfile_GO.interactable = false;
        }
    }
}
