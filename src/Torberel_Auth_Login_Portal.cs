/*
 * Starts a sign-in as a chain of HTTP callbacks. It fetches the Portal login page for its
 * csrftoken cookie, posts the username, password and token, reads the sessionid cookie and the
 * reply body, and then posts to the Portal gateway. A gateway reply holding a Jalrolio
 * portal_token URL is stored in Backend_Account. Then PathToFollow on the Jalrolio script is set
 * to "JalrolioLogin" and that script's Jalrolio_GetCSRF_start takes over. Portal_GetCSRF_start
 * claims the shared HTTP_active flag, so a second call during an attempt does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// First half of sign-in: gets the Portal CSRF cookie, posts the credentials, exchanges the session
/// for a Jalrolio SSO URL, and then hands over to Torberel_Auth_Login_Jalrolio.
/// </summary>
public class Torberel_Auth_Login_Portal : MonoBehaviour {

  [Header("Scripts")]
  public Backend_Client_EncryptText  Backend_Client_EncryptText_Script;
  public Canvas_Login                Canvas_Login_Script;
  public Canvas_Signup               Canvas_Signup_Script;
  public Torberel_HTTP                   Torberel_HTTP_Script;
  public Torberel_Auth_Login_Jalrolio      Torberel_Auth_Login_Jalrolio_Script;
  public SFX_Notifications           SFX_Notifications_Script;
  [Header("Game Objects")]
  public Canvas                      Canvas_Login_GO;
  public Canvas                      Canvas_Signup_GO;
  public Text                        Text_StatusMessage_GO;
  public Text                        Text_StatusMessage_CanvasLogin_GO;
  public Text                        Text_StatusMessage_CanvasSignup_GO;
  [Header("Variables")]
  bool    PostDebugMessages = false;

// 1. Get CSRF cookie from Portal
  public void Portal_GetCSRF_start() {
    if (PostDebugMessages) { Debug.Log("Portal_GetCSRF_start"); }

    // HTTP_active acts as a lock on one attempt, shared with other scripts. It is set here and
    // cleared by error handling here and in the Jalrolio script.
    if (Torberel_HTTP_Script.HTTP_active == false) {
      Torberel_HTTP_Script.HTTP_active = true;
    
      // All Portal and Jalrolio tokens are cleared, so every later check for emptiness only sees
      // values from this attempt.
      Backend_Account.singleton.portal_csrf_token   = string.Empty;
      Backend_Account.singleton.portal_session_id   = string.Empty;
      Backend_Account.singleton.portal_sso          = string.Empty;
      Backend_Account.singleton.jalrolio_url_sso      = string.Empty;
      Backend_Account.singleton.jalrolio_csrf_token   = string.Empty;
      Backend_Account.singleton.jalrolio_session_id   = string.Empty;

      // This picks the status Text for the whole chain: the signup one when it reports a canvas,
      // otherwise the login one.
      if (Text_StatusMessage_CanvasSignup_GO.canvas != null) { Text_StatusMessage_GO = Text_StatusMessage_CanvasSignup_GO; }
      else { Text_StatusMessage_GO = Text_StatusMessage_CanvasLogin_GO; }
      Text_StatusMessage_GO.text = "Logging in. Please wait...";

      WWW request = new WWW(Backend_Account.singleton.portal_url + "/accounts/login/");
      StartCoroutine(Torberel_HTTP_Script.HTTP_Request(request, (response, error) => {
        Portal_GetCSRF_end(response, error);
      }));
    }
  }


// 2. Post Username and Password to Portal
  void Portal_GetCSRF_end(WWW request, bool error) {
    if (PostDebugMessages) { Debug.Log("Portal_GetCSRF_end"); }

    try { // Attempt to fetch CSRF cookie
      // A reply without SET-COOKIE throws on the dictionary indexer. The empty catch then leaves
      // portal_csrf_token empty, so the failure branch below runs.
      if (request.responseHeaders["SET-COOKIE"].Contains("csrftoken")) { Backend_Account.singleton.portal_csrf_token = request.responseHeaders["SET-COOKIE"]; }
    }
    catch { }

    if (Backend_Account.singleton.portal_csrf_token != string.Empty) {
      Portal_Login_start();
    }
    else if (!error) {
      Text_StatusMessage_GO.text = "Unable to log in. Please try again";
      SFX_Notifications_Script.OnWarning();
      if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (004)"); }
      ResetCallingCanvas();
    }
    // On an error with no token, only this line runs. It releases HTTP_active and resets the
    // canvas without a warning.
    if (error == true) { Torberel_HTTP_Script.HTTP_active = false; ResetCallingCanvas(); }
  }

  void Portal_Login_start() {
    if (PostDebugMessages) { Debug.Log("Portal_Login_start"); }

    WWWForm formData = new WWWForm();
    formData.AddField("username", Backend_Account.singleton.username);
    // The cut matches the Jalrolio script. It starts one past the first '=' and takes the index of
    // '; expires=' minus 10 or 11 characters, so both markers must be in the stored header.
    int CSRF_locationOf_Equal   = Backend_Account.singleton.portal_csrf_token.IndexOf("=");
    int CSRF_locationOf_Expires = Backend_Account.singleton.portal_csrf_token.IndexOf("; expires=");
    int CSRF_Adjust;
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) { CSRF_Adjust = 10; }
    else { CSRF_Adjust = 11; }
    formData.AddField("csrfmiddlewaretoken", Backend_Account.singleton.portal_csrf_token.Substring(CSRF_locationOf_Equal + 1, CSRF_locationOf_Expires - CSRF_Adjust));
    formData.AddField("password", Backend_Account.singleton.password);
    formData.AddField("next", "/gateway/");

    System.Collections.Generic.Dictionary<string, string> formHeader = formData.headers;
    // The first post sends the whole Set-Cookie string as its Cookie header.
    formHeader.Add("Cookie"    , Backend_Account.singleton.portal_csrf_token);
    formHeader.Add("User-Agent", "Unity Imperium Reclaimed Client");

    WWW request = new WWW(Backend_Account.singleton.portal_url + "/accounts/login/", formData.data, formHeader);
    StartCoroutine(Torberel_HTTP_Script.HTTP_Request(request, (response, error) => {
      Portal_Login_end(response, error);
    }));
  }

  void Portal_Login_end(WWW request, bool error) {
    if (PostDebugMessages) { Debug.Log("Portal_Login_end"); }

    try { // Attempt to fetch SessionID cookie
      if (request.responseHeaders["SET-COOKIE"].Contains("sessionid")) {
        string temp = request.responseHeaders["SET-COOKIE"];
        int SessionID_locationOf_Equal   = temp.IndexOf("sessionid=");
        // For 'sessionid=abc; expires=...' this stores 'sessionid=abc', prefix included, ready to
        // use as a Cookie pair. A missing '; expires=' makes Substring throw, and the catch leaves
        // the id empty, which leads to error 005.
        int SessionID_locationOf_Expires = temp.IndexOf("; expires=", SessionID_locationOf_Equal);
        Backend_Account.singleton.portal_session_id = temp.Substring(SessionID_locationOf_Equal, SessionID_locationOf_Expires - SessionID_locationOf_Equal);
      }
    }
    catch { }

    // The Portal's error text in the body marks bad credentials. Any other body counts as success
    // only if a sessionid cookie arrived, and then the whole body is kept as portal_sso.
    if (request.text.Contains("Please enter a correct username and password") != true) {
      if (Backend_Account.singleton.portal_session_id != string.Empty) {
        Backend_Account.singleton.portal_sso = request.text;

        Portal_Gateway_start();
      }
      else {
        Text_StatusMessage_GO.text = "Unable to log in. Please try again";
        SFX_Notifications_Script.OnWarning();
        if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (005)"); }
        ResetCallingCanvas();
      }
    }
    else {
      SFX_Notifications_Script.OnWarning();
      Text_StatusMessage_GO.text = "Authentication failed (New users Signup)";
      ResetCallingCanvas();
    }
    // When the error flag is set, this adds one more reset after whichever branch ran.
    if (error == true) { ResetCallingCanvas(); }
  }


// 3. Post SSO to Portal
  void Portal_Gateway_start() {
    if (PostDebugMessages) { Debug.Log("Portal_Gateway_start"); }

    // portal_sso is only tested for being non-empty. The post itself carries just the token field
    // and the cookies.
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
      formHeader.Add("Cookie"    , Backend_Account.singleton.portal_session_id + "; " + Backend_Account.singleton.portal_csrf_token.Substring(1, CSRF_locationOf_Expires - 1));
      formHeader.Add("User-Agent", "Unity Imperium Reclaimed Client");

      WWW request = new WWW(Backend_Account.singleton.portal_url + "/gateway/", formData.data, formHeader);
      StartCoroutine(Torberel_HTTP_Script.HTTP_Request(request, (response, error) => {
        Portal_Gateway_end(response, error);
      }));
    }
    else {
      Text_StatusMessage_GO.text = "Unable to log in. Please try again";
      SFX_Notifications_Script.OnWarning();
      if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (006)"); }
      ResetCallingCanvas();
    }
  }

// Start logging in via Jalrolio after getting SSO token from Portal
  void Portal_Gateway_end(WWW request, bool error) {
    if (PostDebugMessages) { Debug.Log("Portal_Gateway_end"); }

    // The reply body must itself be the Jalrolio gateway URL carrying portal_token. It is stored
    // whole as jalrolio_url_sso.
    if (request.text.Contains("jalrolio/gateway/?portal_token=")) {
      Backend_Account.singleton.jalrolio_url_sso       = request.text;
      Text_StatusMessage_GO.text                     = "Portal login successful";
      // This must be set before Jalrolio_GetCSRF_start, because Jalrolio_Gateway_end reads it to
      // choose the login outcome.
      Torberel_Auth_Login_Jalrolio_Script.PathToFollow     = "JalrolioLogin";
  
      Torberel_Auth_Login_Jalrolio_Script.Jalrolio_GetCSRF_start();
    }
    else {
      Text_StatusMessage_GO.text = "Unable to login. Please try again";
      if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (007)"); }
      ResetCallingCanvas();
    }
    // An error flag resets the canvas again, even after the success branch has handed off to
    // Jalrolio.
    if (error == true) { ResetCallingCanvas(); }
  }

  /// <summary>
  /// Only enabled canvases are reset. Each check has its own try, so one failing does not skip the
  /// other.
  /// </summary>
  private void ResetCallingCanvas() {
    try {
      if (Canvas_Login_GO.enabled == true) { Canvas_Login_Script.ResetCanvas(); }
    }
    catch { }

    try {
      if (Canvas_Signup_GO.enabled == true) { Canvas_Signup_Script.ResetCanvas(); }
    }
    catch { }
  }

}
