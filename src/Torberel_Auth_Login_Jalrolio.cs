/*
 * Finishes sign-in against Jalrolio as a chain of HTTP callbacks. Jalrolio_GetCSRF_start fetches
 * the login page, and its end handler keeps the csrftoken Set-Cookie string in Backend_Account.
 * Then either the SSO gateway post or the Remember Me gateway post runs, and both land in
 * Jalrolio_Gateway_end. That handler stores the sessionid cookie and reads PathToFollow, which the
 * caller sets beforehand, to choose between the login outcomes and the contact-details
 * registration route. State moves through Backend_Account.singleton and the shared
 * Torberel_HTTP_Script.HTTP_active flag, which is cleared on error exits and on the
 * profile-creation exit.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Second half of sign-in: takes the SSO URL left in Backend_Account by a Portal script and signs
/// in to Jalrolio with it. PathToFollow picks what happens after the gateway reply.
/// </summary>
public class Torberel_Auth_Login_Jalrolio : MonoBehaviour {

  [Header("Scripts")]
  public Canvas_DownloadData         Canvas_DownloadData_Script;
  public Canvas_Login                Canvas_Login_Script;
  public Canvas_RecoverPassword      Canvas_RecoverPassword_Script;
  public Canvas_Signup               Canvas_Signup_Script;
  public Canvas_TermsAndPrivacy      Canvas_TermsAndPrivacy_Script;
  public Torberel_HTTP                   Torberel_HTTP_Script;
  public Torberel_Account_ContactDetails_Portal  Torberel_Account_ContactDetails_Portal_Script;
  public Torberel_Auth_Login_Portal      Torberel_Auth_Login_Portal_Script;
  public Torberel_Game_DownloadData      Torberel_Game_DownloadData_Script;
  public SFX_Notifications           SFX_Notifications_Script;
  public ToggleSquare_RememberMe_CanvasLogin  ToggleSquare_RememberMe_CanvasLogin_Script;
  [Header("Game Objects")]
  public Canvas                      Canvas_Login_GO;
  public Canvas                      Canvas_Signup_GO;
  public Text                        Text_StatusMessage_GO;
  public Text                        Text_StatusMessage_CanvasLogin_GO;
  public Text                        Text_StatusMessage_CanvasSignup_GO;
  public Toggle                      ToggleSquare_RememberMe_CanvasLogin_GO;
  public Toggle                      ToggleSquare_RememberMe_CanvasSignup_GO;
  [Header("Variables")]
  bool    PostDebugMessages = false;
  /// <summary>
  /// Only Jalrolio_Gateway_end reads this. It handles "JalrolioLogin" and
  /// "RedirectToEmailRegistration". Any other value, including the empty default, makes that
  /// handler store the cookie and do nothing more.
  /// </summary>
  public  string         PathToFollow   = string.Empty;

// 1. Get CSRF cookie from Jalrolio
  public void Jalrolio_GetCSRF_start() {
    if (PostDebugMessages) { Debug.Log("Jalrolio_GetCSRF_start"); }

    // Status messages go to the signup Text when it reports a canvas, otherwise to the login Text.
    // Every later handler writes through Text_StatusMessage_GO, so this choice must be made before
    // any of them run.
    if (Text_StatusMessage_CanvasSignup_GO.canvas != null) { Text_StatusMessage_GO = Text_StatusMessage_CanvasSignup_GO; }
    else { Text_StatusMessage_GO = Text_StatusMessage_CanvasLogin_GO; }
  
    // Cleared first so a token left from an earlier attempt can't pass the check in
    // Jalrolio_GetCSRF_end.
    Backend_Account.singleton.jalrolio_csrf_token = string.Empty;

    WWW request = new WWW(Backend_Account.singleton.jalrolio_url + "/accounts/login/");
    // HTTP_Request runs as a coroutine and calls back with the finished WWW and an error flag. The
    // chain continues only inside that callback.
    StartCoroutine(Torberel_HTTP_Script.HTTP_Request(request, (response, error) => {
      Jalrolio_GetCSRF_end(response, error);
    }));
  }

  void Jalrolio_GetCSRF_end(WWW request, bool error) {
    if (PostDebugMessages) { Debug.Log("Jalrolio_GetCSRF_end"); }

    try { // Attempt to fetch CSRF cookie
      // responseHeaders is a dictionary, so a reply without SET-COOKIE throws on the indexer. The
      // empty catch then leaves the token empty, which leads to the failure branches below. The
      // whole header string, expiry included, is kept, and later steps cut the token value out of
      // it.
      if (request.responseHeaders["SET-COOKIE"].Contains("csrftoken")) { Backend_Account.singleton.jalrolio_csrf_token = request.responseHeaders["SET-COOKIE"]; }
    }
    catch { }

    if (Backend_Account.singleton.jalrolio_csrf_token != string.Empty) {
      // Remember Me Feature
      if (ToggleSquare_RememberMe_CanvasLogin_GO.isOn == true && Backend_Account.singleton.portal_session_id != string.Empty && Backend_Account.singleton.jalrolio_session_id != string.Empty) {
        Text_StatusMessage_GO.text = "Logging in. Please wait...";
        Jalrolio_Gateway_RememberMe_start();
      }
      else { Jalrolio_Gateway_start(); }
    }
    else if (!error) {
      Text_StatusMessage_GO.text = "Unable to log in. Please try again";
      SFX_Notifications_Script.OnWarning();
      if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (015)"); }
      ResetCallingCanvas();
    }
    // This check is separate from the branches above. On a transport error with no token, the
    // !error branch is skipped, and only this line releases HTTP_active and resets the canvas,
    // with no warning text.
    if (error == true) { Torberel_HTTP_Script.HTTP_active = false; ResetCallingCanvas(); }
  }


// 2. Post SSO and CSRF to Jalrolio
  void Jalrolio_Gateway_start() {
    if (PostDebugMessages) { Debug.Log("Jalrolio_Gateway_start"); }

    WWWForm formData = new WWWForm();
    formData.AddField("next", "/gateway/");
    // The token value starts one past the first '=' and its length is the index of '; expires='
    // minus CSRF_Adjust. For example, with '=' at index 9 and '; expires=' at 42 on Android, this
    // gives 32 characters from index 10. Both markers must be present in the stored string, or
    // Substring throws.
    int CSRF_locationOf_Equal   = Backend_Account.singleton.jalrolio_csrf_token.IndexOf("=");
    int CSRF_locationOf_Expires = Backend_Account.singleton.jalrolio_csrf_token.IndexOf("; expires=");
    int CSRF_Adjust;
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) { CSRF_Adjust = 10; }
    else { CSRF_Adjust = 11; }
    formData.AddField("csrfmiddlewaretoken", Backend_Account.singleton.jalrolio_csrf_token.Substring(CSRF_locationOf_Equal + 1, CSRF_locationOf_Expires - CSRF_Adjust));

    System.Collections.Generic.Dictionary<string, string> formHeader = formData.headers;
    // The Cookie header carries the full stored Set-Cookie string, not only the extracted value.
    formHeader.Add("Cookie"    , Backend_Account.singleton.jalrolio_csrf_token);
    formHeader.Add("User-Agent", "Unity Imperium Reclaimed Client");

    // jalrolio_url_sso is the body of the Portal gateway reply, used directly as the URL.
    WWW request = new WWW(Backend_Account.singleton.jalrolio_url_sso, formData.data, formHeader);
    StartCoroutine(Torberel_HTTP_Script.HTTP_Request(request, (response, error) => {
      Jalrolio_Gateway_end(response, error);
    }));
  }

  /// <summary>
  /// Remember Me path: posts to the Jalrolio gateway with the saved Jalrolio session instead of the
  /// Portal SSO URL.
  /// </summary>
  public void Jalrolio_Gateway_RememberMe_start() {
    if (PostDebugMessages) { Debug.Log("Jalrolio_Gateway_RememberMe_start"); }

    WWWForm formData = new WWWForm();
    formData.AddField("next", "/gateway/");
    int CSRF_locationOf_Equal   = Backend_Account.singleton.jalrolio_csrf_token.IndexOf("=");
    int CSRF_locationOf_Expires = Backend_Account.singleton.jalrolio_csrf_token.IndexOf("; expires=");
    int CSRF_Adjust;
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) { CSRF_Adjust = 10; }
    else { CSRF_Adjust = 11; }
    formData.AddField("csrfmiddlewaretoken", Backend_Account.singleton.jalrolio_csrf_token.Substring(CSRF_locationOf_Equal + 1, CSRF_locationOf_Expires - CSRF_Adjust));

    System.Collections.Generic.Dictionary<string, string> formHeader = formData.headers;
    // The Cookie header is the saved 'sessionid=...' pair, as stored by Jalrolio_Gateway_end,
    // joined to the csrf string from index 1 up to just before '; expires='.
    formHeader.Add("Cookie", Backend_Account.singleton.jalrolio_session_id + "; " + Backend_Account.singleton.jalrolio_csrf_token.Substring(1, CSRF_locationOf_Expires - 1));
    formHeader.Add("User-Agent", "Unity Imperium Reclaimed Client");

    // This posts to the fixed gateway path on jalrolio_url instead of jalrolio_url_sso, so this
    // path does not need a Portal SSO reply.
    WWW request = new WWW(Backend_Account.singleton.jalrolio_url + "/jalrolio/gateway/", formData.data, formHeader);
    StartCoroutine(Torberel_HTTP_Script.HTTP_Request(request, (response, error) => {
      Jalrolio_Gateway_end(response, error);
    }));
  }

  void Jalrolio_Gateway_end(WWW request, bool error) {
    if (PostDebugMessages) { Debug.Log("Jalrolio_Gateway_end"); }

    try { // Attempt to fetch SessionID cookie
      if (request.responseHeaders["SET-COOKIE"].Contains("sessionid")) {
        // Cookies are saved only after a sessionid was parsed here, and only when either Remember
        // Me toggle is on.
        string temp = request.responseHeaders["SET-COOKIE"];
        int SessionID_locationOf_Equal   = temp.IndexOf("sessionid=");
        // If no '; expires=' follows 'sessionid=', IndexOf gives -1 and the negative length makes
        // Substring throw. The catch then skips both the store and SaveCookies, so
        // jalrolio_session_id keeps its previous value.
        int SessionID_locationOf_Expires = temp.IndexOf("; expires=", SessionID_locationOf_Equal);
        // The substring starts at "sessionid=", so the stored value keeps the "sessionid=" prefix.
        // It ends at the "; expires=" that follows that start.
        Backend_Account.singleton.jalrolio_session_id = temp.Substring(SessionID_locationOf_Equal, SessionID_locationOf_Expires - SessionID_locationOf_Equal);

        // Remember Me Feature
        if (ToggleSquare_RememberMe_CanvasLogin_GO.isOn == true || ToggleSquare_RememberMe_CanvasSignup_GO.isOn == true) { Backend_Account.singleton.SaveCookies(); }
      }
    }
    catch { }

    // PathToFollow is not reset here, so it keeps its value for the next gateway reply.
    if (PathToFollow == "JalrolioLogin") {
      // This is set before the body is checked, and the failure branch below overwrites it.
      Text_StatusMessage_GO.text = "Jalrolio login successful";

      // Redirect to profile creation page or continue login
      if (request.text.Contains("jalrolio/family_profile/create/site")) {
        // HTTP_active is cleared and ResetCallingCanvas runs before the canvases are disabled,
        // because ResetCallingCanvas only resets canvases that are still enabled.
        Torberel_HTTP_Script.HTTP_active = false;
        ResetCallingCanvas();

        try {
          if (Canvas_Login_GO.enabled == true) {
            Canvas_Login_GO.enabled  = false;
            Canvas_Signup_GO.enabled = false;
            Canvas_Login_Script.CallingScript = "CreateProfile";
            Canvas_Login_Script.HideCanvas();
            Canvas_TermsAndPrivacy_Script.HideCanvas();
            Canvas_RecoverPassword_Script.HideCanvas();
          }
        }
        catch { }

        // The first block disables both canvases when login was enabled. So this block's body runs
        // only when signup was enabled and login was not. Each block has its own try, so a missing
        // reference in one does not stop the other.
        try {
          if (Canvas_Signup_GO.enabled == true) {
            Canvas_Signup_GO.enabled = false;
            Canvas_Login_GO.enabled  = false;
            Canvas_Signup_Script.CallingScript = "CreateProfile";
            Canvas_Signup_Script.HideCanvas();
            Canvas_TermsAndPrivacy_Script.HideCanvas();
            Canvas_RecoverPassword_Script.HideCanvas();
          }
        }
        catch { }
      }
      else if (request.text.Contains("jalrolio/download/unity")) {
        // On the download redirect, HTTP_active is not cleared, and the next chain starts on the
        // download-data script.
        Canvas_Login_GO.enabled = false;
        Canvas_TermsAndPrivacy_Script.HideCanvas();
        Canvas_RecoverPassword_Script.HideCanvas();
        Canvas_DownloadData_Script.ShowCanvas();

        Torberel_Game_DownloadData_Script.Jalrolio_GetCSRF_start();
      }
      else if (!error) {
        Text_StatusMessage_GO.text = "Unable to log in. Please try again";
        SFX_Notifications_Script.OnWarning();
        if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (018)"); }
        ResetCallingCanvas();
        // A failed login turns the login Remember Me toggle off and makes it clickable again. It
        // then calls OnValueChange directly so the toggle's script reacts to the new state.
        ToggleSquare_RememberMe_CanvasLogin_GO.interactable = true;
        ToggleSquare_RememberMe_CanvasLogin_GO.isOn = false;
        ToggleSquare_RememberMe_CanvasLogin_Script.OnValueChange();
      }

      if (error == true) { Torberel_HTTP_Script.HTTP_active = false; ResetCallingCanvas(); }
    }
    else if (PathToFollow == "RedirectToEmailRegistration") {
      // When an e-mail is stored, contact-details registration starts. Otherwise HTTP_active is
      // cleared first, because the login Portal_GetCSRF_start does nothing while that flag is set.
      if (request.text.Contains("/accounts/contact_details/registration/")) {
        if (Backend_Account.singleton.email != string.Empty) {
          Torberel_Account_ContactDetails_Portal_Script.Portal_GetCSRF_start();
        }
        else {
          Torberel_HTTP_Script.HTTP_active = false;
          Torberel_Auth_Login_Portal_Script.Portal_GetCSRF_start();
        }
      }
      else if (!error) {
        Text_StatusMessage_GO.text = "Unable to log in. Please try again";
        SFX_Notifications_Script.OnWarning();
        if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (014)"); }
        Canvas_Signup_Script.ResetCanvas();
      }

      // On this path a transport error only resets the signup canvas. HTTP_active is not changed.
      if (error == true) { Canvas_Signup_Script.ResetCanvas(); }
    }
  }


  /// <summary>
  /// Each check is in its own try, so a failed reset of one canvas still lets the other run.
  /// Disabled canvases are left alone.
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
