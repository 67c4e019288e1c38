namespace BradaVik
{
    using System;

    /// <summary>
    /// The manager of app's Live Tiles.
    /// </summary>
    public class LiveTileManager
    {
        /// <summary>
        /// Creation and update share one helper, with the flag telling them apart.
        /// </summary>
        public static bool CreateLiveTile(string tileName, FlipTileData data, Uri navigateUri)
        {
            return CreateLiveTileHelper(tileName, data, navigateUri, true);
        }

        public static bool UpdateLiveTile(string tileName, FlipTileData data, Uri navigateUri)
        {
            return CreateLiveTileHelper(tileName, data, navigateUri, false);
        }

        /// <summary>
        /// Always reports success; the tile data and URI are not examined.
        /// </summary>
        private static bool CreateLiveTileHelper(string tileName, FlipTileData data, Uri navigateUri, bool createIfNotExists)
        {
            bool success = true;

            return success;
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

        /// <summary>
        /// Always reports success, as the flip-tile overload does.
        /// </summary>
        private static bool CreateLiveTileHelper(string tileName, CycleTileData data, Uri navigateUri, bool createIfNotExists)
        {
            bool success = true;


            return success;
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

        /// <summary>
        /// IconicTileData is declared outside the files shown; this overload also always reports
        /// success.
        /// </summary>
        private static bool CreateLiveTileHelper(string tileName, IconicTileData data, Uri navigateUri, bool createIfNotExists)
        {
            bool success = true;

            return success;
        }

        /// <summary>
        /// Returns true although nothing is removed.
        /// </summary>
        public static bool RemoveLiveTile(string tileName)
        {
            return true;
        }

        /// <summary>
        /// Always true, so code that guards on this before creating a tile will always take the
        /// update path.
        /// </summary>
        public static bool IsLiveTileExists(string tileName)
        {
            return true;
        }
    }
}
