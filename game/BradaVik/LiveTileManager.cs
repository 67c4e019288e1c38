/*
 * Builds PhoneHost.Tile objects from flip, cycle and iconic tile data and passes them to
 * PhoneHost.StartScreen. Each public Create and Update overload calls the matching helper, differs
 * only in createIfNotExists, and returns the StartScreen result unchanged. NewTile fills the
 * fields that every kind shares, and AddImage appends non-null image URIs, so the order of the
 * AddImage calls fixes the image order.
 */
namespace BradaVik
{
    using System;

    /// <summary>
    /// The manager of app's Live Tiles.
    /// </summary>
    public class LiveTileManager
    {
        public static bool CreateLiveTile(string tileName, FlipTileData data, Uri navigateUri)
        {
            return CreateLiveTileHelper(tileName, data, navigateUri, true);
        }

        public static bool UpdateLiveTile(string tileName, FlipTileData data, Uri navigateUri)
        {
            return CreateLiveTileHelper(tileName, data, navigateUri, false);
        }

        /// <summary>
        /// Creates or updates the tile on the phone's start screen; an update of a tile that is not
        /// there does not create it.
        /// </summary>
        private static bool CreateLiveTileHelper(string tileName, FlipTileData data, Uri navigateUri, bool createIfNotExists)
        {
            var tile = NewTile(tileName, "flip", data, navigateUri);
            tile.Count = data.Count;
            // The wide back text wins when set. A WideBackContent of "Win" with a BackContent of
            // "Go" yields "Win", and a null WideBackContent yields "Go".
            tile.BackContent = data.WideBackContent ?? data.BackContent;
            // The front image goes first, then the wide one. A null image is skipped, so a tile
            // with only WideBackgroundImage holds that URI alone at index 0. Other FlipTileData
            // image fields are not carried over.
            AddImage(tile, data.BackgroundImage);
            AddImage(tile, data.WideBackgroundImage);
            return PhoneHost.StartScreen.Set(tile, createIfNotExists);
        }

        static PhoneHost.Tile NewTile(string tileName, string kind, ShellTileData data, Uri navigateUri)
        {
            // A null name becomes the empty string, which IsLiveTileExists treats as the app's own
            // tile. A null navigateUri stays null rather than becoming an empty string.
            return new PhoneHost.Tile { Name = tileName ?? string.Empty, Kind = kind, Title = data.Title, NavigateUri = navigateUri == null ? null : navigateUri.ToString() };
        }

        static void AddImage(PhoneHost.Tile tile, Uri image)
        {
            if (image != null)
            {
                tile.Images.Add(image.ToString());
            }
        }

        //cycle tile
        public static bool CreateLiveTile(string tileName, CycleTileData data, Uri navigateUri)
        {
            return CreateLiveTileHelper(tileName, data, navigateUri, true);
        }

        public static bool UpdateLiveTile(string tileName, CycleTileData data, Uri navigateUri)
        {
            return CreateLiveTileHelper(tileName, data, navigateUri, false);
        }

        private static bool CreateLiveTileHelper(string tileName, CycleTileData data, Uri navigateUri, bool createIfNotExists)
        {
            var tile = NewTile(tileName, "cycle", data, navigateUri);
            tile.Count = data.Count;
            // A null CycleImages is treated as an empty list and gives a cycle tile with no
            // images; the images keep their list order.
            foreach (var image in data.CycleImages ?? new System.Collections.Generic.List<Uri>())
            {
                AddImage(tile, image);
            }
            return PhoneHost.StartScreen.Set(tile, createIfNotExists);
        }

        //Iconic tile
        public static bool CreateLiveTile(string tileName, IconicTileData data, Uri navigateUri)
        {
            return CreateLiveTileHelper(tileName, data, navigateUri, true);
        }

        public static bool UpdateLiveTile(string tileName, IconicTileData data, Uri navigateUri)
        {
            return CreateLiveTileHelper(tileName, data, navigateUri, false);
        }

        private static bool CreateLiveTileHelper(string tileName, IconicTileData data, Uri navigateUri, bool createIfNotExists)
        {
            // Iconic tiles carry only what NewTile copies: the name, kind, title and navigation
            // URI.
            return PhoneHost.StartScreen.Set(NewTile(tileName, "iconic", data, navigateUri), createIfNotExists);
        }

        /// <summary>
        /// False when no such tile is on the start screen; the app's own tile cannot be removed.
        /// </summary>
        public static bool RemoveLiveTile(string tileName)
        {
            return PhoneHost.StartScreen.Remove(tileName);
        }

        /// <summary>
        /// The app's own tile (an empty name) is always there.
        /// </summary>
        public static bool IsLiveTileExists(string tileName)
        {
            return PhoneHost.StartScreen.Exists(tileName);
        }
    }
}
