/*
 * Builds the star map from the loaded player data. OnEnable takes the /game_data/system nodes and
 * starts a coroutine that creates a planet and a name label for each node, fills in the planet's
 * data and places both at the node's coordinates. The loading bar then reaches 100% and the music
 * fades. A polling coroutine waits for silence, after which FinishSceneLoading hides the loading
 * scene and sets the resolution. After a second wait it starts the jukebox. Update handles the Alt
 * cursor, scroll zoom and Alt-drag panning.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

using System.Globalization;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

public class FiefMap : MonoBehaviour
{
    // <summary>
    // [Documenation]
    // Fief Map is the main script of Fiefdom Kimu.
    // This script process all mission critical tasks the game.
    // Fief Map is always instantiated at the start of the game.
    // </summary>

    // --- ( Header 1 ) --- //
    [Header("Scripts")]
    public Canvas_DownloadData    Canvas_DownloadData_Script;
    public Canvas_Footer          Canvas_Footer_Script;
    public Music                  Music_Script;

    // --- ( Header 2 ) --- //
    [Header("Game Objects")]
    public Camera  Camera_MainCamera_GO;
    public Canvas  Canvas_Footer_GO;
    public GameObject  Starfield_GO;
    public GameObject  StartSceneBackground_GO;
    public Image  Image_BarLoading_Fill_GO;
    public Image  Image_CollisionBlocker_CanvasMainMenu_GO;
    public Text Text_StatusMessage_CanvasDataDownload_GO;

    // --- ( Header 3 ) --- //
    [Header("Variables")]
    XmlNodeList FiefSystems_NodeList;

    /// <summary>
    /// Cursor image shown only while Alt is held; hotSpot is the texture point that acts as the
    /// click position.
    /// </summary>
    public Texture2D cursorTexture;
    public CursorMode cursorMode = CursorMode.Auto;

    /// <summary>
    /// Private and never reassigned, so SetScreenResolution always takes the windowed 1920x1080
    /// branch.
    /// </summary>
    bool use_screenshot_resolution = true;
    public Vector2 hotSpot       = Vector2.zero;

    /// <summary>
    /// Unity calls Awake before OnEnable on the same object, so the camera and the loading canvases
    /// are set up before parsing starts.
    /// </summary>
    void Awake()
    {
        // Starting at 120 keeps zoom on the 10-unit steps that Update clamps between 70 and 140.
        Camera_MainCamera_GO.orthographicSize = 120;
        
        Camera_MainCamera_GO.transform.position = new Vector3(0, 0, -100);
        // With the camera at z -100 facing +z, a far plane of 80 ends at z -20, short of the
        // systems placed at z -6. FinishSceneLoading later raises it to 100.
        Camera_MainCamera_GO.farClipPlane = 80;
        
        Canvas_DownloadData_Script.ShowCanvas();
        Canvas_Footer_Script.ShowCanvas();
        StartSceneBackground_GO.SetActive(true);
    }

    void Update()
    {
        // The cursor is set every frame, so releasing Alt restores the default cursor on the next
        // frame.
        if(Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)){
            Cursor.SetCursor(cursorTexture, hotSpot, cursorMode);
            
        } else {
            Cursor.SetCursor(null, Vector2.zero, cursorMode);
        }

        // Each scroll frame changes the size by 10. From 120, zooming in goes 110, 100, 90, 80, 70
        // and then stops, because 70 is not above 70.
        if(Input.GetAxis("Mouse ScrollWheel") > 0f && Camera_MainCamera_GO.orthographicSize > 70){
            Camera_MainCamera_GO.orthographicSize = Camera_MainCamera_GO.orthographicSize - 10;
        }

        // Zooming out stops once the size reaches 140; 130 plus 10 is the last permitted step.
        if(Input.GetAxis("Mouse ScrollWheel") < 0f && Camera_MainCamera_GO.orthographicSize < 140){
            Camera_MainCamera_GO.orthographicSize = Camera_MainCamera_GO.orthographicSize + 10;
        }

        if(Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)){

            // Give drag and drop ability if left mouse button is held down
            if(Input.GetMouseButton(0)){

                // <summary>
                // The Start Scene's background is from Kimu: Emergence.
                // Rather than exploring the math, I estimated the optimal camera movement speed
                // for the starting Main Menu background scene.
                // The 'camera_speed_adjustment' variable is specific to the optimal movement for Kimu: Emergence.
                // </summary>

                float camera_speed_adjustment = Camera_MainCamera_GO.orthographicSize / 140;
                
                // X axis movement
                float moveX = Input.GetAxis("Mouse X") * 1.96f * camera_speed_adjustment;

                // Predicts the camera's x after the Translate below moves it by -moveX. The step
                // is cancelled if that x would lie more than 100 from centre; for example, at x 95
                // with moveX -8 the predicted x is 103, so moveX becomes 0.
                float checking_X_if_greater_than_100_away_from_center = Mathf.Abs(Camera.main.gameObject.transform.position.x - moveX);

                if(checking_X_if_greater_than_100_away_from_center > Mathf.Abs(100)){
                    moveX = 0;
                }

                // Y axis movement
                float moveY = Input.GetAxis("Mouse Y") * 1.96f * camera_speed_adjustment;

                // The same prediction and 100-unit limit apply independently on y, so one axis can
                // be blocked while the other still moves.
                float checking_Y_if_greater_than_100_away_from_center = Mathf.Abs(Camera.main.gameObject.transform.position.y - moveY);

                if(checking_Y_if_greater_than_100_away_from_center > Mathf.Abs(100)){
                    moveY = 0;
                }

                // Negating both axes moves the camera against the mouse, so the map appears to
                // follow the drag.
                Camera_MainCamera_GO.transform.Translate(new Vector3(-moveX, -moveY, 0));
            }
        }
    }

    private void OnEnable()
    {
        // The bar starts at 80% here and the coroutine sets it to 100% once every system is built.
        Image_BarLoading_Fill_GO.fillAmount = 0.8f;
        Text_StatusMessage_CanvasDataDownload_GO.text = "Parsing data...";

        // Get system node list
        FiefSystems_NodeList = Backend_Data.singleton.playerData_xmlDocument.SelectNodes("/game_data/system");

        // Try loading locally again if Dev.
        if(FiefSystems_NodeList.Count == 0 && Backend.singleton.dev_or_prod == "dev"){
            // Only a single disk reload is tried, and only in dev; if it still yields no nodes,
            // the loop creates nothing and loading continues.
            Backend_Data.singleton.LoadXML_FromDisk();
            FiefSystems_NodeList = Backend_Data.singleton.playerData_xmlDocument.SelectNodes("/game_data/system");
        }
        
        // Node selection above is synchronous, so the coroutine always starts with
        // FiefSystems_NodeList already set.
        StartCoroutine(ContinueSceneLoading_IEnumerator());
    }

    public IEnumerator ContinueSceneLoading_IEnumerator()
    {
        // Holds the loading bar in dev mode
        if(Backend.singleton.PauseLoadingBar && Backend.singleton.dev_or_prod == "dev"){
            // In dev with PauseLoadingBar set, this holds the 80% bar on screen for 0.75 seconds.
            yield return new WaitForSeconds(0.75f);

        } else {
            // Waiting one frame lets the 80% bar and status text render before the loop below,
            // which builds every system in one frame without yielding.
            yield return null;
        }

        List<GameObject> Fief_Systems_List = new List<GameObject>();
        List<Canvas> Fief_SystemNames_List = new List<Canvas>();
        // Both lists grow by one entry per node, so system_counter indexes the pair just added.
        int system_counter = 0;

        // Start loading systems
        foreach(XmlNode node in FiefSystems_NodeList){

            // Construct full file path to planet land_cover, then instantiate
            string file_path = "Prefabs/Planet/" + node["land_cover_skin"].InnerText;
            // If land_cover_skin names no prefab under Resources/Prefabs/Planet, Resources.Load
            // returns null and Instantiate throws, which ends this coroutine.
            Fief_Systems_List.Add(Instantiate(Resources.Load(file_path, typeof(GameObject))) as GameObject);
            Fief_SystemNames_List.Add(Instantiate(Resources.Load("Prefabs/Misc/Canvas_SystemName", typeof(Canvas))) as Canvas);
            
            // Name
            Fief_Systems_List[system_counter].name = "System_" + system_counter + "_" + node["name"].InnerText;
            // The counter prefix keeps object names unique even when two systems share a name, for
            // example System_0_X and System_3_X.
            Fief_SystemNames_List[system_counter].name = "Canvas_SystemName_" + system_counter + "_" + node["name"].InnerText;

            // Script
            Planet planet_script = Fief_Systems_List[system_counter].GetComponent<Planet>();

            // System name
            planet_script.system_name = node["name"].InnerText;

            // The label text sits on a TextMeshProUGUI child of the instantiated name canvas.
            TextMeshProUGUI tmp_text = Fief_SystemNames_List[system_counter].GetComponentInChildren<TextMeshProUGUI>();
            tmp_text.SetText(node["name"].InnerText);

            // 2D x/y graph vector2
            float x = float.Parse(node["x_coordinate"].InnerText, CultureInfo.InvariantCulture);
            // InvariantCulture makes "12.5" parse the same under locales that use a comma as the
            // decimal separator.
            float y = float.Parse(node["y_coordinate"].InnerText, CultureInfo.InvariantCulture);
            Fief_Systems_List[system_counter].transform.localPosition = new Vector3(x, y, -6.0f);
            // The label shares the planet's x, y and z of -6, so it is drawn over the planet it
            // names.
            Fief_SystemNames_List[system_counter].transform.localPosition = new Vector3(x, y, -6.0f);
            // The int cast truncates toward zero, so 12.9 is stored as 12 and -3.7 as -3.
            planet_script.x_coordinate = (int)x;
            planet_script.y_coordinate = (int)y;
            
            // Habitability Index
            if(node["habitability_index"].InnerText != "?"){
                // A "?" value leaves habitability_index at Planet's default of -999.99.
                planet_script.habitability_index = float.Parse(node["habitability_index"].InnerText, CultureInfo.InvariantCulture);
            }

            // Length of day
            planet_script.length_of_day_hr = float.Parse(node["length_of_day"].InnerText, CultureInfo.InvariantCulture);
            
            // Axial tilt
            planet_script.axial_tilt_degree = float.Parse(node["axial_tilt"].InnerText, CultureInfo.InvariantCulture);
            // The random yaw varies each planet's starting orientation, and the axial tilt is
            // applied as a rotation about z.
            Fief_Systems_List[system_counter].transform.Rotate(0.0f, Random.Range(0.0f, 360.0f), planet_script.axial_tilt_degree);

            // <summary>
            // Colorize player's main planet. Light the player's main planet
            // green to distinguish it from other planets.
            // </summary>

            if(node["system_type"].InnerText == "Home"){
                // Only nodes with system_type "Home" get their child light turned green.
                Light Fief_System_Light_Script = Fief_Systems_List[system_counter].GetComponentInChildren<Light>();
                Fief_System_Light_Script.color = new Color(0.0f, 1.0f, 0.0f, 1.0f);
            }

            system_counter++;
        }

        // Clearing drops only the list references; the instantiated objects stay in the scene.
        Fief_Systems_List.Clear();
        Fief_SystemNames_List.Clear();

        // 100% complete
        Image_BarLoading_Fill_GO.fillAmount = 1.0f;

        Music.singleton.AudioSource_Music_GO.playOnAwake = false;
        // With loop off, the fade is able to end playback, which the polling coroutine below waits
        // for.
        Music.singleton.AudioSource_Music_GO.loop = false;
        StartCoroutine(Music.singleton.FadeOut_IEnumerator());
        StartCoroutine(IsMusicPlaying_IEnumerator("FinishSceneLoading"));
    }

    /// <summary>
    /// Polls every 0.1 seconds until the music stops, waits a further 0.5 seconds, then runs the
    /// step named by call_function. Any other string does nothing.
    /// </summary>
    public IEnumerator IsMusicPlaying_IEnumerator(string call_function)
    {
        while(Music.singleton.AudioSource_Music_GO.isPlaying){

            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.5f);

        if(call_function == "FinishSceneLoading"){
            FinishSceneLoading();

        } else if(call_function == "StartBackgroundMusic"){
            StartBackgroundMusic();
        }
    }

    public void FinishSceneLoading()
    {
        // GameObject.Find returns the first active object named "Particle System"; any others
        // remain.
        Destroy(GameObject.Find("Particle System"));
        
        // Hides canvas_datadownload
        Canvas_DownloadData_Script.HideCanvas();
        
        // Hides footer canvas
        Canvas_Footer_GO.enabled = false;
        
        // Hides Kimu: Emergence's Start Scene background
        StartSceneBackground_GO.SetActive(false);
        
        // Change screen resolution
        SetScreenResolution();
        
        // Raising the far plane to 100 brings the systems at z -6 into view, as set up in Awake.
        Camera_MainCamera_GO.farClipPlane = 100;

        // Wait until the music fades away
        StartCoroutine(IsMusicPlaying_IEnumerator("StartBackgroundMusic"));
    }

    public void StartBackgroundMusic()
    {
        // The flag is set before the jukebox coroutine starts, so the coroutine begins with the
        // jukebox active.
        Music.singleton.JukeBox_IsActive = true;
        StartCoroutine(Music.singleton.JukeBox_IEnumerator());
    }

    public void SetScreenResolution()
    {
        // The native branch uses the monitor's current resolution in full screen.
        if(!use_screenshot_resolution){
            int native_width = Screen.currentResolution.width;
            int native_height = Screen.currentResolution.height;
            Screen.SetResolution(native_width, native_height, true);
            // The collision blocker is sized to the chosen resolution in both branches, so it
            // keeps covering the whole screen.
            Image_CollisionBlocker_CanvasMainMenu_GO.rectTransform.sizeDelta = new Vector2(native_width, native_height);
            Screen.fullScreen = true;

        } else {

            int desired_width = 1920;
            int desired_height = 1080;
            Screen.SetResolution(desired_width, desired_height, false);
            Image_CollisionBlocker_CanvasMainMenu_GO.rectTransform.sizeDelta = new Vector2(desired_width, desired_height);
        }
    }   
}
