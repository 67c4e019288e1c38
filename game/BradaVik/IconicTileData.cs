namespace BradaVik
{
    /// <summary>
    /// Tile data for an iconic tile, beside FlipTileData and CycleTileData.
    /// </summary>
    public class IconicTileData : ShellTileData
    {
    }
}
