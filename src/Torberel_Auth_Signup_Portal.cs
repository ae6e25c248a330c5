/*
 * Creates a Portal account through the same callback chain as login. It fetches the registration
 * page for its csrftoken cookie, posts the username, the password twice and the token, reads the
 * sessionid cookie, and then posts to the Portal gateway. A gateway reply holding a Jalrolio
 * portal_token URL is stored. Then PathToFollow on the Jalrolio script is set to
 * "RedirectToEmailRegistration" and its Jalrolio_GetCSRF_start continues the flow. Failures write
 * to one status Text and reset only the signup canvas.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Account creation on the Portal. On success it runs the same gateway exchange, then sends Jalrolio
/// to the e-mail registration path.
/// </summary>
public class Torberel_Auth_Signup_Portal : MonoBehaviour {

  [Header("Scripts")]
  public Backend_Client_EncryptText  Backend_Client_EncryptText_Script;
  public Canvas_Signup               Canvas_Signup_Script;
  public Torberel_HTTP                   Torberel_HTTP_Script;
  public Torberel_Auth_Login_Jalrolio      Torberel_Auth_Login_Jalrolio_Script;
  public SFX_Notifications           SFX_Notifications_Script;
  [Header("Game Objects")]
  public Text                        Text_StatusMessage_GO;
  [Header("Variables")]
  bool    PostDebugMessages = false;

// 1. Get CSRF cookie from Portal
  public void Portal_GetCSRF_start() {
    if (PostDebugMessages) { Debug.Log("Portal_GetCSRF_start"); }

    // The shared HTTP_active flag blocks a new attempt while any chain holds it. It is released
    // here only when the CSRF fetch fails with an error.
    if (Torberel_HTTP_Script.HTTP_active == false) {
      Torberel_HTTP_Script.HTTP_active = true;
    
      // All six Portal and Jalrolio values are cleared, so the emptiness checks later in both
      // scripts only see values from this attempt.
      Backend_Account.singleton.portal_csrf_token   = string.Empty;
      Backend_Account.singleton.portal_session_id   = string.Empty;
      Backend_Account.singleton.portal_sso          = string.Empty;
      Backend_Account.singleton.jalrolio_url_sso      = string.Empty;
      Backend_Account.singleton.jalrolio_csrf_token   = string.Empty;
      Backend_Account.singleton.jalrolio_session_id   = string.Empty;

      // This script writes to one fixed status Text and does not choose between canvases.
      Text_StatusMessage_GO.text = "Creating account. Please wait...";

      WWW request = new WWW(Backend_Account.singleton.portal_url + "/accounts/registration/");
      StartCoroutine(Torberel_HTTP_Script.HTTP_Request(request, (response, error) => {
        Portal_GetCSRF_end(response, error);
      }));
    }
  }

  void Portal_GetCSRF_end(WWW request, bool error) {
    if (PostDebugMessages) { Debug.Log("Portal_GetCSRF_end"); }

    // Skipped when error is set. A reply with no SET-COOKIE header leaves the token empty.
    if (!error && request.responseHeaders.ContainsKey("SET-COOKIE") && request.responseHeaders["SET-COOKIE"].Contains("csrftoken")) { Backend_Account.singleton.portal_csrf_token = request.responseHeaders["SET-COOKIE"]; }

    if (Backend_Account.singleton.portal_csrf_token != string.Empty) {
      Portal_Signup_start();
    }
    else if (!error) {
      Text_StatusMessage_GO.text = "Unable to log in. Please try again";
      SFX_Notifications_Script.OnWarning();
      if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (009)"); }
      Canvas_Signup_Script.ResetCanvas();
    }
    // On an error with no token, only this line runs, releasing HTTP_active and resetting the
    // signup canvas.
    if (error == true) { Torberel_HTTP_Script.HTTP_active = false; Canvas_Signup_Script.ResetCanvas(); }
  }


// 2. Post Username, Password, and CSRF to Portal
  void Portal_Signup_start() {
    if (PostDebugMessages) { Debug.Log("Portal_Signup_start"); }

    WWWForm formData = new WWWForm();
    formData.AddField("username", Backend_Account.singleton.username);
    // password1 and password2 both come from Backend_Account.password, so the same value is sent
    // in both fields.
    formData.AddField("password1", Backend_Account.singleton.password);
    // The token value starts one past the first '=' and takes the index of '; expires=' minus 10
    // or 11 characters. The stored header must contain both markers.
    int CSRF_locationOf_Equal   = Backend_Account.singleton.portal_csrf_token.IndexOf("=");
    int CSRF_locationOf_Expires = Backend_Account.singleton.portal_csrf_token.IndexOf("; expires=");
    int CSRF_Adjust;
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) { CSRF_Adjust = 10; }
    else { CSRF_Adjust = 11; }
    formData.AddField("csrfmiddlewaretoken", Backend_Account.singleton.portal_csrf_token.Substring(CSRF_locationOf_Equal + 1, CSRF_locationOf_Expires - CSRF_Adjust));
    formData.AddField("password2", Backend_Account.singleton.password);
    
    System.Collections.Generic.Dictionary<string, string> formHeader = formData.headers;
    // The registration post sends the full Set-Cookie string as its Cookie header.
    formHeader.Add("Cookie"    , Backend_Account.singleton.portal_csrf_token);
    formHeader.Add("User-Agent", "Unity Imperium Reclaimed Client");

    WWW request = new WWW(Backend_Account.singleton.portal_url + "/accounts/registration/", formData.data, formHeader);
    StartCoroutine(Torberel_HTTP_Script.HTTP_Request(request, (response, error) => {
      Portal_Signup_end(response, error);
    }));
  }

  void Portal_Signup_end(WWW request, bool error) {
    if (PostDebugMessages) { Debug.Log("Portal_Signup_end"); }

    // A reply without SET-COOKIE leaves the session id empty.
    if (request.responseHeaders.ContainsKey("SET-COOKIE") && request.responseHeaders["SET-COOKIE"].Contains("sessionid")) { // Attempt to fetch SessionID cookie
      string temp = request.responseHeaders["SET-COOKIE"];
      int SessionID_locationOf_Equal   = temp.IndexOf("sessionid=");
      // For 'sessionid=abc; expires=...' this stores 'sessionid=abc'. A '; expires=' must follow
      // 'sessionid=' for the Substring length to be valid.
      int SessionID_locationOf_Expires = temp.IndexOf("; expires=", SessionID_locationOf_Equal);
      Backend_Account.singleton.portal_session_id = temp.Substring(SessionID_locationOf_Equal, SessionID_locationOf_Expires - SessionID_locationOf_Equal);
    }


    // The username-taken and password-mismatch messages both map to the same "Username not
    // available" text.
    if (request.text.Contains("A user with that username already exists.") != true && request.text.Contains("The two password fields didn't match.") != true) {
      if (Backend_Account.singleton.portal_session_id != string.Empty) {
        Backend_Account.singleton.portal_sso = request.text;

        Portal_Gateway_start();
      }
      else if (request.text.Contains("This value may contain only letters, numbers and @/./+/-/_ characters.")) {
        Text_StatusMessage_GO.text = "Login can only contain letters, digits, and @/./+/-/_";
        Canvas_Signup_Script.ResetCanvas();
      }
      else {
        Text_StatusMessage_GO.text = "Unable to log in. Please try again";
        SFX_Notifications_Script.OnWarning();
        if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (010)"); }
        Canvas_Signup_Script.ResetCanvas();
      }
    }
    else {
      SFX_Notifications_Script.OnWarning();
      Text_StatusMessage_GO.text = "Username not available";
      Canvas_Signup_Script.ResetCanvas();
    }
    // When the error flag is set, this adds one more signup reset after whichever branch ran.
    if (error == true) { Canvas_Signup_Script.ResetCanvas(); }
  }


// 3. Post SSO to Portal
  void Portal_Gateway_start() {
    if (PostDebugMessages) { Debug.Log("Portal_Gateway_start"); }

    // Only the emptiness of portal_sso is checked. The post sends the token field and cookies, not
    // the stored body.
    if (Backend_Account.singleton.portal_sso != string.Empty) {
      WWWForm formData = new WWWForm();
      int CSRF_locationOf_Equal   = Backend_Account.singleton.portal_csrf_token.IndexOf("=");
      int CSRF_locationOf_Expires = Backend_Account.singleton.portal_csrf_token.IndexOf("; expires=");
      int CSRF_Adjust;
      if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) { CSRF_Adjust = 10; }
      else { CSRF_Adjust = 11; }
      formData.AddField("csrfmiddlewaretoken", Backend_Account.singleton.portal_csrf_token.Substring(CSRF_locationOf_Equal + 1, CSRF_locationOf_Expires - CSRF_Adjust));

      System.Collections.Generic.Dictionary<string, string> formHeader = formData.headers;
      // The Cookie header is the 'sessionid=...' pair, then the csrf string from index 1 up to
      // just before '; expires='.
      formHeader.Add("Cookie"    , Backend_Account.singleton.portal_session_id + "; " + Backend_Account.singleton.portal_csrf_token.Substring(1, CSRF_locationOf_Expires-1));
      formHeader.Add("User-Agent", "Unity Imperium Reclaimed Client");

      WWW request = new WWW(Backend_Account.singleton.portal_url + "/gateway/", formData.data, formHeader);
      StartCoroutine(Torberel_HTTP_Script.HTTP_Request(request, (response, error) => {
        Portal_Gateway_end(response, error);
      }));
    }
    else {
      Text_StatusMessage_GO.text = "Unable to log in. Please try again";
      SFX_Notifications_Script.OnWarning();
      if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (011)"); }
      Canvas_Signup_Script.ResetCanvas();
    }
  }

// Start logging in via Jalrolio after getting SSO token from Portal
  void Portal_Gateway_end(WWW request, bool error) {
    if (PostDebugMessages) { Debug.Log("Portal_Gateway_end"); }

    // Portal Account creation successful .... Now create Profile on Jalrolio
    if (request.text.Contains("jalrolio/gateway/?portal_token=")) {
      // The whole reply body is stored and later used directly as the Jalrolio gateway post URL.
      Backend_Account.singleton.jalrolio_url_sso      = request.text;
      // Jalrolio reads this after its gateway reply to decide whether to go on to contact-details
      // registration.
      Torberel_Auth_Login_Jalrolio_Script.PathToFollow    = "RedirectToEmailRegistration";

      // On this path, Jalrolio_Gateway_end expects a contact-details registration link in its
      // reply. Otherwise it shows the 014 failure and resets the signup canvas.
      Torberel_Auth_Login_Jalrolio_Script.Jalrolio_GetCSRF_start();
    }
    else {
      Text_StatusMessage_GO.text = "Unable to log in. Please try again";
      SFX_Notifications_Script.OnWarning();
      if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (012)"); }
      Canvas_Signup_Script.ResetCanvas();
    }
    // The signup canvas is reset on error even after the success branch has handed off to
    // Jalrolio.
    if (error == true) { Canvas_Signup_Script.ResetCanvas(); }
  }

}
