// Stand-in for the game's server: a plain HTTP listener on 127.0.0.1 that speaks the client's
// protocol (form POST with the API name in "message" and the credentials in "user_id"/"password";
// one JSON object per reply with "result" and "time") and keeps the accounts of one run in memory.
// A GET under images/ (web pictures) answers one blank picture.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace StandIn
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly JsonObject _seed;
        private readonly Dictionary<string, Account> _accounts = new Dictionary<string, Account>();
        private int _nextID = 1000;

        // A 1x1 transparent PNG.
        private static readonly byte[] BlankPicture = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

        /// <summary>The URL the game's GAME_SERVER_URL takes; the client posts every call to it.</summary>
        public string Url { get; private set; }

        private StandInServer(JsonObject seed, int port)
        {
            _seed = seed;
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
        }

        /// <summary>
        /// Starts on a free port of 127.0.0.1. The seed is the given file, else the file named by
        /// GAME_SERVER_SEED, else data/player.json next to this assembly.
        /// </summary>
        public static StandInServer Start(string seedPath = null)
        {
            if (string.IsNullOrEmpty(seedPath))
                seedPath = Environment.GetEnvironmentVariable("GAME_SERVER_SEED");
            if (string.IsNullOrEmpty(seedPath))
                seedPath = Path.Combine(Path.GetDirectoryName(typeof(StandInServer).Assembly.Location), "data", "player.json");

            JsonObject seed = JsonNode.Parse(File.ReadAllText(seedPath)).AsObject();

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            StandInServer server = new StandInServer(seed, port);
            server._listener.Start();
            Task.Run(server.Serve);
            return server;
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Handle(context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            // Web pictures (GET images/<name>): missing art, so every one is the same blank picture.
            if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath.StartsWith("/images/"))
            {
                context.Response.ContentType = "image/png";
                context.Response.Close(BlankPicture, false);
                return;
            }
            if (context.Request.HttpMethod != "POST")
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }

            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            Dictionary<string, string> form = ParseForm(body);

            // The API name travels as the form field "message"; the last path segment is taken
            // when the field is absent.
            string message;
            if (!form.TryGetValue("message", out message))
                message = context.Request.Url.Segments[context.Request.Url.Segments.Length - 1].Trim('/');

            JsonObject reply;
            try
            {
                reply = Answer(message, form);
            }
            catch (Exception e)
            {
                reply = new Call(this, form).Fail(message + " failed: " + e.Message);
            }

            byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJsonString());
            context.Response.StatusCode = 200;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static Dictionary<string, string> ParseForm(string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                form[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        private JsonObject Answer(string message, Dictionary<string, string> form)
        {
            Call call = new Call(this, form);
            Answers.Entry entry;
            if (!Answers.Table.TryGetValue(message, out entry))
                return call.Fail("Unknown API call: " + message);

            string userID = call.Arg("user_id");
            if (message == "getUserAccount" && userID.Length == 0)
            {
                call.Account = CreateAccount(NextID().ToString(), Guid.NewGuid().ToString("N"));
                call.Reply["new_user"] = call.Account.UserID;
                call.Reply["new_password"] = call.Account.Password;
                call.Reply["new_install"] = 1;
            }
            else
            {
                // Credentials seen for the first time get an account made from the seed.
                Account account;
                if (!_accounts.TryGetValue(userID, out account))
                    account = CreateAccount(userID, call.Arg("password"));
                if (account.Password != call.Arg("password"))
                {
                    call.Reply["invalid_credentials"] = 1;
                    return call.Fail("Unknown user or wrong password.");
                }
                call.Account = account;
            }

            Console.WriteLine("[stand-in server] " + message + " for user " + call.Account.UserID + (call.Reply.ContainsKey("new_user") ? " (new account)" : string.Empty));
            if (entry.Change != null)
            {
                string error = entry.Change(call);
                if (error != null)
                    return call.Fail(error);
            }
            foreach (string key in entry.Keys)
            {
                JsonNode value;
                if (call.Account.State.TryGetPropertyValue(key, out value) && !call.Reply.ContainsKey(key))
                    call.Reply[key] = value == null ? null : value.DeepClone();
            }
            return call.Reply;
        }

        internal Account CreateAccount(string userID, string password)
        {
            Account account = new Account(userID, password, (JsonObject)_seed.DeepClone());
            JsonObject userData = account.Obj("user_data");
            userData["user_id"] = account.UserID;
            userData["name"] = "Player" + account.UserID;
            _accounts[account.UserID] = account;
            return account;
        }

        /// <summary>Chat rooms of this run, shared by every account: room id → messages.</summary>
        internal readonly Dictionary<string, JsonArray> Rooms = new Dictionary<string, JsonArray>();

        /// <summary>The next id of this run (accounts and guilds).</summary>
        internal int NextID()
        {
            return ++_nextID;
        }

        internal Account FindAccount(string userID)
        {
            Account account;
            return _accounts.TryGetValue(userID, out account) ? account : null;
        }

        internal JsonNode Seed(string key)
        {
            JsonNode value;
            return _seed.TryGetPropertyValue(key, out value) && value != null ? value.DeepClone() : null;
        }
    }

    /// <summary>One player's state: the reply keys the client reads, as last recorded.</summary>
    internal sealed class Account
    {
        public readonly string UserID;
        public readonly string Password;
        public readonly JsonObject State;

        public Account(string userID, string password, JsonObject state)
        {
            UserID = userID;
            Password = password;
            State = state;
        }

        /// <summary>The object under the key, created empty when absent.</summary>
        public JsonObject Obj(string key)
        {
            JsonObject value = State[key] as JsonObject;
            if (value == null)
                State[key] = value = new JsonObject();
            return value;
        }

        /// <summary>The array under the key, created empty when absent.</summary>
        public JsonArray List(string key)
        {
            JsonArray value = State[key] as JsonArray;
            if (value == null)
                State[key] = value = new JsonArray();
            return value;
        }
    }

    /// <summary>One request: its form fields, its account and the reply being built.</summary>
    internal sealed class Call
    {
        public readonly StandInServer Server;
        public readonly Dictionary<string, string> Form;
        public readonly long Now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        public readonly JsonObject Reply;
        public Account Account;

        public Call(StandInServer server, Dictionary<string, string> form)
        {
            Server = server;
            Form = form;
            Reply = new JsonObject { ["result"] = true, ["time"] = Now };
            JsonNode version = server.Seed("version");
            if (version != null)
                Reply["version"] = version;
        }

        public string Arg(string name)
        {
            string value;
            return Form.TryGetValue(name, out value) ? value : string.Empty;
        }

        public long Long(string name)
        {
            long value;
            return long.TryParse(Arg(name), out value) ? value : 0;
        }

        public JsonObject Fail(string message)
        {
            Reply["result"] = false;
            Reply["result_message"] = new JsonArray(message);
            return Reply;
        }
    }
}
