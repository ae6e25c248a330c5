/*
 * Plays one-shot hover and press sounds for a UI button. Hover and click need the button to be
 * interactable and enabled, with no SFX delay and no active HTTP request.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class SFX_Button : MonoBehaviour
{

	[Header ("Scripts")]
	public Torberel_HTTP Torberel_HTTP_Script;

	[Header ("Game Objects")]
	public Button Button_GO;

	[Header ("Sounds")]
	public AudioClip AudioClip_Button_PointerEnter_GO;
	public AudioClip AudioClip_Button_Press_GO;

	public AudioSource AudioSource_Button_PointerEnter_GO;
	public AudioSource AudioSource_Button_Press_GO;




	public void OnPointerEnter ()
	{
		if (Button_GO.interactable && Button_GO.enabled && !Torberel_HTTP_Script.HTTP_active && !Backend_Client_Settings.singleton.SFX_delay) {
			AudioSource_Button_PointerEnter_GO.PlayOneShot (AudioClip_Button_PointerEnter_GO);
		}
	}

	public void OnPointerClick ()
	{
		if (Button_GO.interactable && Button_GO.enabled && !Backend_Client_Settings.singleton.SFX_delay && !Torberel_HTTP_Script.HTTP_active) {
			// The click reuses OnKeyUp, so mouse clicks and key releases share one press sound.
			OnKeyUp ();
		}
	}


	public void OnKeyUp ()
	{
		// If after HTTP_Request coroutine 
		if (!Backend_Client_Settings.singleton.SFX_delay && !Torberel_HTTP_Script.HTTP_active) {
			AudioSource_Button_Press_GO.PlayOneShot (AudioClip_Button_Press_GO, 0.6f);
		}
	}
}
