using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Persistent background-music jukebox: one instance survives scene loads and other scripts reach
/// it through singleton.
/// </summary>
public class Music : MonoBehaviour
{

	[Header ("Game Objects")]
	public AudioSource AudioSource_Music_GO;
	public AudioClip AudioClip_Music_Medieval01_GO;
	public AudioClip AudioClip_Music_Medieval02_GO;
	public AudioClip AudioClip_Music_Medieval03_GO;
	public AudioClip AudioClip_Music_Medieval04_GO;
	public AudioClip AudioClip_Music_Medieval05_GO;
	public AudioClip AudioClip_Music_Medieval06_GO;
	public AudioClip AudioClip_Music_Medieval07_GO;
	public AudioClip AudioClip_Music_Medieval08_GO;
	public AudioClip AudioClip_Music_Medieval09_GO;
	public AudioClip AudioClip_Music_Medieval10_GO;
	public AudioClip AudioClip_Music_Medieval11_GO;
	public AudioClip AudioClip_Music_Medieval12_GO;
	/// <summary>
	/// Awake appends the twelve clips in order, so track number n always plays from index n-1.
	/// </summary>
	public List<AudioClip> AudioClip_Music_Medieval_List = new List<AudioClip>();
	public bool JukeBox_IsActive;
	public bool JukeBox_IsPaused;

	[Header ("Variables")]
	private bool PauseLoadingBarActive = true;
	public bool JukeBox_FirstTrack = true;
				



	// To be referenced by other scripts, so they know the Music script is not null
	public static Music singleton;

	/// <summary>
	/// The first instance is kept across scenes; any later copy is destroyed.
	/// </summary>
	void Awake ()
	{
		// Instance
		if (singleton == null) {
			singleton = this;  //assigning script to the static variable for other script to know that this script is not null
			DontDestroyOnLoad (gameObject);
		} else if (singleton != this) {
			Destroy (gameObject);
		}

		// Adding audio clips into medievil list.
		AudioClip_Music_Medieval_List.Add (AudioClip_Music_Medieval01_GO);
		AudioClip_Music_Medieval_List.Add (AudioClip_Music_Medieval02_GO);
		AudioClip_Music_Medieval_List.Add (AudioClip_Music_Medieval03_GO);
		AudioClip_Music_Medieval_List.Add (AudioClip_Music_Medieval04_GO);
		AudioClip_Music_Medieval_List.Add (AudioClip_Music_Medieval05_GO);
		AudioClip_Music_Medieval_List.Add (AudioClip_Music_Medieval06_GO);
		AudioClip_Music_Medieval_List.Add (AudioClip_Music_Medieval07_GO);
		AudioClip_Music_Medieval_List.Add (AudioClip_Music_Medieval08_GO);
		AudioClip_Music_Medieval_List.Add (AudioClip_Music_Medieval09_GO);
		AudioClip_Music_Medieval_List.Add (AudioClip_Music_Medieval10_GO);
		AudioClip_Music_Medieval_List.Add (AudioClip_Music_Medieval11_GO);
		AudioClip_Music_Medieval_List.Add (AudioClip_Music_Medieval12_GO);
	}




	/// <summary>
	/// Polls every 2 s while JukeBox_IsActive and starts a track only when the source has stopped
	/// and the jukebox is not paused. So a stopped track is followed by up to 2 s of silence.
	/// </summary>
	public IEnumerator JukeBox_IEnumerator ()
	{
		int TrackToPlay = 1;
		// The count is read once, so clips added to the list after the coroutine starts are never
		// cycled.
		int NumberOfMedievalTracks = singleton.AudioClip_Music_Medieval_List.Count;

		while (JukeBox_IsActive) {
			yield return new WaitForSeconds (2.0f);

			if (!AudioSource_Music_GO.isPlaying && !JukeBox_IsPaused) {
                
				// Generate Random track first time.
				if (JukeBox_FirstTrack == true) {
					// The integer max of Random.Range is exclusive, so +1 gives 1..N inclusive,
					// e.g. 1..12 for twelve clips.
					TrackToPlay = Random.Range (1, NumberOfMedievalTracks + 1);
					JukeBox_FirstTrack = false;
				} else {
					// Incremential selection of track, when next track is played.
					TrackToPlay = TrackToPlay + 1;
					// Wraps after the last track, e.g. 12 -> 1.
					if (TrackToPlay > NumberOfMedievalTracks) {
						TrackToPlay = 1;
					}
					// Only later tracks start from silence; the first track keeps the current
					// volume when its fade-in begins.
					singleton.AudioSource_Music_GO.volume = 0;
				}

				// Play the track
				singleton.AudioSource_Music_GO.clip = singleton.AudioClip_Music_Medieval_List [TrackToPlay - 1];
				singleton.AudioSource_Music_GO.Play ();
				// The fade-in runs as its own coroutine alongside this polling loop.
				StartCoroutine (FadeIn_IEnumerator ());
			}

		}
	}


	/// <summary>
	/// Fades only when volume is at least 0.5 and PauseLoadingBarActive is set. Otherwise it waits
	/// 1.5 s only if that flag is set.
	/// </summary>
	public IEnumerator FadeOut_IEnumerator ()
	{
		if (AudioSource_Music_GO.volume >= 0.50f && PauseLoadingBarActive) {
			// Decrese the volume(music) quickly, if volume(music) is above 50%
			float VolumeDecreaseDelta = 1.0f;
			while (AudioSource_Music_GO.volume > 0) {
				// Counts down from 1.0, not from the current volume. At 60 fps each 0.1 s step
				// subtracts about 0.09. The loop ends when the volume reaches 0, since AudioSource
				// clamps it to 0..1.
				VolumeDecreaseDelta = VolumeDecreaseDelta - (Time.deltaTime * 5.5f); //multiply time elapsed with some decimal value to slow down the decrease rate (smoother)
				AudioSource_Music_GO.volume = VolumeDecreaseDelta;
				yield return new WaitForSeconds (0.1f);
			}
		} else if (PauseLoadingBarActive) {
			yield return new WaitForSeconds (1.5f);
		}
		// Stopping makes isPlaying false, so the jukebox starts the next track on its next poll.
		AudioSource_Music_GO.Stop ();
	}





	public IEnumerator FadeIn_IEnumerator ()
	{
		float VolumeIncreaseDelta = 0.0f;
		while (AudioSource_Music_GO.volume < 0.75f) { 
			// At 60 fps each step adds about 0.025, so reaching 0.75 takes about 3 s. The last
			// step can overshoot slightly.
			VolumeIncreaseDelta = VolumeIncreaseDelta + (Time.deltaTime * 1.5f); //multiply time elapsed with some deicmal vlaue to slow down the increase rate (smoother)
			AudioSource_Music_GO.volume = VolumeIncreaseDelta;
			yield return new WaitForSeconds (0.1f);
		}
	}

}
