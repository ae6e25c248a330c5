/*
 * Drives the game in tests. Game starts one run with Player.Start, points the static Engine.Output
 * at its own Lines list, and replays scripted actions through Player.Do and Engine frames.
 * CsrfRotatingSite sits between the game and a site of the StandInServer as a forwarding proxy. A
 * Game either creates a server on two free ports and a temporary data folder, or borrows them.
 * Restart borrows both, so a later run sees the accounts and files of the earlier one. Since
 * Engine.Output is static, only the newest Game collects lines, and test parallelization is turned
 * off for the whole assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Example;
using Server;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>One run of the game, as the start joins it, against a stand-in server on free ports;
    /// frames are stepped at full speed and the printed lines collected.</summary>
    public sealed class Game : IDisposable
    {
        public readonly StandInServer Server;
        public readonly string Data;
        public readonly List<string> Lines = new List<string>();
        /// <summary>
        /// Holds Engine.FrameCount at the moment each entry of Lines was printed, at the same
        /// index, so FrameOf can pair a line with its frame.
        /// </summary>
        readonly List<long> frames = new List<long>();
        /// <summary>
        /// True when this Game made the server or data folder itself; Dispose tears down only what
        /// it owns, so a restarted Game leaves them to the Game that made them.
        /// </summary>
        readonly bool ownServer, ownData;

        public Game(StandInServer server = null, string data = null, string portal = null)
        {
            ownServer = server == null;
            ownData = data == null;
            Server = server ?? new StandInServer(FreePort(), FreePort());
            Data = data ?? Directory.CreateTempSubdirectory("game").FullName;
            // Replaces any earlier Game's collector; the line and the frame are added together to
            // keep both lists the same length.
            Engine.Output = line => { Lines.Add(line); frames.Add(Engine.FrameCount); };
            // The portal argument lets a test send Portal traffic to another address, such as a
            // CsrfRotatingSite, while Jalrolio still goes straight to the server.
            Player.Start(portal ?? Server.PortalUrl, Server.JalrolioUrl, Data);
        }

        /// <summary>The same data folder and server, started again.</summary>
        public Game Restart() => new Game(Server, Data);

        public void Play(params string[] actions)
        {
            foreach (var action in actions)
            {
                // Whatever Player.Do returns for the action is run as seconds of frames by
                // Engine.RunSeconds, and then one more frame is stepped before the next action.
                Engine.RunSeconds(Player.Do(action));
                Engine.Frame();
            }
        }

        public bool Saw(string line) => Lines.Contains(line);
        /// <summary>
        /// Uses the first occurrence of the line; if the line was never printed, IndexOf gives -1
        /// and the list index throws.
        /// </summary>
        public long FrameOf(string line) => frames[Lines.IndexOf(line)];
        /// <summary>
        /// Takes everything printed after the last occurrence of the line; if it never appeared,
        /// LastIndexOf gives -1 and the whole list is returned.
        /// </summary>
        public List<string> After(string line) => Lines.Skip(Lines.LastIndexOf(line) + 1).ToList();
        /// <summary>
        /// Gives null when no object of that name exists, through the null-conditional call.
        /// </summary>
        public static T Find<T>(string name) where T : class => GameObject.Find(name)?.GetComponent<T>();
        public string Status(string canvas) => Find<UnityEngine.UI.Text>("Text_StatusMessage_" + canvas).text;

        public void SignUp(string login, string password, string email = "")
        {
            Play("click Button_Signup_CanvasLogin", "type InputField_Login_CanvasSignup " + login,
                "type InputField_Password1_CanvasSignup " + password, "type InputField_Password2_CanvasSignup " + password);
            // The e-mail field is typed only when an address is given, so the default leaves it
            // untouched.
            if (email != "") Play("type InputField_Email_CanvasSignup " + email);
            Play("click Button_Signup_CanvasSignup", "wait 16");
        }

        public void CreateProfile(string first, string last)
        {
            Play("type InputField_FirstName_CanvasCreateProfile " + first, "type InputField_LastName_CanvasCreateProfile " + last,
                "click Button_Create_CanvasCreateProfile", "wait 6");
        }

        public void LogIn(string login, string password)
        {
            Play("type InputField_Login_CanvasLogin " + login, "type InputField_Password_CanvasLogin " + password,
                "click Button_Login_CanvasLogin", "wait 8");
        }

        /// <summary>A new player with a family, on the map, and the game quit.</summary>
        public void NewPlayerOnMap(string login, string family)
        {
            SignUp(login, "pw");
            CreateProfile("Anna", family);
            Play("wait 6");
        }

        /// <summary>
        /// Binding to port 0 lets the system pick a free loopback port, which is read back and
        /// released for the caller to use.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // Restores console printing so that lines printed after this Game ends no longer go
            // into its list.
            Engine.Output = Console.WriteLine;
            if (ownServer) Server.Dispose();
            if (ownData) Directory.Delete(Data, true);
        }
    }

    /// <summary>Passes requests on to a site of the stand-in server and, as Django does when it logs a
    /// user in, sets a new csrftoken cookie ahead of each sessionid cookie of the replies; keeps the
    /// Cookie headers sent to its /gateway/.</summary>
    public sealed class CsrfRotatingSite : IDisposable
    {
        /// <summary>
        /// One client serves every instance; redirects are not followed and cookies are not kept,
        /// so each status and Set-Cookie reaches the game as the site sent it.
        /// </summary>
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { AllowAutoRedirect = false, UseCookies = false });
        readonly HttpListener listener = new HttpListener();
        public readonly string Url = "http://127.0.0.1:" + Game.FreePort();
        public readonly List<string> GatewayCookies = new List<string>();

        public CsrfRotatingSite(string site)
        {
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            // Requests are handled one after another on a background task for as long as the
            // listener is listening.
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    // RawUrl keeps the path and query, so the same resource is asked of the target
                    // site.
                    var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), site + context.Request.RawUrl);
                    if (context.Request.HasEntityBody)
                    {
                        request.Content = new StreamContent(context.Request.InputStream);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", context.Request.ContentType);
                    }
                    // The game's own Cookie header is passed through untouched.
                    string cookie = context.Request.Headers["Cookie"];
                    if (cookie != null) request.Headers.TryAddWithoutValidation("Cookie", cookie);
                    // The header is recorded as sent, and is null when the game sent no cookie;
                    // additions from this loop are made under the lock.
                    if (context.Request.Url.AbsolutePath == "/gateway/") lock (GatewayCookies) GatewayCookies.Add(cookie);
                    using var reply = await client.SendAsync(request);
                    context.Response.StatusCode = (int)reply.StatusCode;
                    foreach (var set in reply.Headers.TryGetValues("Set-Cookie", out var sets) ? sets : Array.Empty<string>())
                    {
                        // A sessionid cookie gets a csrftoken of 64 'r' characters added ahead of
                        // it, with the attributes copied from the session cookie's first semicolon
                        // on; the original cookie then follows unchanged.
                        if (set.StartsWith("sessionid=")) context.Response.Headers.Add("Set-Cookie", "csrftoken=" + new string('r', 64) + set.Substring(set.IndexOf(';')));
                        context.Response.Headers.Add("Set-Cookie", set);
                    }
                    byte[] body = await reply.Content.ReadAsByteArrayAsync();
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
        }

        /// <summary>
        /// Closing the listener ends the accept loop.
        /// </summary>
        public void Dispose() => listener.Close();
    }
}
