/*
 * Runs a WWW request as a coroutine and reports the result to a callback with an error flag,
 * playing a warning sound on every failure. Transport errors are trimmed and upper-cased, then
 * matched against known messages; only connection failures write to the status text. A response
 * without a transport error succeeds only if its STATUS header exactly equals the 200 OK or 302
 * Found line. The HTTP_active flag lives here but is set and cleared only by the calling scripts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Torberel_HTTP : MonoBehaviour
{
    // Variables
    [Header("Scripts")]
    public SFX_Notifications SFX_Notifications_Script;

    [Header("Game Objects")]
    public Text Text_StatusMessage_GO;

    [Header("Variables")]
    public bool HTTP_active;



    public IEnumerator HTTP_Request(WWW request, HTTP_Request_ResponseDelegate onResponse)
    {
        // This fixed wait comes before any polling, so every request takes at least one second to
        // report.
        yield return new WaitForSeconds(1f);

        // Yields a frame at a time until the request finishes, so the game keeps running meanwhile.
        while (true)
        { if (request.isDone)  { break; } yield return null; }

        yield return new WaitForEndOfFrame();

        if (!string.IsNullOrEmpty(request.error))
        {

            // Normalising first means an error such as " 403 Forbidden " still matches "403
            // FORBIDDEN".
            string requestError = request.error;

            requestError = requestError.Trim();
            requestError = requestError.ToUpper();



            if (requestError == "403 FORBIDDEN")
            {
                SFX_Notifications_Script.OnWarning();
                if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (001)"); }
                onResponse(request, true);
            }
            else if (requestError == "COULDN'T CONNECT TO HOST" || requestError.Contains("NO ROUTE TO HOST") || 
                    (requestError.Contains("FAILED TO CONNECT")) || (requestError.Contains("CONNECTION TIMED OUT")))
            {
                SFX_Notifications_Script.OnWarning();
                Text_StatusMessage_GO.text = "Server temporarily unavailable";
                onResponse(request, true);
            }
            else if (requestError == "NECESSARY DATA REWIND WASN'T POSSIBLE")
            {
                SFX_Notifications_Script.OnWarning();
                if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (008)"); }
                onResponse(request, true);
            }
            else
            {
                SFX_Notifications_Script.OnWarning();
                if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (002)"); }
                onResponse(request, true);
            }
        }
        else
        {

            string requestStatusString = string.Empty;

            // A header set lacking the STATUS key leaves the status empty, which counts as an error
            // below.
            if (request.responseHeaders.ContainsKey("STATUS"))
            { requestStatusString = request.responseHeaders["STATUS"]; }



            // Any other status line, such as "HTTP/1.1 201 Created", falls to the error branch.
            if (requestStatusString == "HTTP/1.1 200 OK" || requestStatusString == "HTTP/1.1 302 Found")
            {
                if (request.responseHeaders.ContainsKey("STATUS"))
                {
                    onResponse(request, false);
                }
            }
            else
            {
                SFX_Notifications_Script.OnWarning();
                if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (003)"); }
                onResponse(request, true);
            }

        }
    }



    /// <summary>
    /// The callback gets the request itself, so it can read headers and body text. Error is true
    /// for a transport failure, a non-accepted status or a missing STATUS header.
    /// </summary>
    public delegate void HTTP_Request_ResponseDelegate(WWW delegate_request, bool error);
}
