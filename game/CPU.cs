using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the computer's colours (the "CPU" object): it throws the dice when it is a computer's turn,
/// then moves the token it ranks best. Piece1 clears isThrow and isSelect after each move.
/// </summary>
public class CPU : MonoBehaviour
{
    public bool isThrow;
    public bool isSelect;

    /// <summary>Seconds the computer waits before each throw and each move, so its play can be followed.</summary>
    public float thinkTime = 0.5f;

    GameBoardScene game;
    float waited;

    void Start()
    {
        game = GameObject.Find("game").GetComponent<GameBoardScene>();
    }

    void Update()
    {
        if (GameBoardScene.winner != PlayerTurn.PNone || game.players[(int)GameBoardScene.turn] != LudoPlayer.cpu || game.IsAnyPieceMoving())
        {
            waited = 0;
            return;
        }
        if ((GameBoardScene.gameMode == Mode.dice && !isThrow) || (GameBoardScene.gameMode == Mode.select && !isSelect))
        {
            waited += Time.deltaTime;
            if (waited < thinkTime)
            {
                return;
            }
            waited = 0;
            if (GameBoardScene.gameMode == Mode.dice)
            {
                isThrow = true;
                game.ThrowDice();
            }
            else
            {
                isSelect = true;
                SelectPiece();
            }
        }
    }

    /// <summary>
    /// Ranks the colour's movable tokens: one that reaches its home lane, then one that captures,
    /// then a token out of the base on a 6, then any other move.
    /// </summary>
    void SelectPiece()
    {
        int turn = (int)GameBoardScene.turn;
        var movable = game.Pieces(GameBoardScene.turn).Where(p => p.CanIMove(GameBoardScene.diceNo, turn)).ToList();
        var onTrack = movable.Where(p => p.pMode == PieceMode.InGame).ToList();
        var choice = onTrack.FirstOrDefault(p => p.IsCPUHouse())
            ?? onTrack.FirstOrDefault(p => p.CanCPUEat())
            ?? movable.FirstOrDefault(p => p.pMode == PieceMode.InBase)
            ?? onTrack.FirstOrDefault(p => p.CanCPUMove())
            ?? movable.FirstOrDefault();
        if (choice != null)
        {
            choice.Click(GameBoardScene.turn);
        }
    }
}
