/*
 * Downloads the player's data and then loads the FiefMap scene, moving a loading bar through fixed
 * fill amounts. A GET to the login page clears and then refills the stored CSRF token from the
 * response cookie. A POST to the download endpoint sends that token with the session cookie, and
 * the response text is handed to Backend_Data as XML. The scene then loads asynchronously and is
 * activated once its progress reaches 0.9. The shared HTTP helper writes its status messages to
 * this canvas's text, and HTTP_active is cleared when the download answers or any step fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Torberel_Game_DownloadData : MonoBehaviour
{
    //Variables
    [Header("Scripts")]
    public Torberel_HTTP Torberel_HTTP_Script;
    public SFX_Notifications SFX_Notifications_Script;

    [Header("Game Objects")]
    public Text Text_StatusMessage_CanvasDataDownload_GO;
    public Image Image_BarLoading_Fill_GO;

    [Header("Variables")]
    private bool PostDebugMessages;



    /// <summary>
    /// Clearing the token first means the check in the callback passes only if this response
    /// supplies a fresh one.
    /// </summary>
    public void Jalrolio_GetCSRF_start()
    {
        if (PostDebugMessages) { Debug.Log("Jalrolio_GetCSRF_start"); }

        Image_BarLoading_Fill_GO.fillAmount = 0f;
        Backend_Account.singleton.jalrolio_csrf_token = string.Empty;

        // Redirects the HTTP helper's status text, so its "Server temporarily unavailable" message
        // shows on the download canvas.
        Torberel_HTTP_Script.Text_StatusMessage_GO = Text_StatusMessage_CanvasDataDownload_GO;

        Text_StatusMessage_CanvasDataDownload_GO.text = "Contacting server...";

        WWW request = new WWW(Backend_Account.singleton.jalrolio_url + "/accounts/login/");
        StartCoroutine(Torberel_HTTP_Script.HTTP_Request(request, Jalrolio_GetCSRF_end));
    }
    private void Jalrolio_GetCSRF_end(WWW request, bool error)
    {
        if (PostDebugMessages) { Debug.Log("Jalrolio_GetCSRF_end"); }

        try
        {
            // A missing SET-COOKIE header throws inside the indexer, and the catch leaves the
            // token empty.
            if (request.responseHeaders["SET-COOKIE"].Contains("csrftoken"))
            { Backend_Account.singleton.jalrolio_csrf_token = request.responseHeaders["SET-COOKIE"]; }
        }
        catch {}

        // A token set on an error response doesn't count; the error block further down handles it.
        if (Backend_Account.singleton.jalrolio_csrf_token != string.Empty && !error)
        {
            Image_BarLoading_Fill_GO.fillAmount = 0.15f;
            Text_StatusMessage_CanvasDataDownload_GO.text = "Downloading data...";

            // This interrupt is to make the load bar update to this point before the next loading phase
            StartCoroutine(PauseLoadingBar_IEnumerator(0.5f, Jalrolio_DownloadData_start, string.Empty, 0.15f));
        }
        else if (!error)
        {
            Image_BarLoading_Fill_GO.fillAmount = 0f;
            Text_StatusMessage_CanvasDataDownload_GO.text = "Download interrupted. Restart and try again";
            SFX_Notifications_Script.OnWarning();
            Torberel_HTTP_Script.HTTP_active = false;
            if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (017)"); }
        }

        // Kept separate from the chain above; both failure branches show the same message and
        // differ only in the debug code.
        if (error)
        {
            Image_BarLoading_Fill_GO.fillAmount = 0f;
            Text_StatusMessage_CanvasDataDownload_GO.text = "Download interrupted. Restart and try again";
            SFX_Notifications_Script.OnWarning();
            Torberel_HTTP_Script.HTTP_active = false;
            if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (019)"); }
        }
    }



    /// <summary>
    /// The unused string parameter exists only to fit Delegate_PauseLoadingBar; the caller passes
    /// string.Empty.
    /// </summary>
    void Jalrolio_DownloadData_start(string dummy)
    {
        if (PostDebugMessages) { Debug.Log("Jalrolio_DownloadData_start"); }

        WWWForm form = new WWWForm();

        form.AddField("next", "/gateway/");



        // Same token extraction as in profile creation: for "csrftoken=abc123; expires=…" with an
        // allowance of 10, Substring(10, 6) gives "abc123".
        int equalsIndex = Backend_Account.singleton.jalrolio_csrf_token.IndexOf("=");
        int expiresIndex = Backend_Account.singleton.jalrolio_csrf_token.IndexOf("; expires=");

        int platformOS_LengthAllowance;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        { platformOS_LengthAllowance = 10; }
        else
        { platformOS_LengthAllowance = 11; }

        form.AddField("csrfmiddlewaretoken", Backend_Account.singleton.jalrolio_csrf_token.Substring(equalsIndex + 1, expiresIndex - platformOS_LengthAllowance));


        Dictionary<string, string> headers = form.headers;

        // Same cookie construction as in profile creation: the stored header minus its first
        // character, up to "; expires=", after the session id.
        headers.Add("Cookie", Backend_Account.singleton.jalrolio_session_id + "; " + Backend_Account.singleton.jalrolio_csrf_token.Substring(1, expiresIndex - 1));
        headers.Add("User-Agent", "Unity Imperium Reclaimed Client");
 
        // POSTs to the download endpoint; the body text is the player data parsed below.
        WWW request = new WWW(Backend_Account.singleton.jalrolio_url + "/jalrolio/download/unity/", form.data, headers);
        StartCoroutine(Torberel_HTTP_Script.HTTP_Request(request, Jalrolio_DownloadData_end));
    }
    private void Jalrolio_DownloadData_end(WWW request, bool error)
    { 
        if (PostDebugMessages) { Debug.Log("Jalrolio_DownloadData_end"); }

       if (!error)
        {
            Image_BarLoading_Fill_GO.fillAmount = 0.25f;
            Torberel_HTTP_Script.HTTP_active = false;

            // Only in dev, the raw response is written to player_data.xml under
            // persistentDataPath, replacing any earlier file.
            if (Backend.singleton.dev_or_prod == "dev")
            { System.IO.File.WriteAllText(Application.persistentDataPath + "/player_data.xml", request.text); }
            
            // Parsing runs before the scene load starts.
            Backend_Data.singleton.LoadXML_PlayerDownload(request.text);


            Image_BarLoading_Fill_GO.fillAmount = 0.33f;
            Text_StatusMessage_CanvasDataDownload_GO.text = "Loading assets...";

            StartCoroutine(FiefMap_AsynchronousLoad_IEnumerator());
        }
        else if (error)
        {
            Image_BarLoading_Fill_GO.fillAmount = 0f;
            Text_StatusMessage_CanvasDataDownload_GO.text = "Download interrupted. Restart and try again";
            SFX_Notifications_Script.OnWarning();
            Torberel_HTTP_Script.HTTP_active = false;
            if (Backend.singleton.dev_or_prod == "dev") { Debug.Log("Error. Please try again (020)"); }
        }
    }


    IEnumerator FiefMap_AsynchronousLoad_IEnumerator()
    {
        // This interrupt is to make the load bar update to this point before the next loading phase
        if (Backend.singleton.PauseLoadingBar && Backend.singleton.dev_or_prod == "dev") { yield return new WaitForSeconds(0.75f); }
        else { yield return null; }

        // The bar reaches 0.45 before the load starts and does not move during the load.
        Image_BarLoading_Fill_GO.fillAmount = 0.45f;

        // Loads FiefMap asynchronously.
        AsyncOperation FiefMap_AsyncOperation = SceneManager.LoadSceneAsync("FiefMap");

        // This does what it says - it avoids an automatic switch when load is complete
        FiefMap_AsyncOperation.allowSceneActivation = false;

        // Unity holds progress at 0.9 while activation is off. Matching that value turns
        // activation on, which lets the load finish, sets isDone and ends the loop.
        while (FiefMap_AsyncOperation.isDone == false)
        {
            if (FiefMap_AsyncOperation.progress == 0.9f)
            { FiefMap_AsyncOperation.allowSceneActivation = true; }

            yield return null;
        }
    }



    /// <summary>
    /// Without the dev pause there is no yield, so the body runs straight through during the
    /// StartCoroutine call: the bar is set and the callback runs at once.
    /// </summary>
    IEnumerator PauseLoadingBar_IEnumerator(float seconds, Delegate_PauseLoadingBar onResponse, string value_string, float LoadingBarFillAmount)
    {
        // This interrupt is to make the load bar update to this point before the next loading phase
        if (Backend.singleton.PauseLoadingBar && Backend.singleton.dev_or_prod == "dev") { yield return new WaitForSeconds(seconds); }

        Image_BarLoading_Fill_GO.fillAmount = LoadingBarFillAmount;

        onResponse(value_string);
    }
    /// <summary>
    /// The callback signature used by the loading-bar pause, which passes the string through
    /// unchanged.
    /// </summary>
    delegate void Delegate_PauseLoadingBar(string value_string);
}
