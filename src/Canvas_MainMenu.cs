/*
 * Toggles the main menu with Escape. Opening it pauses the jukebox and music, and closing it hides
 * the menu and resumes playback. The canvas's enabled flag alone decides which way each press
 * goes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class Canvas_MainMenu : MonoBehaviour
{
	// --- ( Header 1 ) --- //
	[Header("Game Objects")]
	public Canvas Canvas_MainMenu_GO;  

    void Update()
    {
		if(Input.GetKeyDown(KeyCode.Escape) && !Canvas_MainMenu_GO.enabled)
        {
            Music.singleton.JukeBox_IsPaused = true;
            Music.singleton.AudioSource_Music_GO.Pause();
            Canvas_MainMenu_GO.enabled = true;

        } else if(Input.GetKeyDown(KeyCode.Escape)){

            Canvas_MainMenu_GO.enabled = false;
            Music.singleton.JukeBox_IsPaused = false;
            Music.singleton.AudioSource_Music_GO.Play();
        }
    }
}
