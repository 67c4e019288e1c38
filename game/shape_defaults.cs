using UnityEngine;

/// <summary>
/// off, human and cpu take 0, 1 and 2, the same range the menu seat values cycle through.
/// </summary>
public enum LudoPlayer {off, human, cpu};
public enum Mode {start, setup, move, select, dice, win}; 
/// <summary>
/// Numbered to match the turn values 1 to 4 the marker reads; PNone is no colour.
/// </summary>
public enum PlayerTurn {PNone = 0, P1 = 1, P2 = 2, P3 = 3, P4 = 4}
public enum PieceMode {InBase, InGame, InPack}
