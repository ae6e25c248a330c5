using System.IO;
using UnityEngine;

/// <summary>
/// Persistent holder for the account values typed on the start screens and the Portal and Jalrolio
/// tokens; the first instance is kept. The session ids are saved to a file for Remember me and read
/// back on the next start.
/// </summary>
public class Backend_Account : MonoBehaviour
{
	[Header ("Variables")]
	public static Backend_Account singleton;

	// Set by the scene, so no address is written here.
	public string portal_url = string.Empty;
	public string jalrolio_url = string.Empty;

	public string username = string.Empty;
	public string password = string.Empty;
	public string password2 = string.Empty;
	public string email = string.Empty;

	public string portal_csrf_token = string.Empty;
	public string portal_session_id = string.Empty;
	public string portal_sso = string.Empty;
	public string jalrolio_url_sso = string.Empty;
	public string jalrolio_csrf_token = string.Empty;
	public string jalrolio_session_id = string.Empty;

	public string cookie_path_and_file = string.Empty;



	// Reads the saved session back, so Canvas_Login.Start can sign in by itself.
	void Awake ()
	{
		if (singleton == null) {
			DontDestroyOnLoad (gameObject);
			singleton = this;
		} else if (singleton != this) {
			Destroy (gameObject);
		}

		cookie_path_and_file = Application.persistentDataPath + "/cookies.txt";
		if (File.Exists (cookie_path_and_file)) {
			string[] cookies = File.ReadAllLines (cookie_path_and_file);
			if (cookies.Length == 3) {
				username = cookies [0];
				portal_session_id = cookies [1];
				jalrolio_session_id = cookies [2];
			}
		}
	}

	/// <summary>
	/// Clears the typed values and every token; the URLs and the cookie file stay.
	/// </summary>
	public void ResetVariables ()
	{
		username = string.Empty;
		password = string.Empty;
		password2 = string.Empty;
		email = string.Empty;
		portal_csrf_token = string.Empty;
		portal_session_id = string.Empty;
		portal_sso = string.Empty;
		jalrolio_url_sso = string.Empty;
		jalrolio_csrf_token = string.Empty;
		jalrolio_session_id = string.Empty;
	}

	/// <summary>
	/// Writes the username and both session ids, one a line, for the Remember me sign-in.
	/// </summary>
	public void SaveCookies ()
	{
		File.WriteAllLines (cookie_path_and_file, new string[] { username, portal_session_id, jalrolio_session_id });
	}
}
