using System.Collections;
using UnityEngine;

/// <summary>
/// Persistent client settings: the Remember me choice and the short delay that mutes the SFX while
/// a screen opens; the first instance is kept.
/// </summary>
public class Backend_Client_Settings : MonoBehaviour
{
	[Header ("Variables")]
	public static Backend_Client_Settings singleton;
	public int remember_me;
	public bool SFX_delay;



	// Reads remember_me from the key the Remember me toggles write.
	void Awake ()
	{
		if (singleton == null) {
			DontDestroyOnLoad (gameObject);
			singleton = this;
		} else if (singleton != this) {
			Destroy (gameObject);
		}

		remember_me = PlayerPrefs.GetInt ("Remember me", 0);
	}

	/// <summary>
	/// Sets SFX_delay, and clears it after the given number of seconds.
	/// </summary>
	public void DelaySFX (float seconds)
	{
		SFX_delay = true;
		StartCoroutine (DelaySFX_IEnumerator (seconds));
	}

	IEnumerator DelaySFX_IEnumerator (float seconds)
	{
		yield return new WaitForSeconds (seconds);
		SFX_delay = false;
	}
}
