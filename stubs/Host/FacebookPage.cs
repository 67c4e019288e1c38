// Stand-in for the web page that hosts the game and Facebook behind it (sign-in and the Graph API
// cannot be had here). Application.ExternalCall reaches it; it answers a frame later, as a page
// would, through SendMessage to the helper object the call names. A login makes up a token and a
// profile; posts and photos are kept; reads answer from what it holds. Its state is kept in a file
// in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class FacebookPage : MonoBehaviour
{
    class State
    {
        public List<string> Tokens = new List<string>();
        public string UserId, UserName;
        public List<Dictionary<string, object>> Feed = new List<Dictionary<string, object>>();
        public List<Dictionary<string, object>> Photos = new List<Dictionary<string, object>>();
    }

    const string GraphUrl = "https://graph.facebook.com/";
    readonly Queue<Action> replies = new Queue<Action>();

    static string FilePath { get { return Path.Combine(Application.persistentDataPath, "facebook-page.json"); } }
    static State Load() { return File.Exists(FilePath) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(FilePath)) : new State(); }
    static void Store(State s)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(s, Formatting.Indented));
    }

    /// <summary>Makes the page and points Application.ExternalCall at it.</summary>
    public static FacebookPage Open()
    {
        var go = new GameObject("FacebookPage");
        DontDestroyOnLoad(go);
        var page = go.AddComponent<FacebookPage>();
        Application.ExternalCallHandler = page.Call;
        return page;
    }

    void Update()
    {
        int n = replies.Count;
        for (int i = 0; i < n; i++) replies.Dequeue()();
    }

    void Reply(string helper, string function, int ok, string key, string payload)
    {
        replies.Enqueue(() =>
        {
            var target = GameObject.Find(helper);
            if (target == null) Debug.LogWarning("The page found no object " + helper + " to answer");
            else target.SendMessage(function, ok + "|" + key + "|" + payload, SendMessageOptions.DontRequireReceiver);
        });
    }

    static Dictionary<string, string> Query(string url)
    {
        var q = new Dictionary<string, string>();
        url = url.Split('#')[0]; // the fragment never reaches a server
        int at = url.IndexOf('?');
        if (at < 0) return q;
        foreach (var pair in url.Substring(at + 1).Split('&'))
        {
            var kv = pair.Split(new[] { '=' }, 2);
            q[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
        }
        return q;
    }

    public void Call(string function, object[] args)
    {
        Engine.Output("[page] " + function + " " + args[0]);
        switch (function)
        {
            case "LogIn": LogIn((string)args[0], (string)args[1], (string)args[2], (string)args[3], (string)args[4]); break;
            case "HttpGet": Graph("GET", (string)args[0], (string)args[1], null, (string)args[3], (string)args[4]); break;
            case "HttpPost": Graph("POST", (string)args[0], (string)args[1], (byte[])args[2], (string)args[4], (string)args[5]); break;
            default: Debug.LogWarning("The page has no function " + function); break;
        }
    }

    void LogIn(string authorizeUrl, string redirectUri, string key, string helper, string function)
    {
        string appId;
        if (!Query(authorizeUrl).TryGetValue("client_id", out appId) || appId == "")
        {
            Reply(helper, function, 0, key, "Invalid app id");
            return;
        }
        var state = Load();
        if (state.UserId == null)
        {
            // A made-up id stands in for a Facebook account. The name is "Player" followed by the
            // id's last four digits.
            state.UserId = (100000000000000L + new System.Random().Next(1, int.MaxValue)).ToString();
            state.UserName = "Player " + state.UserId.Substring(state.UserId.Length - 4);
        }
        var token = Guid.NewGuid().ToString("N");
        state.Tokens.Add(token);
        Store(state);
        // Facebook would show its login dialog here. Any request carrying a non-empty client_id
        // succeeds at once, with a fresh random token and a fixed expires_in.
        Reply(helper, function, 1, key, redirectUri + "#access_token=" + token + "&data_access_expiration_time=" + DateTimeOffset.UtcNow.AddDays(90).ToUnixTimeSeconds() + "&expires_in=5183999");
    }

    void Graph(string method, string url, string key, byte[] data, string helper, string function)
    {
        var state = Load();
        var query = Query(url);
        string token, error = null, answer = null;
        string path = url.StartsWith(GraphUrl) ? url.Substring(GraphUrl.Length).Split('?')[0] : "";
        if (!query.TryGetValue("access_token", out token) || !state.Tokens.Contains(token))
            error = "Invalid OAuth access token";
        else if (method == "GET" && path == "me")
        {
            var me = new Dictionary<string, object> { { "id", state.UserId }, { "name", state.UserName } };
            string fields;
            if (query.TryGetValue("fields", out fields)) me = me.Where(p => fields.Split(',').Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value);
            answer = JsonConvert.SerializeObject(me);
        }
        else if (method == "GET" && path == "me/picture")
            answer = Convert.ToBase64String(new Texture2D(50, 50).EncodeToPNG());
        else if (method == "GET" && (path == "me/friends" || path == "fql"))
            answer = JsonConvert.SerializeObject(new { data = new object[0] });
        else if (method == "GET" && (path == "me/feed" || path == "me/photos"))
            answer = JsonConvert.SerializeObject(new { data = path == "me/feed" ? state.Feed : state.Photos });
        else if (method == "POST" && path == "me/feed")
        {
            var post = new Dictionary<string, object> { { "id", state.UserId + "_" + (state.Feed.Count + 1) } };
            foreach (var k in new[] { "message", "link", "picture" }) if (query.ContainsKey(k)) post[k] = query[k];
            state.Feed.Add(post);
            answer = JsonConvert.SerializeObject(new { id = post["id"] });
        }
        else if (method == "POST" && path == "me/photos")
        {
            if (data == null || data.Length == 0) error = "No photo was sent";
            else
            {
                var photo = new Dictionary<string, object> { { "id", "photo_" + (state.Photos.Count + 1) }, { "name", query.ContainsKey("message") ? query["message"] : "" }, { "bytes", data.Length } };
                state.Photos.Add(photo);
                answer = JsonConvert.SerializeObject(new { id = photo["id"] });
            }
        }
        else
            error = "Unknown path '" + path + "'";
        Store(state);
        if (error != null) Reply(helper, function, 0, key, error);
        else Reply(helper, function, 1, key, answer.Replace("|", "/"));
    }
}
