/*
 * Plays the warning or attention clip as a one-shot on its own audio source, without the delay or
 * HTTP checks used by the other SFX scripts.
 */
using UnityEngine;


public class SFX_Notifications : MonoBehaviour
{
	[Header ("Sounds")]
	public AudioClip AudioClip_Notification_Warning_GO;
	public AudioClip AudioClip_Notification_Attention_GO;

	public AudioSource AudioSource_Notification_Warning_GO;
	public AudioSource AudioSource_Notification_Attention_GO;


	public void OnWarning ()
	{
		AudioSource_Notification_Warning_GO.PlayOneShot (AudioClip_Notification_Warning_GO);
	}

	public void OnAttention ()
	{
		AudioSource_Notification_Attention_GO.PlayOneShot (AudioClip_Notification_Attention_GO);
	}
}
