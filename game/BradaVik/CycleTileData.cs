namespace BradaVik
{
    using System.Collections.Generic;

    /// <summary>
    /// Tile data for a tile that cycles through images.
    /// </summary>
    public class CycleTileData : ShellTileData
    {
        #region

        /// <summary>
        /// Gets or sets an integer count to be displayed in the Count area.
        /// </summary>
        public int? Count { get; set; }

        public List<System.Uri> CycleImages { get; set; }

        public System.Uri SmallBackgroundImage { get; set; }

        /// <summary>
        /// CycleImages stays null until assigned, so callers must set it before using the list.
        /// </summary>
        public CycleTileData() 
        { 

        }

        /// <summary>
        /// The XML content is not read; every property stays at its default.
        /// </summary>
        public CycleTileData(string xmlContent) 
        { 

        }

        #endregion
    }
}
