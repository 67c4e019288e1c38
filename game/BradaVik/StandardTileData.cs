namespace BradaVik
{
    using System;

    /// <summary>
    /// Tile data to describe the appearance of the tile.
    /// </summary>
    public class StandardTileData : ShellTileData
    {
        #region

        /// <summary>
        /// Gets or sets backside image url of the tile.
        /// </summary>
        public Uri BackBackgroundImage { get; set; }

        /// <summary>
        /// Gets or sets the text on back face.
        /// </summary>
        public string BackContent { get; set; }

        /// <summary>
        /// Gets or sets the content of the Background property determines what picture will 
        /// be rendered as the Tile background.
        /// </summary>
        public Uri BackgroundImage { get; set; }

        /// <summary>
        /// Gets or sets the title of the back of the tile.
        /// </summary>
        public string BackTitle { get; set; }

        /// <summary>
        /// Gets or sets an integer count to be displayed in the Count area.
        /// </summary>
        public int? Count { get; set; }

        #endregion
    }
}
