// Stand-in for the game's two web servers: the Portal (accounts, Django-style forms) and Jalrolio
// (the game site, entered by single sign-on from the Portal). Neither server is here; this one
// program answers what the client scripts ask of them, in memory, on 127.0.0.1 only.
// Run: dotnet run --project stubs/Server -- [PORTAL_PORT JALROLIO_PORT]   (defaults 8000 8001)
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace Server
{
    public sealed class StandInServer : IDisposable
    {
        public readonly string PortalUrl, JalrolioUrl;
        readonly HttpListener portal = new HttpListener(), jalrolio = new HttpListener();
        readonly object gate = new object();
        readonly System.Random dice = new System.Random();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> portalSessions = new Dictionary<string, Account>(), jalrolioSessions = new Dictionary<string, Account>(), portalTokens = new Dictionary<string, Account>();
        static readonly string[] Skins = { "Planet_Desert", "Planet_Ice", "Planet_Ocean", "Planet_Terran" };
        static readonly string[] Reserved = { "admin", "administrator", "moderator", "portal", "jalrolio" };

        class Account { public string Name, Password, Email = ""; public Profile Profile; }
        class Profile { public string FirstName, Surname; public int Gender, Portrait; public List<XElement> Fief; }
        class Request { public string Method, Path; public NameValueCollection Query, Form; public Dictionary<string, string> Cookies; }
        class Reply { public int Status = 200; public string Body = "", Cookie, Location; }

        public static void Main(string[] args)
        {
            int portalPort = args.Length > 0 ? int.Parse(args[0]) : 8000, jalrolioPort = args.Length > 1 ? int.Parse(args[1]) : 8001;
            using var server = new StandInServer(portalPort, jalrolioPort);
            Console.WriteLine("Portal: " + server.PortalUrl);
            Console.WriteLine("Jalrolio: " + server.JalrolioUrl);
            Thread.Sleep(Timeout.Infinite);
        }

        public StandInServer(int portalPort, int jalrolioPort)
        {
            PortalUrl = "http://127.0.0.1:" + portalPort;
            JalrolioUrl = "http://127.0.0.1:" + jalrolioPort;
            Listen(portal, PortalUrl, Portal);
            Listen(jalrolio, JalrolioUrl, Jalrolio);
        }

        public void Dispose()
        {
            portal.Close();
            jalrolio.Close();
        }

        void Listen(HttpListener listener, string url, Func<Request, Reply> site)
        {
            listener.Prefixes.Add(url + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    try { Answer(context, site); } catch (Exception e) { Console.Error.WriteLine(e); }
                }
            }) { IsBackground = true }.Start();
        }

        static void Answer(HttpListenerContext context, Func<Request, Reply> site)
        {
            var http = context.Request;
            string body = new StreamReader(http.InputStream, Encoding.UTF8).ReadToEnd();
            var cookies = new Dictionary<string, string>();
            foreach (var pair in (http.Headers["Cookie"] ?? "").Split(';').Where(p => p.Contains('=')))
                cookies.TryAdd(pair.Substring(0, pair.IndexOf('=')).Trim(), pair.Substring(pair.IndexOf('=') + 1).Trim());
            var request = new Request { Method = http.HttpMethod, Path = http.Url.AbsolutePath, Query = http.QueryString, Form = HttpUtility.ParseQueryString(http.HttpMethod == "POST" ? body : ""), Cookies = cookies };
            // Here a POST passes only when csrfmiddlewaretoken equals the csrftoken cookie
            // exactly, and a failure's body is just this sentence. Django's CsrfViewMiddleware
            // also accepts a masked token that unmasks to the cookie's secret, and answers with a
            // full HTML page.
            var reply = request.Method == "POST" && (request.Form["csrfmiddlewaretoken"] == null || request.Form["csrfmiddlewaretoken"] != cookies.GetValueOrDefault("csrftoken"))
                ? new Reply { Status = 403, Body = "CSRF verification failed. Request aborted." }
                : site(request);
            var response = context.Response;
            response.StatusCode = reply.Status;
            if (reply.Cookie != null)
                response.Headers.Add("Set-Cookie", reply.Cookie + "; expires=" + DateTime.UtcNow.AddSeconds(31449600).ToString("R") + "; Max-Age=31449600; Path=/");
            if (reply.Location != null) response.RedirectLocation = reply.Location;
            byte[] bytes = Encoding.UTF8.GetBytes(reply.Body);
            response.ContentType = "text/html; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        static string NewToken(int length)
        {
            const string letters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            return new string(Enumerable.Range(0, length).Select(_ => letters[RandomNumberGenerator.GetInt32(letters.Length)]).ToArray());
        }

        static Reply Form(string body = "<form method=\"post\"></form>") => new Reply { Body = body, Cookie = "csrftoken=" + NewToken(64) };
        static Reply Refuse(string reason) => Form("<ul class=\"errorlist\"><li>" + reason + "</li></ul>");
        static Reply LoginRequired() => new Reply { Status = 302, Location = "/accounts/login/" };

        Reply SignIn(Dictionary<string, Account> sessions, Account account, string body)
        {
            string id = NewToken(32);
            sessions[id] = account;
            return new Reply { Body = body, Cookie = "sessionid=" + id };
        }

        Reply Portal(Request request)
        {
            lock (gate)
            {
                var form = request.Form;
                if (request.Method == "GET")
                    return request.Path is "/accounts/login/" or "/accounts/registration/" or "/accounts/contact_details/registration/" ? Form() : new Reply { Status = 404 };
                switch (request.Path)
                {
                    case "/accounts/login/":
                        if (accounts.TryGetValue(form["username"] ?? "", out var known) && known.Password == form["password"])
                            return SignIn(portalSessions, known, "Logged in as " + known.Name);
                        return Refuse("Please enter a correct username and password. Note that both fields may be case-sensitive.");
                    case "/accounts/registration/":
                        string name = form["username"] ?? "";
                        if (!Regex.IsMatch(name, @"^[A-Za-z0-9@.+_-]+\z")) return Refuse("This value may contain only letters, numbers and @/./+/-/_ characters.");
                        if (accounts.ContainsKey(name)) return Refuse("A user with that username already exists.");
                        if (form["password1"] != form["password2"]) return Refuse("The two password fields didn't match.");
                        var account = accounts[name] = new Account { Name = name, Password = form["password1"] };
                        return SignIn(portalSessions, account, "Account created for " + name);
                }
                if (!portalSessions.TryGetValue(request.Cookies.GetValueOrDefault("sessionid") ?? "", out var user)) return LoginRequired();
                switch (request.Path)
                {
                    case "/gateway/":
                        string token = NewToken(40);
                        portalTokens[token] = user;
                        return new Reply { Body = JalrolioUrl + "/jalrolio/gateway/?portal_token=" + token };
                    case "/accounts/contact_details/registration/":
                        string email = form["email"] ?? "";
                        if (!Regex.IsMatch(email, @"^[A-Za-z0-9._%+-]+@([A-Za-z0-9-]+\.)+[A-Za-z]{2,}\z")) return Refuse("Enter a valid email address.");
                        if (accounts.Values.Any(a => a != user && string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase))) return Refuse("This email address is already in use.");
                        user.Email = email;
                        return new Reply { Body = "Contact details saved" };
                }
                return new Reply { Status = 404 };
            }
        }

        Reply Jalrolio(Request request)
        {
            lock (gate)
            {
                if (request.Method == "GET")
                    return request.Path is "/accounts/login/" or "/jalrolio/family_profile/create/site/" ? Form() : new Reply { Status = 404 };
                string session = request.Cookies.GetValueOrDefault("sessionid") ?? "";
                if (request.Path == "/jalrolio/gateway/")
                {
                    string token = request.Query["portal_token"];
                    Account account;
                    if (token != null ? !portalTokens.Remove(token, out account) : !jalrolioSessions.Remove(session, out account)) return LoginRequired();
                    var steps = new List<string>();
                    if (account.Email == "") steps.Add(PortalUrl + "/accounts/contact_details/registration/");
                    steps.Add(JalrolioUrl + (account.Profile == null ? "/jalrolio/family_profile/create/site/" : "/jalrolio/download/unity/"));
                    return SignIn(jalrolioSessions, account, string.Join("\n", steps));
                }
                if (!jalrolioSessions.TryGetValue(session, out var user)) return LoginRequired();
                switch (request.Path)
                {
                    case "/jalrolio/family_profile/create/":
                        string refusal = CheckName(request.Form["firstname"], "first name", "First name") ?? CheckName(request.Form["surname"], "family name", "Family name");
                        if (refusal == null && accounts.Values.Any(a => a != user && string.Equals(a.Profile?.Surname, request.Form["surname"], StringComparison.OrdinalIgnoreCase)))
                            refusal = "This family name is already taken";
                        if (refusal == null && !int.TryParse(request.Form["portrait_index"], out _)) refusal = "Portrait index missing";
                        if (refusal != null) return Refuse(refusal);
                        int.TryParse(request.Form["gender"], out int gender);
                        user.Profile = new Profile { FirstName = request.Form["firstname"], Surname = request.Form["surname"], Gender = gender, Portrait = int.Parse(request.Form["portrait_index"]), Fief = MakeFief() };
                        return new Reply { Body = "Family profile created\n" + JalrolioUrl + "/jalrolio/download/unity/" };
                    case "/jalrolio/download/unity/":
                        return new Reply { Body = new XElement("game_data", user.Profile?.Fief ?? new List<XElement>()).ToString(SaveOptions.DisableFormatting) };
                }
                return new Reply { Status = 404 };
            }
        }

        static string CheckName(string name, string what, string What)
        {
            if (string.IsNullOrEmpty(name)) return "You must enter a " + what;
            if (name.Length > 20) return What + " is too long";
            if (!name.All(char.IsLetter)) return What + " can only contain letters with no spaces";
            if (Reserved.Contains(name.ToLowerInvariant())) return "This " + what + " is not allowed";
            return null;
        }

        /// <summary>A Home system at the centre and three to five others around it.</summary>
        List<XElement> MakeFief()
        {
            string[] syllables = { "ka", "lor", "ven", "dra", "mi", "tas", "or", "bel", "sun", "rhe" };
            var fief = new List<XElement>();
            int count = dice.Next(4, 7);
            for (int i = 0; i < count; i++)
            {
                bool home = i == 0;
                string name = home ? "Home" : string.Concat(Enumerable.Range(0, dice.Next(2, 4)).Select(_ => syllables[dice.Next(syllables.Length)]));
                fief.Add(new XElement("system",
                    new XElement("name", char.ToUpper(name[0]) + name.Substring(1)),
                    new XElement("system_type", home ? "Home" : "Colony"),
                    new XElement("land_cover_skin", home ? "Planet_Terran" : Skins[dice.Next(Skins.Length)]),
                    new XElement("x_coordinate", home ? 0 : dice.Next(-90, 91)),
                    new XElement("y_coordinate", home ? 0 : dice.Next(-90, 91)),
                    new XElement("habitability_index", home ? "1.0" : dice.Next(3) == 0 ? "?" : (dice.Next(1, 100) / 100.0).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)),
                    new XElement("length_of_day", dice.Next(8, 41)),
                    new XElement("axial_tilt", dice.Next(0, 46))));
            }
            return fief;
        }
    }
}
