/*
 * Registers the signed-up player's e-mail with the Portal in two requests: a GET that yields a
 * CSRF cookie, then a POST of the e-mail carrying that token and the Portal session. Each request
 * runs as a coroutine through Torberel_HTTP and continues in its matching _end method, so
 * Portal_GetCSRF_start is the only public entry and the GET always comes before the POST. The two
 * steps share their state through Backend_Account.singleton: the first stores the cookie text
 * there, and the second reads it along with portal_url, email and portal_session_id. Failures
 * return the sign-up canvas to its start through ResetCanvas, while a clear answer hands over to
 * the OK dialog or to Torberel_Auth_Login_Portal.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// E-mail registration on the Portal after sign-up. It runs while the sign-up still holds
/// HTTP_active; once the e-mail is taken or refused the lock is released, and the login follows
/// (after the OK dialog when it was refused).
/// </summary>
public class Torberel_Account_ContactDetails_Portal : MonoBehaviour {

  [Header("Scripts")]
  public Canvas_DialogBoxOK          Canvas_DialogBoxOK_Script;
  public Canvas_Signup               Canvas_Signup_Script;
  public Torberel_HTTP                   Torberel_HTTP_Script;
  public Torberel_Auth_Login_Portal      Torberel_Auth_Login_Portal_Script;
  public SFX_Notifications           SFX_Notifications_Script;
  [Header("Game Objects")]
  public Text                        Text_Message_CanvasDialogBoxOK_GO;
  public Text                        Text_StatusMessage_CanvasSignup_GO;
  [Header("Variables")]
  bool    PostDebugMessages = false;

// 1. Get CSRF cookie from Portal
  public void Portal_GetCSRF_start() {
    if (PostDebugMessages) { Debug.Log("Portal_GetCSRF_start"); }

    // Cleared first, so the check in Portal_GetCSRF_end only passes when this response brought a
    // csrftoken cookie.
    Backend_Account.singleton.portal_csrf_token = string.Empty;
    Text_StatusMessage_CanvasSignup_GO.text = "Registering e-mail. Please wait...";

    // A GET to the same path the POST uses later; the answer continues in Portal_GetCSRF_end.
    WWW request = new WWW(Backend_Account.singleton.portal_url + "/accounts/contact_details/registration/");
    StartCoroutine(Torberel_HTTP_Script.HTTP_Request(request, (response, error) => {
      Portal_GetCSRF_end(response, error);
    }));
  }

  void Portal_GetCSRF_end(WWW request, bool error) {
    if (PostDebugMessages) { Debug.Log("Portal_GetCSRF_end"); }

    // A response without a SET-COOKIE header throws on the lookup; the empty catch then leaves the
    // token empty, and the branches below treat that as no cookie.
    try { // Attempt to fetch CSRF cookie
      if (request.responseHeaders["SET-COOKIE"].Contains("csrftoken")) { Backend_Account.singleton.portal_csrf_token = request.responseHeaders["SET-COOKIE"]; }
    }
    catch { }

    // With a token the POST follows. Without one, a response that came back without error counts
    // as refused and shows a warning. An error resets the canvas as well.
    if (Backend_Account.singleton.portal_csrf_token != string.Empty) {
      Portal_ContactDetails_start();
    }
    else if (!error) {
      Text_StatusMessage_CanvasSignup_GO.text = "Unable to log in. Please try again";
      SFX_Notifications_Script.OnWarning();
      if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (021)"); }
      Canvas_Signup_Script.ResetCanvas();
    }
    if (error == true) { Canvas_Signup_Script.ResetCanvas(); }
  }


// 2. Post the e-mail, the Portal session and CSRF to Portal
  void Portal_ContactDetails_start() {
    if (PostDebugMessages) { Debug.Log("Portal_ContactDetails_start"); }

    WWWForm formData = new WWWForm();
    int CSRF_locationOf_Equal   = Backend_Account.singleton.portal_csrf_token.IndexOf("=");
    int CSRF_locationOf_Expires = Backend_Account.singleton.portal_csrf_token.IndexOf("; expires=");
    int CSRF_Adjust;
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) { CSRF_Adjust = 10; }
    else { CSRF_Adjust = 11; }
    // The token value is cut from the stored Set-Cookie text. It starts after the first '=' and
    // takes a length worked out from where "; expires=" begins, minus a platform-dependent
    // adjustment.
    formData.AddField("csrfmiddlewaretoken", Backend_Account.singleton.portal_csrf_token.Substring(CSRF_locationOf_Equal + 1, CSRF_locationOf_Expires - CSRF_Adjust));
    formData.AddField("email", Backend_Account.singleton.email);

    System.Collections.Generic.Dictionary<string, string> formHeader = formData.headers;
    // The Cookie header joins the Portal session id with a slice of the same Set-Cookie text that
    // ends before "; expires=".
    formHeader.Add("Cookie"    , Backend_Account.singleton.portal_session_id + "; " + Backend_Account.singleton.portal_csrf_token.Substring(1, CSRF_locationOf_Expires - 1));

    WWW request = new WWW(Backend_Account.singleton.portal_url + "/accounts/contact_details/registration/", formData.data, formHeader);
    StartCoroutine(Torberel_HTTP_Script.HTTP_Request(request, (response, error) => {
      Portal_ContactDetails_end(response, error);
    }));
  }

  // A refused e-mail is found by the Portal's error text in the body; its OK button drops the
  // e-mail and logs in.
  void Portal_ContactDetails_end(WWW request, bool error) {
    if (PostDebugMessages) { Debug.Log("Portal_ContactDetails_end"); }

    if (error == true) { Canvas_Signup_Script.ResetCanvas(); }
    else if (request.text.Contains("Enter a valid email address.") || request.text.Contains("This email address is already in use.")) {
      Torberel_HTTP_Script.HTTP_active = false;
      if (request.text.Contains("Enter a valid email address.")) { Text_Message_CanvasDialogBoxOK_GO.text = "E-mail not accepted by the server. Press OK to continue without it"; }
      else { Text_Message_CanvasDialogBoxOK_GO.text = "E-mail already in use. Press OK to continue without it"; }
      Canvas_DialogBoxOK_Script.ShowCanvas(true);
    }
    else {
      // Any other body, whatever it says, counts as saved and leads straight to the Portal login.
      Torberel_HTTP_Script.HTTP_active = false;
      Torberel_Auth_Login_Portal_Script.Portal_GetCSRF_start();
    }
  }

}
