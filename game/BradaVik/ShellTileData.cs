namespace BradaVik
{
    /// <summary>
    /// The base class for shell tile data.
    /// </summary>
    public abstract class ShellTileData
    {
        #region

        /// <summary>
        /// Gets or sets the title of the Tile, display on the Back of the tile.
        /// </summary>
        public string Title { get; set; }

        #endregion
    }
}
