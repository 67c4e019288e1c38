using UnityEngine;

/// <summary>
/// off, human and cpu take 0, 1 and 2, the same range the menu seat values cycle through.
/// </summary>
public enum Player {off, human, cpu};
public enum Mode {start, setup, move, select, dice, win}; 
/// <summary>
/// Numbered from 1 to match the turn values 1 to 4 the marker reads.
/// </summary>
public enum PlayerTurn {P1 = 1, P2 = 2, P3 = 3, P4 = 4}
public enum PieceMode {@base, ingame, pack}
