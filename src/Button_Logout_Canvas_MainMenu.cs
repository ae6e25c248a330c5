/*
 * Logs out by deleting the stored cookie file if present, setting the "Remember me" preference to
 * 0 and saving it, then quitting through the exit button's click handler. Any exception from the
 * file check or delete is swallowed, so the reset and exit still run.
 */
using UnityEngine;
using UnityEngine.UI;

using System.IO;

public class Button_Logout_Canvas_MainMenu : MonoBehaviour
{
	// --- ( Header 1 ) --- //
	[Header("Scripts")]
	public Button_Exit_CanvasMainMenu Button_Exit_CanvasMainMenu_Script;

	// --- ( Header 2 ) --- //
	[Header("Game Objects")]
	public Image Image_ButtonLogout_Border_CanvasMainMenu_GO;
	public Sprite Sprite_ButtonLogout_BorderPointerEnter_CanvasMainMenu_GO;
	public Sprite Sprite_ButtonLogout_BorderPointerExit_CanvasMainMenu_GO;


	public void OnClick()
	{
		try
		{
			if(File.Exists(Backend_Account.singleton.cookie_path_and_file))
			{	
				File.Delete(Backend_Account.singleton.cookie_path_and_file);
			}
		}

		catch{}

		// Save writes the preference to disk at once, before the application quits.
		PlayerPrefs.SetInt("Remember me", 0);
		PlayerPrefs.Save();

		// Going through the exit button also stops the music and restores the resolution before
		// the quit.
		Button_Exit_CanvasMainMenu_Script.OnClick();
	}

	public void OnPointerEnter()
    {
    	Image_ButtonLogout_Border_CanvasMainMenu_GO.sprite = Sprite_ButtonLogout_BorderPointerEnter_CanvasMainMenu_GO;
    }

	public void OnPointerExit()
    {
		Image_ButtonLogout_Border_CanvasMainMenu_GO.sprite = Sprite_ButtonLogout_BorderPointerExit_CanvasMainMenu_GO;
    }
}
