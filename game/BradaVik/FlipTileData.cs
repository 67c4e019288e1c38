namespace BradaVik
{
    using System;

    /// <summary>
    /// Adds the small and wide tile images and back content to the standard tile fields.
    /// </summary>
    public class FlipTileData : StandardTileData
    {
        #region

        /// <summary>
        /// Gets or sets small backgound image. Used on small tile.
        /// </summary>
        public Uri SmallBackgroundImage { get; set; }

        /// <summary>
        /// Gets or sets image on wide back side of tile.
        /// </summary>
        public Uri WideBackBackgroundImage { get; set; }

        /// <summary>
        /// Gets or sets content to dispaly on back of wide tile.
        /// </summary>
        public string WideBackContent { get; set; }

        /// <summary>
        /// Gets or sets picture of wide tile.
        /// </summary>
        public Uri WideBackgroundImage { get; set; }

        #endregion
    }
}
