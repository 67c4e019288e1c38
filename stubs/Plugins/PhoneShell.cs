// Stand-in for the phone that hosts the game (a device, not here): its start screen, which holds the
// app's live tiles, and its share tasks. Tiles are kept in a file in the data folder, as the phone
// keeps them; what is shared is printed and recorded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace PhoneHost
{
    public class Tile
    {
        public string Name, Kind, Title, BackContent;
        public int? Count;
        public List<string> Images = new List<string>();
        public string NavigateUri;
    }

    public static class StartScreen
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "start-screen.json"); } }

        static Dictionary<string, Tile> Load()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, Tile>>(File.ReadAllText(FilePath)) : new Dictionary<string, Tile>();
        }

        static void Store(Dictionary<string, Tile> tiles)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(tiles, Formatting.Indented));
        }

        /// <summary>The app's own tile (empty name) is always on the start screen.</summary>
        public static bool Exists(string name) { return string.IsNullOrEmpty(name) || Load().ContainsKey(name); }

        public static Tile Get(string name)
        {
            Tile t;
            return Load().TryGetValue(name ?? "", out t) ? t : null;
        }

        /// <summary>Pins a new tile or updates one on the screen; false when it is not there and may not be created.</summary>
        public static bool Set(Tile tile, bool createIfNotExists)
        {
            var tiles = Load();
            if (!tiles.ContainsKey(tile.Name) && !createIfNotExists && tile.Name != "") return false;
            tiles[tile.Name] = tile;
            Store(tiles);
            Engine.Output("[tile] " + (tile.Name == "" ? "(app tile)" : tile.Name) + ": " + tile.Kind + " \"" + tile.Title + "\" count " + tile.Count + " images " + tile.Images.Count);
            return true;
        }

        public static bool Remove(string name)
        {
            var tiles = Load();
            if (string.IsNullOrEmpty(name) || !tiles.Remove(name)) return false;
            Store(tiles);
            Engine.Output("[tile] " + name + ": removed");
            return true;
        }
    }

    public static class ShareTasks
    {
        public static readonly List<string> Shared = new List<string>();

        public static void Share(string task, params string[] parts)
        {
            var line = task + ": " + string.Join(" | ", parts.Where(p => !string.IsNullOrEmpty(p)));
            Shared.Add(line);
            Engine.Output("[share] " + line);
        }
    }
}
