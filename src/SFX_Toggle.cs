/*
 * Plays one-shot hover and select sounds for a toggle, each only when the toggle is interactable
 * and enabled, no SFX delay is set, and no HTTP request is active.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class SFX_Toggle : MonoBehaviour
{

	[Header ("Scripts")]
	public Torberel_HTTP Torberel_HTTP_Script;

	[Header ("Game Objects")]
	public Toggle Toggle_GO;

	[Header ("Sounds")]
	public AudioClip AudioClip_Toggle_PointerEnter_GO;
	public AudioClip AudioClip_Toggle_PointerClick_GO;

	public AudioSource AudioSource_Toggle_PointerEnter_GO;
	public AudioSource AudioSource_Toggle_PointerClick_GO;




	public void OnPointerEnter ()
	{
		if (Toggle_GO.interactable && Toggle_GO.enabled && !Backend_Client_Settings.singleton.SFX_delay && !Torberel_HTTP_Script.HTTP_active) {
			// PlayOneShot layers over any clip already sounding on this source instead of
			// replacing it.
			AudioSource_Toggle_PointerEnter_GO.PlayOneShot (AudioClip_Toggle_PointerEnter_GO);
		}
	}


	public void OnSelect ()
	{
		if (Toggle_GO.interactable && Toggle_GO.enabled && !Backend_Client_Settings.singleton.SFX_delay && !Torberel_HTTP_Script.HTTP_active) {
			// The select sound plays at 0.4 volume scale, quieter than the hover sound.
			AudioSource_Toggle_PointerClick_GO.PlayOneShot (AudioClip_Toggle_PointerClick_GO, 0.4f);
		}
	}
}
