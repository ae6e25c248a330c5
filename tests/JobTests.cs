/*
 * Plays each job end to end through the Game harness. A test starts a fresh run, drives it with
 * typed, clicked and waited actions, and checks printed lines, components found by name,
 * PlayerPrefs and files in the data folder. Tests that need an account already on the server build
 * it in one Game and then Restart, which shares the server and folder but builds a new scene and
 * new singletons. The fixed waits give the server round trips time to finish before the assertions
 * read the screen.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>One test a job of DESIGN.md, played as a player would, from the start.</summary>
    public class JobTests
    {
        /// <summary>
        /// Checks the state reached with no input at all: the window size, the canvases shown at
        /// start, the hidden sign-up canvas, focus on the login field, looping title music, and a
        /// Login button that cannot be used before anything is typed.
        /// </summary>
        [Fact]
        public void Start_opens_the_login_screen_with_links_and_title_music()
        {
            using var game = new Game();
            Assert.True(game.Saw("Screen: 650x500 windowed"));
            foreach (var canvas in new[] { "Canvas_Login", "Canvas_Footer", "Canvas_TermsAndPrivacy", "Canvas_RecoverPassword" })
                Assert.True(game.Saw(canvas + ": shown"));
            Assert.False(game.Saw("Canvas_Signup: shown"));
            Assert.True(game.Saw("InputField_Login_CanvasLogin: focused"));
            Assert.True(game.Saw("AudioSource_Music: play Music_Title (loop)"));
            Assert.False(Game.Find<Button>("Button_Login_CanvasLogin").interactable);
        }

        [Fact]
        public void Log_in_fails_on_a_wrong_password_then_reaches_profile_creation()
        {
            using var first = new Game();
            // Signing up only registers the account; the restart then logs in from the login
            // screen of a fresh run against the same server.
            first.SignUp("carol", "secret");
            using var game = first.Restart();
            game.Play("type InputField_Login_CanvasLogin carol", "type InputField_Password_CanvasLogin wrong");
            // Typing both fields is what makes the Login button and the Remember me toggle usable.
            Assert.True(Game.Find<Button>("Button_Login_CanvasLogin").interactable);
            Assert.True(Game.Find<Toggle>("ToggleSquare_RememberMe_CanvasLogin").interactable);
            game.Play("click Button_Login_CanvasLogin", "wait 4");
            // After the refusal the status shows the message and the password field is editable
            // again, so the player can retry in place.
            Assert.Equal("Authentication failed (New users Signup)", game.Status("CanvasLogin"));
            Assert.True(Game.Find<InputField>("InputField_Password_CanvasLogin").interactable);

            // The right password passes both the Portal and the Jalrolio logins, and since carol
            // has no profile yet, the run goes on to profile creation.
            game.Play("type InputField_Password_CanvasLogin secret", "click Button_Login_CanvasLogin", "wait 8");
            Assert.True(game.Saw("Text_StatusMessage_CanvasLogin: \"Portal login successful\""));
            Assert.True(game.Saw("Text_StatusMessage_CanvasLogin: \"Jalrolio login successful\""));
            Assert.True(Game.Find<Canvas>("Canvas_CreateProfile").enabled);
        }

        [Fact]
        public void Remember_me_saves_the_session_and_signs_in_by_itself()
        {
            using var first = new Game();
            // dave ends with a profile, so a later automatic log-in can go straight to the map.
            first.NewPlayerOnMap("dave", "Stone");
            using var second = first.Restart();
            // Ticking Remember me first raises a warning dialog, which OK then closes.
            second.Play("type InputField_Login_CanvasLogin dave", "type InputField_Password_CanvasLogin pw", "click ToggleSquare_RememberMe_CanvasLogin");
            Assert.Equal("Only use this option if computer is secure", Game.Find<Text>("Text_Message_CanvasDialogBoxOK").text);
            Assert.True(Game.Find<Canvas>("Canvas_DialogBoxOK").enabled);
            second.Play("click Button_OK_CanvasDialogBoxOK");
            Assert.False(Game.Find<Canvas>("Canvas_DialogBoxOK").enabled);
            second.Play("click Button_Login_CanvasLogin", "wait 8");
            // A remembered log-in writes cookies.txt into the shared data folder, which is what
            // the third run reads.
            string cookies = Path.Combine(first.Data, "cookies.txt");
            Assert.True(File.Exists(cookies));

            using var third = first.Restart();
            // The third run starts with the toggle ticked and, with no typing, loads the map
            // within ten seconds.
            Assert.True(Game.Find<Toggle>("ToggleSquare_RememberMe_CanvasLogin").isOn);
            third.Play("wait 10");
            Assert.True(third.Saw("SceneManager: loaded FiefMap"));

            PlayerPrefs.SetInt("Remember me", 0); // as after a Logout that kept the file
            PlayerPrefs.Save();
            using var fourth = first.Restart();
            // With the preference off, the kept file alone does not start an automatic log-in.
            Assert.False(fourth.Saw("Text_StatusMessage_CanvasLogin: \"Logging in. Please wait...\""));
            // Ticking, confirming and unticking again must delete the file and leave the
            // preference at 0.
            fourth.Play("type InputField_Login_CanvasLogin dave", "type InputField_Password_CanvasLogin pw",
                "click ToggleSquare_RememberMe_CanvasLogin", "click Button_OK_CanvasDialogBoxOK", "click ToggleSquare_RememberMe_CanvasLogin");
            Assert.False(File.Exists(cookies));
            Assert.Equal(0, PlayerPrefs.GetInt("Remember me"));
        }

        [Fact]
        public void Sign_up_offers_the_login_as_email_and_opens_profile_creation()
        {
            using var game = new Game();
            // The login looks like an e-mail address, so clicking the e-mail field asks whether to
            // reuse it, and Yes copies it in.
            game.Play("click Button_Signup_CanvasLogin", "type InputField_Login_CanvasSignup eve@mail.example.com",
                "type InputField_Password1_CanvasSignup pw", "type InputField_Password2_CanvasSignup pw", "click InputField_Email_CanvasSignup");
            Assert.True(Game.Find<Canvas>("Canvas_DialogBoxYesNo").enabled);
            game.Play("click Button_Yes_CanvasDialogBoxYesNo");
            Assert.False(Game.Find<Canvas>("Canvas_DialogBoxYesNo").enabled);
            Assert.Equal("eve@mail.example.com", Game.Find<InputField>("InputField_Email_CanvasSignup").text);
            game.Play("click Button_Signup_CanvasSignup", "wait 16");
            // The e-mail is registered during sign-up, and no OK dialog follows, so the address
            // was accepted.
            Assert.True(game.Saw("Text_StatusMessage_CanvasSignup: \"Registering e-mail. Please wait...\""));
            Assert.False(Game.Find<Canvas>("Canvas_DialogBoxOK").enabled);
            Assert.True(Game.Find<Canvas>("Canvas_CreateProfile").enabled);

            using var again = game.Restart();
            // Signing up the same login again, from a new run on the same server, is refused.
            again.SignUp("eve@mail.example.com", "pw");
            Assert.Equal("Username not available", again.Status("CanvasSignup"));
            // The sign-up screen stays open after a refusal, so only the login field is retyped.
            again.Play("type InputField_Login_CanvasSignup jösé", "click Button_Signup_CanvasSignup", "wait 4");
            Assert.Equal("Login can only contain letters, digits, and @/./+/-/_", again.Status("CanvasSignup"));

            // The Portal goes away between the CSRF page and the sign-up post: the screen unlocks.
            again.Play("type InputField_Login_CanvasSignup uma", "click Button_Signup_CanvasSignup", "wait 0.5");
            // The server is disposed half a second after the click, so nothing answers the rest of
            // the sign-up.
            again.Server.Dispose();
            again.Play("wait 3");
            // The error appears on the sign-up status and the login field is editable again.
            Assert.Equal("Unable to log in. Please try again", again.Status("CanvasSignup"));
            Assert.True(Game.Find<InputField>("InputField_Login_CanvasSignup").interactable);

            // A Portal that sets a new csrftoken ahead of the session cookie gets the session back alone.
            using var server = new StandInServer(Game.FreePort(), Game.FreePort());
            // The proxy forwards to the new server's Portal site and adds its csrftoken cookie,
            // while the game reaches Jalrolio on the same server directly.
            using var rotating = new CsrfRotatingSite(server.PortalUrl);
            using var third = new Game(server, portal: rotating.Url);
            third.SignUp("vera", "pw");
            Assert.True(Game.Find<Canvas>("Canvas_CreateProfile").enabled);
            // Two Cookie headers reach /gateway/, and the anchored pattern requires each to hold
            // exactly a sessionid followed by a csrftoken and nothing more.
            Assert.Equal(2, rotating.GatewayCookies.Count);
            Assert.All(rotating.GatewayCookies, cookie => Assert.Matches("^sessionid=\\w+; csrftoken=\\w+$", cookie));
        }

        [Fact]
        public void Moving_about_the_start_screens()
        {
            using var game = new Game();
            // Sign-up replaces the login canvas rather than covering it.
            game.Play("click Button_Signup_CanvasLogin");
            Assert.True(Game.Find<Canvas>("Canvas_Signup").enabled);
            Assert.False(Game.Find<Canvas>("Canvas_Login").enabled);
            // Tab moves focus to the next field and Shift with Tab moves it back; each focus
            // change is the last line printed.
            game.Play("key Tab");
            Assert.Equal("InputField_Password1_CanvasSignup: focused", game.Lines.Last());
            game.Play("hold LeftShift", "key Tab", "release LeftShift");
            Assert.Equal("InputField_Login_CanvasSignup: focused", game.Lines.Last());
            // Cancel brings back the login canvas along with the terms and password-recovery
            // canvases.
            game.Play("click Button_Cancel_CanvasSignup");
            foreach (var canvas in new[] { "Canvas_Login", "Canvas_TermsAndPrivacy", "Canvas_RecoverPassword" })
                Assert.True(Game.Find<Canvas>(canvas).enabled);

            game.Play("type InputField_Login_CanvasLogin frank", "key Tab");
            Assert.Equal("InputField_Password_CanvasLogin: focused", game.Lines.Last());
            // Tab from the password field and then Escape empties the login field typed above.
            game.Play("key Tab", "key Escape");
            Assert.Equal("", Game.Find<InputField>("InputField_Login_CanvasLogin").text);

            game.Play("click Text_Terms_CanvasTermsAndPrivacy", "click Text_Privacy_CanvasTermsAndPrivacy", "click Text_RecoverPassword", "click Text_Sacrosanct_CanvasFooter");
            // Each of the four text links opens a browser address, and all four share the prefix
            // counted here.
            Assert.Equal(4, game.Lines.Count(l => l.StartsWith("Application: open URL http://game")));
        }

        [Fact]
        public void Create_a_family_profile_then_download()
        {
            using var game = new Game();
            game.SignUp("gina", "pw");
            // Typed names come out capitalized, and the female toggle picks a sprite from the
            // female set.
            game.Play("type InputField_FirstName_CanvasCreateProfile anna", "type InputField_LastName_CanvasCreateProfile lee", "click ToggleRadio_GenderFemale_CanvasCreateProfile");
            Assert.Equal("Anna", Game.Find<InputField>("InputField_FirstName_CanvasCreateProfile").text);
            Assert.Equal("Lee", Game.Find<InputField>("InputField_LastName_CanvasCreateProfile").text);
            var profile = Game.Find<Canvas_CreateProfile>("Canvas_CreateProfile");
            var avatar = Game.Find<Image>("Image_Avatar_CanvasCreateProfile");
            Assert.StartsWith("Avatar_Female_", avatar.sprite.name);
            int portrait = profile.PortraitIndex;
            game.Play("click Button_NextPortrait_CanvasCreateProfile");
            // Next raises the portrait index by one and wraps 32 back to 1: from 7 it gives 8,
            // from 32 it gives 1.
            Assert.Equal(portrait % 32 + 1, profile.PortraitIndex);
            // Previous undoes that step; switching to male shows the male sprite named with the
            // index in two digits, such as Avatar_Male_07.
            game.Play("click Button_PreviousPortrait_CanvasCreateProfile", "click ToggleRadio_GenderMale_CanvasCreateProfile");
            Assert.Equal($"Avatar_Male_{profile.PortraitIndex:00}", avatar.sprite.name);
            game.Play("click Button_Random_CanvasCreateProfile");
            string[] genders = { "Male", "Female", "Unknown" };
            // Random picks both gender and portrait; the sprite name follows from GenderIndex in
            // the order Male, Female, Unknown, so index 2 with portrait 5 gives Avatar_Unknown_05.
            Assert.Equal($"Avatar_{genders[(int)profile.GenderIndex]}_{profile.PortraitIndex:00}", avatar.sprite.name);

            game.Play("click Button_Create_CanvasCreateProfile", "wait 4");
            // A successful creation moves on to the download canvas.
            Assert.True(game.Saw("Text_StatusMessage_CanvasCreateProfile: \"Creation successful\""));
            Assert.True(Game.Find<Canvas>("Canvas_DownloadData").enabled);
        }

        [Fact]
        public void Download_fills_the_bar_and_loads_the_map()
        {
            using var game = new Game();
            game.SignUp("hank", "pw");
            game.CreateProfile("Hank", "Miller");
            // The first five fill values printed must come in exactly this order.
            var bar = game.Lines.Where(l => l.StartsWith("Image_BarLoading_Fill: fill")).Select(l => l.Split(' ').Last()).Take(5);
            Assert.Equal(new[] { "0.15", "0.25", "0.33", "0.45", "0.8" }, bar);
            // The map scene loads right after the bar reaches 0.45, so the 0.8 fill is printed
            // after the load.
            Assert.Equal("SceneManager: loaded FiefMap", game.Lines[game.Lines.IndexOf("Image_BarLoading_Fill: fill 0.45") + 1]);
            // The downloaded player data is held as an XML document on Backend_Data and has at
            // least four system nodes.
            Assert.True(Backend_Data.singleton.playerData_xmlDocument.SelectNodes("/game_data/system").Count >= 4);
        }

        [Fact]
        public void Fief_map_shows_the_systems_zooms_pans_and_plays_the_jukebox()
        {
            using var game = new Game();
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR"); // a decimal comma; the data has dots
            // The culture is put back in finally, so a failure here still leaves later tests with
            // the culture they started with.
            try { game.NewPlayerOnMap("ivan", "Petrov"); }
            finally { CultureInfo.CurrentCulture = culture; }
            var systems = Backend_Data.singleton.playerData_xmlDocument.SelectNodes("/game_data/system");
            // Each system node at position i becomes an object named System_i_name that carries
            // the node's x coordinate, and its label prints the name.
            for (int i = 0; i < systems.Count; i++)
            {
                string name = systems[i]["name"].InnerText;
                var planet = Game.Find<Planet>($"System_{i}_{name}");
                Assert.Equal(int.Parse(systems[i]["x_coordinate"].InnerText), planet.x_coordinate);
                Assert.True(game.Saw($"Canvas_SystemName_{i}_{name}: label \"{name}\""));
            }
            Assert.True(game.Saw("System_0_Home: light (0, 1, 0)"));
            var home = Game.Find<Planet>("System_0_Home");
            float turned = home.transform.eulerAngles.y;
            game.Play("wait 1");
            // The turn over one second is compared, to two decimal places, with a value derived
            // from the planet's length of day; with a 24-hour day it is -0.55 * 61 / 60, about
            // -0.56 degrees.
            Assert.Equal(-24f / home.length_of_day_hr * 0.55f * 61 / 60, home.transform.eulerAngles.y - turned, 2);

            // Reaching the map fills the bar, stops the title music, hides the start canvases and
            // background, and enlarges the window; the line is passed as the failure message.
            foreach (var line in new[] { "Image_BarLoading_Fill: fill 1", "AudioSource_Music: stop Music_Title", "Canvas_DownloadData: hidden", "Canvas_Footer: hidden", "StartSceneBackground: inactive", "Screen: 1920x1080 windowed" })
                Assert.True(game.Saw(line), line);

            var camera = Camera.main;
            // Scrolling up 10 brings the camera to a size of 70, and scrolling down 20 brings it
            // to 140.
            game.Play("scroll 10");
            Assert.Equal(70, camera.orthographicSize);
            game.Play("scroll -20");
            Assert.Equal(140, camera.orthographicSize);
            // Dragging with LeftAlt held pans the camera and sets the custom cursor; a first drag
            // of 20 leaves x between -100 and 0.
            game.Play("hold LeftAlt", "drag 20 0");
            Assert.True(game.Saw("Cursor: custom Texture_Cursor"));
            float x = camera.transform.position.x;
            Assert.True(x < 0 && x > -100);
            // A further drag of 40 leaves x exactly where it was.
            game.Play("drag 40 0");
            Assert.Equal(x, camera.transform.position.x);
            // Releasing LeftAlt restores the default cursor as the last printed line.
            game.Play("release LeftAlt");
            Assert.Equal("Cursor: default", game.Lines.Last());

            game.Play("wait 40");
            // Track numbers are the last two characters of each jukebox play line, and the next
            // track follows in a cycle of twelve, so 12 is followed by 1.
            var tracks = game.Lines.Where(l => l.StartsWith("AudioSource_Music: play AudioClip_Music_Medieval")).Select(l => int.Parse(l.Substring(l.Length - 2))).ToList();
            Assert.True(tracks.Count >= 2);
            Assert.Equal(tracks[0] % 12 + 1, tracks[1]);
        }

        [Fact]
        public void Main_menu_pauses_the_music_and_exits_or_logs_out()
        {
            using var game = new Game();
            game.NewPlayerOnMap("judy", "Brown");
            // Escape on the map opens the main menu, and the pause is printed just before the last
            // line.
            game.Play("wait 4", "key Escape");
            Assert.True(Game.Find<Canvas>("Canvas_MainMenu").enabled);
            Assert.StartsWith("AudioSource_Music: pause", game.Lines[game.Lines.Count - 2]);
            // A second Escape closes the menu and resumes the music.
            game.Play("key Escape");
            Assert.False(Game.Find<Canvas>("Canvas_MainMenu").enabled);
            Assert.StartsWith("AudioSource_Music: play", game.Lines.Last());
            // Exit shrinks the window back to the start size and then quits, as the last two lines
            // printed.
            game.Play("key Escape", "click Button_Exit_CanvasMainMenu", "wait 1");
            Assert.Equal(new[] { "Screen: 650x500 windowed", "Application: quit" }, game.Lines.TakeLast(2));

            using var remembered = game.Restart();
            // judy logs in again with Remember me ticked, which stores cookies.txt.
            remembered.Play("type InputField_Login_CanvasLogin judy", "type InputField_Password_CanvasLogin pw", "click ToggleSquare_RememberMe_CanvasLogin",
                "click Button_OK_CanvasDialogBoxOK", "click Button_Login_CanvasLogin", "wait 14");
            Assert.True(File.Exists(Path.Combine(game.Data, "cookies.txt")));
            remembered.Play("key Escape", "click Button_Logout_Canvas_MainMenu", "wait 1");
            Assert.False(File.Exists(Path.Combine(game.Data, "cookies.txt")));
            // A default of 1 is passed, so reading 0 shows that logout stored 0 rather than
            // leaving the key unset.
            Assert.Equal(0, PlayerPrefs.GetInt("Remember me", 1));
            Assert.True(Engine.HasQuit);
        }

        [Fact]
        public void Sounds_and_hover_feedback_follow_the_gates()
        {
            using var game = new Game();
            game.Play("hover Button_Signup_CanvasLogin");
            // Hovering plays the pointer-enter sound and swaps the border sprite.
            Assert.Contains("AudioSource_Button_PointerEnter: sound AudioClip_Button_PointerEnter", game.Lines);
            Assert.Contains("Image_ButtonSignup_Border_CanvasLogin: sprite Sprite_ButtonSignup_Border_PointerEnter_CanvasLogin", game.Lines);
            game.Play("leave Button_Signup_CanvasLogin", "type InputField_Login_CanvasLogin kim");
            Assert.True(game.Saw("AudioSource_InputField_KeyboardType: sound AudioClip_InputField_KeyboardType"));
            game.Play("click Button_Signup_CanvasLogin", "hover Button_Cancel_CanvasSignup", "leave Button_Cancel_CanvasSignup");
            Assert.Contains("AudioSource_Button_Press: sound AudioClip_Button_Press", game.Lines);
            // Once the sign-up canvas is shown, hovering over and leaving Cancel print no sound.
            Assert.DoesNotContain(game.After("Canvas_Signup: shown"), l => l.Contains("sound"));
            // While HTTP_active is set, hovering stays silent as well.
            Game.Find<Torberel_HTTP>("Torberel_HTTP").HTTP_active = true;
            game.Play("wait 0.2", "hover Button_Cancel_CanvasSignup", "leave Button_Cancel_CanvasSignup");
            Assert.DoesNotContain(game.After("Canvas_Signup: shown"), l => l.Contains("sound"));
            Game.Find<Torberel_HTTP>("Torberel_HTTP").HTTP_active = false;
            // Clearing HTTP_active lets the next hover play its sound.
            game.Play("hover Button_Cancel_CanvasSignup");
            Assert.Contains("AudioSource_Button_PointerEnter: sound AudioClip_Button_PointerEnter", game.After("Canvas_Signup: shown"));

            game.Play("click Button_Cancel_CanvasSignup", "type InputField_Login_CanvasLogin kim", "type InputField_Password_CanvasLogin pw",
                "click ToggleSquare_RememberMe_CanvasLogin");
            // Ticking Remember me ends with the attention sound.
            Assert.Equal("AudioSource_Notification_Attention: sound AudioClip_Notification_Attention", game.Lines.Last());
            game.Play("click Button_OK_CanvasDialogBoxOK", "click Button_Login_CanvasLogin", "wait 4");
            // kim has no account on this new server, so the log-in fails and the warning sound
            // follows the waiting message.
            Assert.Contains("AudioSource_Notification_Warning: sound AudioClip_Notification_Warning", game.After("Text_StatusMessage_CanvasLogin: \"Logging in. Please wait...\""));
        }

        [Fact]
        public void Developer_mode_submits_with_Enter_and_keeps_the_download()
        {
            using var first = new Game();
            first.NewPlayerOnMap("lena", "Berg");
            using var game = first.Restart();
            // The mode is switched to dev in the new run before logging in.
            Backend.singleton.dev_or_prod = "dev";
            // Return submits the login form without the button being clicked.
            game.Play("type InputField_Login_CanvasLogin lena", "type InputField_Password_CanvasLogin pw", "key Return", "wait 8");
            Assert.True(game.Saw("Text_StatusMessage_CanvasLogin: \"Portal login successful\""));
            // In dev mode the downloaded data is written to player_data.xml in the data folder.
            string saved = File.ReadAllText(Path.Combine(first.Data, "player_data.xml"));
            Assert.Contains("<name>Home</name>", saved);
            game.Play("wait 6");
            // At least 45 frames pass between the 0.33 and 0.45 fills.
            Assert.True(game.FrameOf("Image_BarLoading_Fill: fill 0.45") - game.FrameOf("Image_BarLoading_Fill: fill 0.33") >= 45);
            Assert.True(game.Saw("SceneManager: loaded FiefMap"));

            // The in-memory data is replaced with an empty document and the map is reloaded, yet
            // System_0_Home is still built.
            Backend_Data.singleton.LoadXML_PlayerDownload("<game_data/>");
            Engine.LoadScene("FiefMap");
            game.Play("wait 1");
            Assert.NotNull(Game.Find<Planet>("System_0_Home"));
        }
    }
}
