/*
 * Quits from the main menu: a click starts a coroutine that stops the jukebox and music, waits 0.9
 * seconds, and restores the windowed start-scene resolution before calling Application.Quit.
 * Pointer events swap the border sprite.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

using System.Security;
using System.Collections;

public class Button_Exit_CanvasMainMenu : MonoBehaviour
{
	// --- ( Header 1 ) --- //
	[Header("Game Objects")]
	public Image Image_ButtonExit_Border_CanvasMainMenu_GO;
	public Sprite Sprite_ButtonExit_BorderPointerEnter_CanvasMainMenu_GO;
	public Sprite Sprite_ButtonExit_BorderPointerExit_CanvasMainMenu_GO;

	public void OnClick()
	{
		StartCoroutine(ExitGame_IEnumerator());
	}

	IEnumerator ExitGame_IEnumerator()
	{
		Music.singleton.JukeBox_IsActive = false;
		Music.singleton.AudioSource_Music_GO.Stop();
		yield return new WaitForSeconds(0.9f);

		Screen.SetResolution(Backend.singleton.StartSceneWidth, Backend.singleton.StartSceneHeight, false);

		// Application.Quit has no effect inside the Unity Editor, so the coroutine ends there with
		// music stopped.
		Application.Quit();
	}

	public void OnPointerEnter()
    {
		Image_ButtonExit_Border_CanvasMainMenu_GO.sprite = Sprite_ButtonExit_BorderPointerEnter_CanvasMainMenu_GO;
    }

	public void OnPointerExit()
    {
		Image_ButtonExit_Border_CanvasMainMenu_GO.sprite = Sprite_ButtonExit_BorderPointerExit_CanvasMainMenu_GO;
    }
}
