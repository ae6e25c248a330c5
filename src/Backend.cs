/*
 * Keeps a single Backend object alive across scene loads by destroying any later duplicate, and
 * sets dev_or_prod when it wakes; it also holds the start-scene size and the name of the input
 * field to focus.
 */
using System.Security.Cryptography;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Backend : MonoBehaviour
{
	[Header ("Variables")]
	public string dev_or_prod;
	public static Backend singleton;
	public bool PauseLoadingBar = true;

	// StartScene variables.
	public int StartSceneWidth = 650;
	public int StartSceneHeight = 500;
	public string InputFieldFocused = "InputField_Login_CanvasLogin";



	// Assign dev_or_prod.
	void Awake ()
	{
		if (singleton == null) {
			DontDestroyOnLoad (gameObject);
			singleton = this;
		} else if (singleton != this) {
			Destroy (gameObject);
		}

		// Destroy is deferred to the end of the frame, so this runs on duplicates too and
		// overrides any Inspector value.
		dev_or_prod = "prod"; // test, dev or prod
	}

}
