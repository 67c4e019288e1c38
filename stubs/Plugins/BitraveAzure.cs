// Stand-in for the Bitrave Azure Mobile Services client and the game's server behind it (neither
// can be had here). The "server" runs in process: it keeps tables of players, device pairings,
// apps, puzzles, likes, leaderboard scores and promo codes, starting from its own data file
// (BitraveAzure.seed.json beside the program, with its seed blobs in BitraveAzure.seed-blobs) and
// saved in the data folder, and answers PuzzleBank's calls from those tables.
// Each call answers its callback once, at once, with HttpStatusCode 0 for success or an HTTP code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Bitrave.Azure
{
    public class MobileServiceResponse<T>
    {
        public int HttpStatusCode { get; internal set; }
        public T ResponseData { get; internal set; }
    }

    public class AzureMobileServices
    {
        /// <summary>The in-process server answers whatever end point and key the caller names.</summary>
        public AzureMobileServices(string url, string appKey)
        {
            // The url and appKey are never used, while the real client sends each request to the
            // mobile service at that url with that key. Building a client also makes WWW requests
            // under BlobUrl read the local blob files, which the real client does not do.
            PuzzleServer.HookWeb();
        }

        static void Answer<T>(Action<MobileServiceResponse<T>> callback, int status, JToken data)
        {
            var response = new MobileServiceResponse<T> { HttpStatusCode = status };
            if (data != null && data.Type != JTokenType.Null) response.ResponseData = data.ToObject<T>();
            if (callback != null) callback(response);
        }

        public void Insert<T>(T item, Action<MobileServiceResponse<T>> callback)
        {
            JToken result;
            int status = PuzzleServer.Insert(typeof(T).Name, JObject.FromObject(item), out result);
            Answer(callback, status, result);
        }

        public void InsertOrUpdate<T>(T item, Action<MobileServiceResponse<T>> callback)
        {
            JToken result;
            int status = PuzzleServer.InsertOrUpdate(typeof(T).Name, JObject.FromObject(item), out result);
            Answer(callback, status, result);
        }

        public void CustomAPI<T>(string api, Dictionary<string, string> args, Action<MobileServiceResponse<T>> callback)
        {
            JToken result;
            int status = PuzzleServer.CustomApi(api, args ?? new Dictionary<string, string>(), out result);
            Answer(callback, status, result);
        }

        public void AddBlob(string sasQuery, string container, string resource, string imageUri, byte[] data, Action<bool> callback)
        {
            // The container and resource arguments are ignored. The bytes are accepted only when a
            // PuzzleData row holds this imageUri together with this sasQuery, and they are written
            // to a file in the data folder instead of being uploaded to storage.
            bool ok = PuzzleServer.AddBlob(sasQuery, imageUri, data);
            if (callback != null) callback(ok);
        }

        public void GetDeviceRegisteredUsers<T>(string deviceId, Action<MobileServiceResponse<List<T>>> callback)
        {
            Answer(callback, 0, PuzzleServer.DevicePairings(deviceId));
        }
    }

    /// <summary>The in-process server: its tables and rules.</summary>
    public static class PuzzleServer
    {
        const int Ok = 0, BadRequest = 400, Unauthorized = 401, NotFound = 404, Conflict = 409;
        static JObject db;
        static string loadedFrom;

        static string DbPath { get { return Path.Combine(Application.persistentDataPath, "puzzlebank-server.json"); } }
        static string BlobDir { get { return Path.Combine(Application.persistentDataPath, "puzzlebank-blobs"); } }
        /// <summary>Where blobs are served from: a URL of the stand-in server.</summary>
        public const string BlobUrl = "https://puzzlebank-blobs.example/";

        static JObject Db
        {
            get
            {
                if (db != null && loadedFrom == DbPath) return db;
                loadedFrom = DbPath;
                var seed = Path.Combine(AppContext.BaseDirectory, "BitraveAzure.seed.json");
                db = JObject.Parse(File.Exists(DbPath) ? File.ReadAllText(DbPath) : File.ReadAllText(seed));
                foreach (var t in new[] { "CFHPlayer", "PlayerDevice", "PuzzleApp", "PuzzleData", "Likes", "Leaderboard", "PromoCode" })
                    if (db[t] == null) db[t] = new JArray();
                return db;
            }
        }
        static JArray Table(string name) { return (JArray)Db[name]; }
        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(DbPath, Db.ToString(Formatting.Indented));
        }
        static string S(JToken t, string key) { var v = t[key]; return v == null || v.Type == JTokenType.Null ? null : (string)v; }
        static int I(Dictionary<string, string> a, string key, int def) { string v; int r; return a.TryGetValue(key, out v) && int.TryParse(v, out r) ? r : def; }
        static float F(Dictionary<string, string> a, string key) { string v; float r; return a.TryGetValue(key, out v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out r) ? r : 0; }

        /// <summary>Lets WWW reach the blobs this server keeps.</summary>
        internal static void HookWeb()
        {
            if (WWW.WebHandler != null) return;
            WWW.WebHandler = (u, post) =>
            {
                if (!u.StartsWith(BlobUrl)) return null;
                var name = u.Substring(BlobUrl.Length).Replace('/', Path.DirectorySeparatorChar);
                var file = Path.Combine(BlobDir, name);
                var seed = Path.Combine(AppContext.BaseDirectory, "BitraveAzure.seed-blobs", name);
                return File.Exists(file) ? File.ReadAllBytes(file) : File.Exists(seed) ? File.ReadAllBytes(seed) : null;
            };
        }

        internal static int Insert(string table, JObject item, out JToken result)
        {
            result = null;
            var rows = Table(table);
            if (rows == null) return BadRequest;
            var now = DateTime.UtcNow;
            switch (table)
            {
                case "CFHPlayer":
                {
                    string tag = S(item, "gamertag");
                    if (string.IsNullOrEmpty(tag)) return BadRequest;
                    var existing = rows.FirstOrDefault(r => string.Equals(S(r, "gamertag"), tag, StringComparison.OrdinalIgnoreCase));
                    if (existing != null)
                    {
                        // The same tag with its password signs in; otherwise the tag is taken.
                        if (S(existing, "Password") != S(item, "Password")) return Conflict;
                        result = existing.DeepClone();
                        return Ok;
                    }
                    item["Id"] = Guid.NewGuid().ToString();
                    item["JoinDate"] = now;
                    item["LastActiveDate"] = now;
                    break;
                }
                case "PuzzleData":
                {
                    string id = Guid.NewGuid().ToString();
                    item["Id"] = id;
                    item["shortid"] = rows.Count == 0 ? 1 : rows.Max(r => (int)r["shortid"]) + 1;
                    item["createdate"] = now;
                    item["updatedate"] = now;
                    item["containername"] = "thumbnails";
                    item["resourcename"] = id + ".png";
                    item["sasquerystring"] = "sig=" + Guid.NewGuid().ToString("N");
                    item["imageuri"] = BlobUrl + "thumbnails/" + id + ".png";
                    break;
                }
                default:
                    item["Id"] = Guid.NewGuid().ToString();
                    break;
            }
            rows.Add(item);
            Save();
            result = item.DeepClone();
            return Ok;
        }

        /// <summary>Device pairings are keyed on (playerid, deviceid); other tables on Id.</summary>
        internal static int InsertOrUpdate(string table, JObject item, out JToken result)
        {
            result = null;
            var rows = Table(table);
            if (rows == null) return BadRequest;
            JToken existing = table == "PlayerDevice"
                ? rows.FirstOrDefault(r => S(r, "playerid") == S(item, "playerid") && S(r, "deviceid") == S(item, "deviceid"))
                : rows.FirstOrDefault(r => S(item, "Id") != null && S(r, "Id") == S(item, "Id"));
            if (existing == null) return Insert(table, item, out result);
            foreach (var p in item.Properties().Where(p => p.Name != "Id")) existing[p.Name] = p.Value;
            Save();
            result = existing.DeepClone();
            return Ok;
        }

        internal static JArray DevicePairings(string deviceId)
        {
            return new JArray(Table("PlayerDevice").Where(r => S(r, "deviceid") == deviceId).Select(r => r.DeepClone()));
        }

        internal static bool AddBlob(string sasQuery, string imageUri, byte[] data)
        {
            var puzzle = Table("PuzzleData").FirstOrDefault(r => S(r, "imageuri") == imageUri && S(r, "sasquerystring") == sasQuery);
            if (puzzle == null || data == null) return false;
            var file = Path.Combine(BlobDir, imageUri.Substring(BlobUrl.Length).Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, data);
            return true;
        }

        static IEnumerable<JToken> Listed(Dictionary<string, string> a)
        {
            string appid;
            a.TryGetValue("appid", out appid);
            return Table("PuzzleData").Where(r => !(bool)(r["Deleted"] ?? false) && !(bool)(r["Private"] ?? false) && !(bool)(r["Banned"] ?? false)
                                               && (string.IsNullOrEmpty(appid) || S(r, "AppId") == appid));
        }
        static JArray Page(IEnumerable<JToken> rows, Dictionary<string, string> a)
        {
            return new JArray(rows.Skip(I(a, "start", 0)).Take(I(a, "count", 20)).Select(r => r.DeepClone()));
        }
        static DateTime Date(JToken r, string key) { return r[key] == null || r[key].Type == JTokenType.Null ? DateTime.MinValue : (DateTime)r[key]; }

        internal static int CustomApi(string api, Dictionary<string, string> a, out JToken result)
        {
            result = null;
            string v;
            var now = DateTime.UtcNow;
            switch (api.ToLowerInvariant())
            {
                case "updategamertagandpassword":
                {
                    var players = Table("CFHPlayer");
                    var player = a.TryGetValue("id", out v) ? players.FirstOrDefault(r => S(r, "Id") == v) : null;
                    if (player == null || !a.ContainsKey("gamertag") || string.IsNullOrEmpty(a["gamertag"])) return BadRequest;
                    if (players.Any(r => r != player && string.Equals(S(r, "gamertag"), a["gamertag"], StringComparison.OrdinalIgnoreCase))) return Conflict;
                    player["gamertag"] = a["gamertag"];
                    if (a.ContainsKey("password")) player["Password"] = a["password"];
                    if (a.ContainsKey("secretcode")) player["secretcode"] = a["secretcode"];
                    Save();
                    result = player.DeepClone();
                    return Ok;
                }
                case "deleteuserdeviceparing":
                {
                    string playerId, deviceId;
                    if (!a.TryGetValue("playerid", out playerId) || !a.TryGetValue("deviceid", out deviceId)) return BadRequest;
                    var gone = Table("PlayerDevice").Where(r => S(r, "playerid") == playerId && S(r, "deviceid") == deviceId).ToList();
                    foreach (var r in gone) r.Remove();
                    Save();
                    result = gone.Count.ToString();
                    return Ok;
                }
                case "removedevices":
                {
                    if (!a.TryGetValue("deviceid", out v)) return BadRequest;
                    foreach (var r in Table("PlayerDevice").Where(r => S(r, "deviceid") == v).ToList()) r.Remove();
                    Save();
                    result = JObject.FromObject(new { Succeeded = true });
                    return Ok;
                }
                case "incrementdownloadcount":
                case "likepuzzle":
                {
                    var puzzle = a.TryGetValue("puzzleid", out v) ? Table("PuzzleData").FirstOrDefault(r => S(r, "Id") == v) : null;
                    if (puzzle == null) return NotFound;
                    if (api.ToLowerInvariant() == "incrementdownloadcount")
                    {
                        puzzle["downloadcount"] = (int)(puzzle["downloadcount"] ?? 0) + 1;
                        Save();
                        result = JObject.FromObject(new { Succeeded = true, NewCount = (int)puzzle["downloadcount"] });
                        return Ok;
                    }
                    string playerId;
                    if (!a.TryGetValue("playerid", out playerId) || string.IsNullOrEmpty(playerId)) return Unauthorized;
                    var likes = Table("Likes");
                    if (likes.Any(l => S(l, "puzzleid") == v && S(l, "playerid") == playerId))
                    {
                        result = JObject.FromObject(new { Succeeded = false, ErrorCode = 1, NewCount = (int)(puzzle["Likes"] ?? 0) });
                        return Ok;
                    }
                    likes.Add(JObject.FromObject(new { puzzleid = v, playerid = playerId }));
                    puzzle["Likes"] = (int)(puzzle["Likes"] ?? 0) + 1;
                    puzzle["LastLike"] = now;
                    Save();
                    result = JObject.FromObject(new { Succeeded = true, ErrorCode = 0, NewCount = (int)puzzle["Likes"] });
                    return Ok;
                }
                case "mostdownloadpuzzlesv2":
                    result = Page(Listed(a).OrderByDescending(r => (int)(r["downloadcount"] ?? 0)), a);
                    return Ok;
                case "dailypuzzles":
                    result = Page(Listed(a).Where(r => Date(r, "createdate") >= now.AddDays(-1)).OrderByDescending(r => Date(r, "createdate")), a);
                    return Ok;
                case "weeklypuzzles":
                    result = Page(Listed(a).Where(r => Date(r, "createdate") >= now.AddDays(-7)).OrderByDescending(r => (int)(r["Likes"] ?? 0)), a);
                    return Ok;
                case "staffpickpuzzles":
                    result = Page(Listed(a).Where(r => (bool)(r["moderated"] ?? false)).OrderByDescending(r => (int)(r["Likes"] ?? 0)), a);
                    return Ok;
                case "postgamescore":
                {
                    string playerId;
                    if (!a.TryGetValue("playerid", out playerId) || string.IsNullOrEmpty(playerId)) return BadRequest;
                    Table("Leaderboard").Add(JObject.FromObject(new
                    {
                        Id = Guid.NewGuid().ToString(), playerid = playerId, gameid = a["appid"], gamesession = I(a, "gamesession", 0), boardname = a["boardname"] ?? "",
                        score = I(a, "score", 0), score2 = I(a, "score2", 0), score3 = I(a, "score3", 0),
                        latitude = F(a, "latitude"), longitude = F(a, "longitude"), country = I(a, "countrycode", 0),
                    }));
                    Save();
                    result = JObject.FromObject(new { Succeeded = true });
                    return Ok;
                }
                case "getleaderboard":
                {
                    // The app's rows of one session and board, or of one player when playerid is sent; best score first.
                    var rows = Table("Leaderboard").Where(r => S(r, "gameid") == a["appid"] && (int)r["gamesession"] == I(a, "gamesession", 0)
                                                            && S(r, "boardname") == (a["boardname"] ?? "") && (!a.TryGetValue("playerid", out v) || S(r, "playerid") == v));
                    result = Page(rows.OrderByDescending(r => (int)r["score"]), a);
                    return Ok;
                }
                case "redeemcode":
                {
                    // A code gives its goods once; after that it is used.
                    var code = a.TryGetValue("promocode", out v) ? Table("PromoCode").FirstOrDefault(r => S(r, "code") == v) : null;
                    if (code == null || (bool)(code["redeemed"] ?? false))
                    {
                        result = JObject.FromObject(new { CodeStatus = code == null ? "Unknown" : "Used" });
                        return Ok;
                    }
                    code["redeemed"] = true;
                    code["redeemedby"] = a.TryGetValue("playerid", out v) ? v : null;
                    code["redeemdate"] = now;
                    Save();
                    result = new JObject { { "CodeStatus", "Redeemed" }, { "VirtualGoods", code["VirtualGoods"] }, { "FeaturesUnlock", code["FeaturesUnlock"] } };
                    return Ok;
                }
                default:
                    return NotFound;
            }
        }
    }
}

namespace Bitrave.Azure.Mobileservices { }
