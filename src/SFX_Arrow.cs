/*
 * Plays one-shot sounds for an arrow button on pointer enter and on press. Each sound plays only
 * while the button is interactable and enabled, the SFX_delay flag on Backend_Client_Settings is
 * off, and Torberel_HTTP reports no active request.
 */
using UnityEngine;
using UnityEngine.UI;


public class SFX_Arrow : MonoBehaviour
{

	[Header ("Scripts")]
	public Torberel_HTTP Torberel_HTTP_Script;

	[Header ("Game Objects")]
	public Button Button_GO;

	[Header ("Sounds")]
	public AudioClip AudioClip_ArrowButton_PointerEnter_GO;
	public AudioClip AudioClip_ArrowButton_Press_GO;

	public AudioSource AudioSource_ArrowButton_PointerEnter_GO;
	public AudioSource AudioSource_ArrowButton_Button_GO;




	public void OnPointerEnter ()
	{
		if (Button_GO.interactable && Button_GO.enabled && !Backend_Client_Settings.singleton.SFX_delay && !Torberel_HTTP_Script.HTTP_active) {
			AudioSource_ArrowButton_PointerEnter_GO.PlayOneShot (AudioClip_ArrowButton_PointerEnter_GO);
		}
	}

	public void OnButtonPress ()
	{
		if (Button_GO.interactable && Button_GO.enabled && !Backend_Client_Settings.singleton.SFX_delay && !Torberel_HTTP_Script.HTTP_active) {
			// The press sound plays at 0.6 volume scale, while the hover sound plays at full
			// scale.
			AudioSource_ArrowButton_Button_GO.PlayOneShot (AudioClip_ArrowButton_Press_GO, 0.6f);
		}
	}
}
