/*
 * Checks single rules beneath the jobs. Text validation is called directly on
 * Backend_Client_ValidateText, the session is saved and read back, and Torberel_HTTP is shown
 * turning statuses and lost connections into errors. Other tests cover the paths taken when the
 * server is gone, forgets a session, or refuses an e-mail or a name. Tests set fields on live
 * components or singletons found in a running Game, then call methods or play actions against
 * them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The rules, branches and error paths the jobs rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void Validation_rules_of_the_start_screens()
        {
            using var game = new Game();
            var validate = Game.Find<Backend_Client_ValidateText>("Backend_Client_ValidateText");
            var account = Backend_Account.singleton;
            // Letters beyond ASCII and the characters @ . + - _ pass, and so does an empty login;
            // spaces, other punctuation and a trailing newline fail.
            foreach (var (login, valid) in new[] { ("anna.b+1@x-y_z", true), ("jösé", true), ("", true), ("an na", false), ("anna!", false), ("anna\n", false) })
            {
                account.username = login;
                Assert.Equal(valid, validate.Username());
            }
            // Empty passwords fail both checks, so two empty fields do not count as matching; a
            // match needs password2 to equal a non-empty password.
            account.password = ""; account.password2 = "";
            Assert.False(validate.PasswordSingle());
            Assert.False(validate.PasswordsMatch());
            account.password = "pw";
            Assert.True(validate.PasswordSingle());
            Assert.False(validate.PasswordsMatch());
            account.password2 = "pw";
            Assert.True(validate.PasswordsMatch());
            // An empty e-mail passes, while a domain without a dot or an address with a space
            // fails.
            Assert.True(validate.EmailAddress(""));
            Assert.True(validate.EmailAddress("a@b.co"));
            Assert.False(validate.EmailAddress("a@b"));
            Assert.False(validate.EmailAddress("a b@c.de"));
            // A name must be a single word of letters, accents allowed; first and last names take
            // up to 20 characters and the combo up to 30, each checked on both sides of the limit.
            Assert.True(validate.FirstAndLastName("Émile", "first"));
            Assert.False(validate.FirstAndLastName("Anne Marie", "first"));
            Assert.False(validate.FirstAndLastName("Anna1", "last"));
            Assert.True(validate.FirstAndLastName(new string('a', 20), "last"));
            Assert.False(validate.FirstAndLastName(new string('a', 21), "last"));
            Assert.True(validate.FirstAndLastName(new string('a', 30), "combo"));
            Assert.False(validate.FirstAndLastName(new string('a', 31), "combo"));
        }

        [Fact]
        public void A_new_Backend_Account_reads_the_saved_session_back()
        {
            using var game = new Game();
            var account = Backend_Account.singleton;
            // SaveCookies writes the username and both session ids; the restart builds a new
            // Backend_Account that reads them back from the shared folder.
            account.username = "mia"; account.portal_session_id = "sessionid=p1"; account.jalrolio_session_id = "sessionid=j1";
            account.SaveCookies();
            using var again = game.Restart();
            Assert.NotSame(account, Backend_Account.singleton);
            Assert.Equal(("mia", "sessionid=p1", "sessionid=j1"), (Backend_Account.singleton.username, Backend_Account.singleton.portal_session_id, Backend_Account.singleton.jalrolio_session_id));
        }

        [Fact]
        public void Torberel_HTTP_maps_403_no_server_and_other_statuses_to_errors()
        {
            using var game = new Game();
            var http = Game.Find<Torberel_HTTP>("Torberel_HTTP");
            // Each callback records its error flag, in the order the requests finish.
            var results = new List<bool>();
            var form = new WWWForm();
            form.AddField("csrfmiddlewaretoken", "forged");
            // A login post with a forged CSRF token, a port with nothing listening, a missing page
            // and a plain login page; only the last should succeed.
            var requests = new[]
            {
                new WWW(game.Server.PortalUrl + "/accounts/login/", form.data, form.headers),
                new WWW("http://127.0.0.1:" + Game.FreePort() + "/accounts/login/"),
                new WWW(game.Server.PortalUrl + "/no/such/page/"),
                new WWW(game.Server.PortalUrl + "/accounts/login/"),
            };
            foreach (var request in requests)
            {
                http.StartCoroutine(http.HTTP_Request(request, (response, error) => results.Add(error)));
                // A wait of 1.1 seconds lets each request finish before the next one starts.
                game.Play("wait 1.1");
            }
            Assert.Equal(new[] { true, true, true, false }, results);
            // Errors leave a message on the login status and play one warning sound each, three in
            // all.
            Assert.Equal("Server temporarily unavailable", game.Status("CanvasLogin"));
            Assert.Equal(3, game.Lines.Count(l => l == "AudioSource_Notification_Warning: sound AudioClip_Notification_Warning"));

            // A request that gets no answer lets the frames go on until it ends.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            var hanging = new WWW("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/");
            http.StartCoroutine(http.HTTP_Request(hanging, (response, error) => results.Add(error)));
            // After 1.2 seconds the request is still open: the count stays at 4 while frames keep
            // running.
            game.Play("wait 1.2");
            Assert.Equal(4, results.Count);
            // Stopping the listener drops the connection, and the request ends with an error
            // within 0.2 seconds.
            silent.Stop();
            game.Play("wait 0.2");
            Assert.True(results[4]);
        }

        [Fact]
        public void Log_in_with_the_server_down_unlocks_the_screen()
        {
            // Creating and then disposing the server gives addresses with nothing behind them.
            var server = new StandInServer(Game.FreePort(), Game.FreePort());
            server.Dispose();
            using var game = new Game(server);
            game.LogIn("nina", "pw");
            Assert.Equal("Server temporarily unavailable", game.Status("CanvasLogin"));
            // The failure clears HTTP_active and the Login button is enabled again.
            Assert.False(Game.Find<Torberel_HTTP>("Torberel_HTTP").HTTP_active);
            Assert.True(Game.Find<Button>("Button_Login_CanvasLogin").enabled);
        }

        [Fact]
        public void A_remembered_session_the_server_no_longer_knows_unticks_remember_me()
        {
            using var first = new Game();
            first.SignUp("olga", "pw");
            using var second = first.Restart();
            second.Play("type InputField_Login_CanvasLogin olga", "type InputField_Password_CanvasLogin pw", "click ToggleSquare_RememberMe_CanvasLogin",
                "click Button_OK_CanvasDialogBoxOK", "click Button_Login_CanvasLogin", "wait 8");
            Assert.True(File.Exists(Path.Combine(first.Data, "cookies.txt")));
            // A new server knows none of the sessions saved in cookies.txt, and the third run uses
            // the old data folder, so it tries them at start.
            using var server = new StandInServer(Game.FreePort(), Game.FreePort());
            using var third = new Game(server, first.Data);
            third.Play("wait 4");
            Assert.Equal("Unable to log in. Please try again", third.Status("CanvasLogin"));
            // The refused session unticks Remember me, deletes the file, stores 0 and unlocks the
            // login field.
            Assert.False(Game.Find<Toggle>("ToggleSquare_RememberMe_CanvasLogin").isOn);
            Assert.False(File.Exists(Path.Combine(first.Data, "cookies.txt")));
            Assert.Equal(0, PlayerPrefs.GetInt("Remember me"));
            Assert.True(Game.Find<InputField>("InputField_Login_CanvasLogin").interactable);
        }

        [Fact]
        public void A_refused_email_shows_the_dialog_and_sign_up_goes_on_without_it()
        {
            using var game = new Game();
            game.SignUp("paul", "pw", "paul@mail.x");
            // The server refuses this address, and the OK dialog says so.
            Assert.Equal("E-mail not accepted by the server. Press OK to continue without it", Game.Find<Text>("Text_Message_CanvasDialogBoxOK").text);
            Assert.True(Game.Find<Canvas>("Canvas_DialogBoxOK").enabled);
            // OK clears the e-mail field, and sign-up carries on to profile creation.
            game.Play("click Button_OK_CanvasDialogBoxOK", "wait 8");
            Assert.Equal("", Game.Find<InputField>("InputField_Email_CanvasSignup").text);
            Assert.True(Game.Find<Canvas>("Canvas_CreateProfile").enabled);
        }

        [Fact]
        public void Profile_refusals_show_their_messages()
        {
            using var game = new Game();
            // quinn takes the last name Taken for rosa to run into.
            game.NewPlayerOnMap("quinn", "Taken");
            using var other = game.Restart();
            other.SignUp("rosa", "pw");
            other.CreateProfile("Rosa", "taken");
            // Lower-case input is refused as the same name, and Create is usable again after the
            // refusal.
            Assert.Equal("Last name not available. Please try again", other.Status("CanvasCreateProfile"));
            Assert.True(Game.Find<Button>("Button_Create_CanvasCreateProfile").enabled);
            other.Play("type InputField_LastName_CanvasCreateProfile Admin", "click Button_Create_CanvasCreateProfile", "wait 4");
            // Admin is refused with a different message.
            Assert.Equal("Name(s) not allowed. Please try again", other.Status("CanvasCreateProfile"));
        }

        [Fact]
        public void Portraits_wrap_around_at_both_ends()
        {
            using var game = new Game();
            game.SignUp("sam", "pw");
            var profile = Game.Find<Canvas_CreateProfile>("Canvas_CreateProfile");
            // Male is the gender selected when its portrait index is set to 38.
            game.Play("click ToggleRadio_GenderUnknown_CanvasCreateProfile", "click ToggleRadio_GenderMale_CanvasCreateProfile");
            profile.PortraitIndex_Male = 38;
            game.Play("click Button_NextPortrait_CanvasCreateProfile");
            var avatar = Game.Find<Image>("Image_Avatar_CanvasCreateProfile");
            // Next from 38 wraps to 01, and Previous from 01 wraps back to 38, so the male set
            // ends at 38 in both directions.
            Assert.Equal("Avatar_Male_01", avatar.sprite.name);
            game.Play("click Button_PreviousPortrait_CanvasCreateProfile");
            Assert.Equal("Avatar_Male_38", avatar.sprite.name);
        }
    }
}
