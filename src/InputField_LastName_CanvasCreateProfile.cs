/*
 * Handles the last-name field on the create-profile screen. Update moves focus back to the
 * first-name field on Tab and plays a select sound. UpdateLastName capitalises the first letter
 * and then asks Canvas_CreateProfile to re-evaluate the Create button. Both act only while the
 * profile canvas is enabled and no Torberel_HTTP request is running.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class InputField_LastName_CanvasCreateProfile : MonoBehaviour
{
    //-------------------------------------

    // Scripts

    [Header("Scripts")]
    
    public Canvas_CreateProfile Canvas_CreateProfile_Script;

    public Torberel_HTTP Torberel_HTTP_Script;
    
    public SFX_InputField SFX_InputField_Script;

    //-------------------------------------

    // Game Objects

    [Header("Game Objects")]

    public Canvas Canvas_CreateProfile_GO;

    public InputField InputField_FirstName_CanvasCreateProfile_GO;

    public InputField InputField_LastName_CanvasCreateProfile_GO;

    //.......................................................

    public void Update()
    {
        if (InputField_LastName_CanvasCreateProfile_GO.isFocused == true)
        {
            if (Input.GetKeyDown(KeyCode.Tab) == true)
            {
                if (Canvas_CreateProfile_GO.enabled == true)
                {
                    if (Torberel_HTTP_Script.HTTP_active == false)
                    {
                       SFX_InputField_Script.OnSelect();

                       // Together with the first-name script's Tab handler, this closes the cycle
                       // between the two fields.
                       InputField_FirstName_CanvasCreateProfile_GO.Select();
                    }
                }
            }
        }
    }

    public void UpdateLastName()
    {
        if (Canvas_CreateProfile_GO.enabled == true)
        {
            if (Torberel_HTTP_Script.HTTP_active == false)
            {  
                string currentText = InputField_LastName_CanvasCreateProfile_GO.text;

                // Only the first character is raised, so "lee" becomes "Lee" and "van dyke"
                // becomes "Van dyke". A single character is upper-cased, and an empty string stays
                // empty.
                if (currentText.Length > 1)
                {
                    currentText = (char.ToUpper(currentText[0]) + currentText.Substring(1));
                }
                else
                {
                    currentText = currentText.ToUpper();
                }
                InputField_LastName_CanvasCreateProfile_GO.text = currentText;

                Canvas_CreateProfile_Script.SetState_ButtonCreate();
            }
        }
    }
}
