/*
 * Plays one-shot sounds for an input field: a hover sound, a click sound on select, and a typing
 * sound on each keyboard event. Hover and click need the field to be interactable and enabled with
 * no HTTP request running. Every sound is muted while the SFX delay flag is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class SFX_InputField : MonoBehaviour
{

	[Header ("Scripts")]
	public Torberel_HTTP Torberel_HTTP_Script;

	[Header ("Game Objects")]
	public InputField InputField_GO;

	[Header ("Sounds")]
	public AudioClip AudioClip_InputField_PointerEnter_GO;
	public AudioClip AudioClip_InputField_PointerClick_GO;
	public AudioClip AudioClip_InputField_KeyboardType_GO;

	public AudioSource AudioSource_InputField_PointerEnter_GO;
	public AudioSource AudioSource_InputField_PointerClick_GO;
	public AudioSource AudioSource_InputField_KeyboardType_GO;




	public void OnPointerEnter ()
	{
		if (InputField_GO.interactable && InputField_GO.enabled && !Backend_Client_Settings.singleton.SFX_delay && !Torberel_HTTP_Script.HTTP_active) {
			AudioSource_InputField_PointerEnter_GO.PlayOneShot (AudioClip_InputField_PointerEnter_GO);
		}
	}

	public void OnPointerClick ()
	{
		if (InputField_GO.interactable && InputField_GO.enabled && !Torberel_HTTP_Script.HTTP_active && !Backend_Client_Settings.singleton.SFX_delay) {
			// The click goes through OnSelect, so clicking and selecting play the same sound at
			// 0.4 volume scale.
			OnSelect ();
		}
	}


	public void OnSelect ()
	{
		if (!Backend_Client_Settings.singleton.SFX_delay) {
			AudioSource_InputField_PointerClick_GO.PlayOneShot (AudioClip_InputField_PointerClick_GO, 0.4f);
		}
	}


	/// <summary>
	/// Runs on each typing event and checks only the SFX delay flag, playing at 0.3 volume scale.
	/// </summary>
	public void OnKeyboardType ()
	{
		if (!Backend_Client_Settings.singleton.SFX_delay) {
			AudioSource_InputField_KeyboardType_GO.PlayOneShot (AudioClip_InputField_KeyboardType_GO, 0.3f);
		}
	}
}
