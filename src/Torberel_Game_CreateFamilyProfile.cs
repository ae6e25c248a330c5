/*
 * Creates a family profile on the server with two requests run through the shared HTTP helper. A
 * GET to the create page stores the response's CSRF cookie. If a token is present, a POST sends
 * the trimmed first and last names, gender, portrait index and the CSRF value, with session and
 * CSRF cookies. Rejection phrases in the response body produce a status message and reset the
 * create-profile canvas. Success hides that canvas, shows the download canvas and starts the data
 * download. HTTP_active is set before the first request and makes any further start call return at
 * once until it is cleared.
 */
using System.Collections.Generic;
using UnityEngine; 
using UnityEngine.UI;

public class Torberel_Game_CreateFamilyProfile : MonoBehaviour
{
    //Variables
    [Header("Scripts")]
    public Torberel_HTTP Torberel_HTTP_Script;
    public Torberel_Game_DownloadData Torberel_Game_DownloadData_Script;
    public Canvas_CreateProfile Canvas_CreateProfile_Script;
    public Canvas_DownloadData Canvas_DownloadData_Script;
    public SFX_Notifications SFX_Notifications_Script;

    [Header("Game Objects")]
    public InputField InputField_FirstName_CanvasCreateProfile_GO;
    public InputField InputField_LastName_CanvasCreateProfile_GO;
    public Text Text_StatusMessage_CanvasCreateProfile_GO;

    [Header("Variables")]
    bool PostDebugMessages;



    /// <summary>
    /// The flag is claimed before the request is built, so a repeated call during the request does
    /// nothing.
    /// </summary>
    public void Jalrolio_GetCSRF_start()
    {
        if (PostDebugMessages) { Debug.Log("Jalrolio_GetCSRF_start"); }

        if (!Torberel_HTTP_Script.HTTP_active)
        {
            Torberel_HTTP_Script.HTTP_active = true;
            Text_StatusMessage_CanvasCreateProfile_GO.text = "Generating avatar and fief. Please wait...";

            // No form is given, so this is a GET whose only use is the CSRF cookie in the reply.
            WWW request = new WWW(Backend_Account.singleton.jalrolio_url + "/jalrolio/family_profile/create/site/");
            StartCoroutine(Torberel_HTTP_Script.HTTP_Request(request, Jalrolio_GetCSRF_end));
        }
    }
    void Jalrolio_GetCSRF_end(WWW request, bool error)
    {
        if (PostDebugMessages) { Debug.Log("Jalrolio_GetCSRF_end"); }

        try
        { 
            // The header indexer throws when SET-COOKIE is absent; the empty catch swallows that
            // and leaves whatever token was stored before, since this flow does not clear it
            // first.
            if (request.responseHeaders["SET-COOKIE"].Contains("csrftoken"))
            { Backend_Account.singleton.jalrolio_csrf_token = request.responseHeaders["SET-COOKIE"]; }
        }
        catch {}

        // A token is ignored when the request failed; the separate error check below handles that
        // case.
        if (Backend_Account.singleton.jalrolio_csrf_token != string.Empty && !error)
        { Jalrolio_CreateFamilyProfile_start(); }
        else if (!error)
        {
            Text_StatusMessage_CanvasCreateProfile_GO.text = "Unable to log in. Please try again";
            SFX_Notifications_Script.OnWarning();
            if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (013)"); }
            ResetCallingCanvas();
        }

        // Checked on its own rather than as an else, so on failure both the flag reset and the
        // canvas reset run.
        if (error)
        {
            Torberel_HTTP_Script.HTTP_active = false;
            ResetCallingCanvas();
        }
    }



    void Jalrolio_CreateFamilyProfile_start()
    {
        if (PostDebugMessages) { Debug.Log("Jalrolio_CreateFamilyProfile_start"); }

        WWWForm form = new WWWForm();

        form.AddField("firstname", InputField_FirstName_CanvasCreateProfile_GO.text.Trim());
        form.AddField("surname", InputField_LastName_CanvasCreateProfile_GO.text.Trim());



        // For a header "csrftoken=abc123; expires=…", equalsIndex is 9 and expiresIndex is 16, so
        // with an allowance of 10 the Substring below is (10, 6) and gives "abc123". The length is
        // expiresIndex minus the allowance, not minus the start. If "; expires=" is absent,
        // expiresIndex is -1, the length goes negative and Substring throws.
        int equalsIndex = Backend_Account.singleton.jalrolio_csrf_token.IndexOf("=");
        int expiresIndex = Backend_Account.singleton.jalrolio_csrf_token.IndexOf("; expires=");

        int platformOS_LengthAllowance;
        // Android and the Windows editor use 10 and every other platform uses 11, which makes the
        // extracted token one character shorter.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        { platformOS_LengthAllowance = 10; }
        else
        { platformOS_LengthAllowance = 11; }

        form.AddField("csrfmiddlewaretoken", Backend_Account.singleton.jalrolio_csrf_token.Substring(equalsIndex + 1, expiresIndex - platformOS_LengthAllowance));

        // The gender selection is sent as its integer value.
        form.AddField("gender", ((int)Canvas_CreateProfile_Script.GenderIndex).ToString());

        form.AddField("portrait_index", Canvas_CreateProfile_Script.PortraitIndex.ToString());

        form.AddField("next", "/jalrolio/download/unity/");


        // Starting from the form's own headers keeps the content type that goes with form.data.
        Dictionary<string, string> headers = form.headers;

        // The cookie drops the stored header's first character and stops just before "; expires=",
        // then follows the session id.
        headers.Add("Cookie", Backend_Account.singleton.jalrolio_session_id + "; " + Backend_Account.singleton.jalrolio_csrf_token.Substring(1, expiresIndex - 1));
        headers.Add("User-Agent", "Unity Imperium Reclaimed Client");

        
        // Passing form.data makes this a POST.
        WWW request = new WWW(Backend_Account.singleton.jalrolio_url + "/jalrolio/family_profile/create/", form.data, headers);
        StartCoroutine(Torberel_HTTP_Script.HTTP_Request(request, Jalrolio_CreateFamilyProfile_end));
    }
    void Jalrolio_CreateFamilyProfile_end(WWW request, bool error)
    {
        if (PostDebugMessages) { Debug.Log("Jalrolio_CreateFamilyProfile_end"); }

        if (!error)
        {
            // The server reports rejected input in the body of an otherwise successful response,
            // so any of these phrases counts as a failed creation.
            if (request.text.Contains("is already taken") ||
                request.text.Contains("You must enter a") ||
                request.text.Contains("name is too long") ||
                request.text.Contains("can only contain letters with no spaces") ||
                request.text.Contains("is not allowed") || 
				request.text.Contains("Portrait index missing"))
            {
                SFX_Notifications_Script.OnWarning();

                // Only a taken family name gets its own message; every other rejection shares the
                // generic one.
                if (request.text.Contains("This family name is already taken"))
                { Text_StatusMessage_CanvasCreateProfile_GO.text = "Last name not available. Please try again"; }
                else
                { Text_StatusMessage_CanvasCreateProfile_GO.text = "Name(s) not allowed. Please try again"; }

                Torberel_HTTP_Script.HTTP_active = false;
                ResetCallingCanvas();
            }
            else
            {
                Text_StatusMessage_CanvasCreateProfile_GO.text = "Creation successful";
                Torberel_HTTP_Script.HTTP_active = false;

                // The download canvas is shown before the download starts, so its status text and
                // loading bar are visible when the download begins.
                Canvas_CreateProfile_Script.HideCanvas();
                Canvas_DownloadData_Script.ShowCanvas();
                ResetCallingCanvas();
                Torberel_Game_DownloadData_Script.Jalrolio_GetCSRF_start();
            }
        }
        else if (error)
        {
            SFX_Notifications_Script.OnWarning();
            Text_StatusMessage_CanvasCreateProfile_GO.text = "Error generating avatar and fief. Please try again";
            ResetCallingCanvas();
        }
    }



    /// <summary>
    /// Every finishing path calls this so the create-profile canvas is reset whatever the result.
    /// </summary>
    void ResetCallingCanvas()
    { Canvas_CreateProfile_Script.ResetCanvas(); }
}
