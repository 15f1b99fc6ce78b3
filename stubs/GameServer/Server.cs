// Stand-in for the game's server, which is not rebuilt: an HttpListener on 127.0.0.1 on a free port,
// started in-process by the start program and the tests. It answers only what the client calls: the
// OAuth steps (temporary token, authorize, token), the login that opens a session and hands over the
// profile, the metadata (the shipped data_bootstrap.json), the requests the game sends through
// SessionManager and the asset downloads (asset bundles and images, see Server.Assets.cs).
// Every answer is computed from the request, the in-memory player records and the shipped game data.
// Game answers are JSON {"result": {..., "user": ...}, "error": null | {"id": <ErrorId>, "message"}};
// a request without the LCD token gets 401.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public partial class Server : IDisposable
    {
        const string LCD_TOKEN_HEADER = "X-LCD-Token";
        const string SESSION_HEADER = "X-Session-Id";
        const string FORM = "application/x-www-form-urlencoded";

        // The game's ErrorId numbers that answers use.
        const int MetadataValueNotFound = 3;
        const int NotEnoughCurrency = 5;
        const int NotEnoughCurrency_Gems = 6;
        const int NotEnoughCurrency_Gold = 7;
        const int NotEnoughCurrency_Stamina = 8;
        const int NotEnoughReserveSpace = 9;
        const int MissingParameterError = 10;
        const int UnexpectedError = 11;
        const int Authentification = 17;
        const int BankError_Disabled = 18;
        const int Session_NotLoggedIn = 26;
        const int Session_OauthTokenNoMatch = 27;

        readonly HttpListener listener = new HttpListener();
        readonly GameData data;
        readonly Random random = new Random();
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly Dictionary<string, string[]> temporaryTokens = new Dictionary<string, string[]>();
        readonly Dictionary<string, Func<Player, JsonObject, JsonObject>> routes;
        Thread thread;
        int counter;

        /// <summary>The game data is StreamingAssets/data_bootstrap.json beside the program.</summary>
        public Server()
        {
            data = new GameData(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "data_bootstrap.json"));
            routes = Routes();
        }

        /// <summary>http://127.0.0.1:port, without a trailing slash.</summary>
        public string Url { get; private set; }

        /// <summary>Milliseconds the server's clock runs ahead of the machine's; a host moves it on to let game time pass.</summary>
        public long ClockAhead { get; set; }

        public Server Start()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
            return this;
        }

        public void Dispose()
        {
            if (listener.IsListening)
                listener.Stop();
            listener.Close();
        }

        /// <summary>Requests are answered one at a time, in the order they come.</summary>
        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    try
                    {
                        Write(context, 500, "text/plain", e.ToString());
                    }
                    catch (Exception)
                    {
                        // The client is gone (or the server stopping): nobody to answer.
                    }
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();

            if (path.StartsWith("/OAuth/", StringComparison.Ordinal))
            {
                OAuth(context, path, body);
                return;
            }

            if (path.StartsWith("/DownloadContent/", StringComparison.Ordinal) || path.StartsWith("/images/", StringComparison.Ordinal))
            {
                Asset(context, path);
                return;
            }

            Func<Player, JsonObject, JsonObject> endpoint;
            if (!routes.TryGetValue(path, out endpoint))
            {
                Write(context, 404, "text/plain", "not found: " + path);
                return;
            }
            if (string.IsNullOrEmpty(request.Headers[LCD_TOKEN_HEADER]))
            {
                WriteJson(context, 401, Answer(null, Authentification, "no LCD token"));
                return;
            }
            Player player = Signed(request.Headers["Authorization"]);
            if (player == null)
            {
                WriteJson(context, 200, Answer(null, Session_OauthTokenNoMatch, "unknown OAuth token"));
                return;
            }
            if (path != "/api/login" && !path.StartsWith("/api/metadata", StringComparison.Ordinal) && request.Headers[SESSION_HEADER] != player.session)
            {
                WriteJson(context, 200, Answer(null, Session_NotLoggedIn, "no session"));
                return;
            }

            JsonObject answer;
            try
            {
                answer = Answer(endpoint(player, ParseJson(body)), 0, null);
            }
            catch (GameError e)
            {
                answer = Answer(null, e.id, e.Message);
            }
            WriteJson(context, 200, answer);
        }

        /// <summary>A game error answer: the request changes nothing.</summary>
        class GameError : Exception
        {
            public readonly int id;

            public GameError(int id, string message) : base(message)
            {
                this.id = id;
            }
        }

        static JsonObject Answer(JsonObject result, int errorId, string message)
        {
            if (result != null && !result.ContainsKey("user"))
                result["user"] = null;
            return new JsonObject
            {
                ["result"] = result,
                ["error"] = errorId == 0 ? null : new JsonObject { ["id"] = errorId, ["message"] = message },
            };
        }

        static void WriteJson(HttpListenerContext context, int status, JsonObject answer)
        {
            Write(context, status, "application/json; charset=utf-8", answer.ToJsonString());
        }

        static void Write(HttpListenerContext context, int status, string contentType, string text)
        {
            Write(context, status, contentType, Encoding.UTF8.GetBytes(text));
        }

        static void Write(HttpListenerContext context, int status, string contentType, byte[] bytes)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static JsonObject ParseJson(string body)
        {
            return string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body).AsObject();
        }

        string NewId(string prefix)
        {
            return prefix + Interlocked.Increment(ref counter);
        }

        long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ClockAhead;
        }

        // ---- OAuth 1.0a with PLAINTEXT signatures; the token secret part of the signature is checked.

        void OAuth(HttpListenerContext context, string path, string body)
        {
            Dictionary<string, string> oauth = OAuthFields(context.Request.Headers["Authorization"]);
            switch (path)
            {
            case "/OAuth/request_temp_token":
            {
                string token = NewId("t");
                string secret = Guid.NewGuid().ToString("N");
                temporaryTokens[token] = new[] { secret, null, null };
                WriteForm(context, 200, "oauth_token=" + token + "&oauth_token_secret=" + secret);
                return;
            }
            case "/OAuth/authorize":
            {
                Dictionary<string, string> form = Form(body);
                string token;
                string[] temporary;
                string userId;
                // OAuth 1.0a has the user approve the temporary token at the provider, which then
                // sends the verifier to the consumer's callback or shows it to the user. In this
                // stub, approval is just the user_id field of the posted form, an unknown id gets
                // a new player on the spot, and the verifier comes back in the response body.
                if (!form.TryGetValue("oauth_token", out token) || !temporaryTokens.TryGetValue(token, out temporary)
                    || !form.TryGetValue("user_id", out userId) || userId.Length == 0)
                {
                    WriteForm(context, 401, "error=unknown_token");
                    return;
                }
                if (!players.ContainsKey(userId))
                    players[userId] = NewPlayer();
                temporary[1] = userId;
                temporary[2] = Guid.NewGuid().ToString("N");
                WriteForm(context, 200, "oauth_verifier=" + temporary[2]);
                return;
            }
            case "/OAuth/req_token":
            {
                string token, verifier;
                string[] temporary;
                if (!oauth.TryGetValue("oauth_token", out token) || !temporaryTokens.TryGetValue(token, out temporary)
                    || !oauth.TryGetValue("oauth_verifier", out verifier) || verifier != temporary[2]
                    || !SignatureMatches(oauth, temporary[0]))
                {
                    WriteForm(context, 401, "error=bad_verifier");
                    return;
                }
                temporaryTokens.Remove(token);
                Player player = players[temporary[1]];
                player.accessToken = NewId("a");
                player.accessSecret = Guid.NewGuid().ToString("N");
                WriteForm(context, 200, "oauth_token=" + player.accessToken + "&oauth_token_secret=" + player.accessSecret);
                return;
            }
            }
            Write(context, 404, "text/plain", "not found: " + path);
        }

        /// <summary>The player whose access token signs the request, or null.</summary>
        Player Signed(string authorization)
        {
            Dictionary<string, string> oauth = OAuthFields(authorization);
            string token;
            if (!oauth.TryGetValue("oauth_token", out token))
                return null;
            foreach (Player player in players.Values)
                if (player.accessToken == token && SignatureMatches(oauth, player.accessSecret))
                    return player;
            return null;
        }

        /// <summary>
        /// In OAuth 1.0a a PLAINTEXT signature is the consumer secret and the token secret, each
        /// percent-encoded and joined by "&amp;", and the provider checks all of it along with the
        /// timestamp and nonce. This stub compares only the ending after the "&amp;", so any
        /// consumer secret passes, and it never reads the timestamp or nonce.
        /// </summary>
        static bool SignatureMatches(Dictionary<string, string> oauth, string tokenSecret)
        {
            string signature;
            return oauth.TryGetValue("oauth_signature", out signature) && signature.EndsWith("&" + Uri.EscapeDataString(tokenSecret), StringComparison.Ordinal);
        }

        static Dictionary<string, string> OAuthFields(string authorization)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            if (authorization == null || !authorization.StartsWith("OAuth ", StringComparison.Ordinal))
                return fields;
            foreach (string part in authorization.Substring(6).Split(','))
            {
                int equals = part.IndexOf('=');
                if (equals < 0)
                    continue;
                fields[Uri.UnescapeDataString(part.Substring(0, equals).Trim())] = Uri.UnescapeDataString(part.Substring(equals + 1).Trim().Trim('"'));
            }
            return fields;
        }

        static Dictionary<string, string> Form(string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                    form[Uri.UnescapeDataString(pair.Substring(0, equals))] = Uri.UnescapeDataString(pair.Substring(equals + 1));
            }
            return form;
        }

        static void WriteForm(HttpListenerContext context, int status, string text)
        {
            Write(context, status, FORM, text);
        }
    }
}
