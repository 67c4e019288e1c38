using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The Ludo board (the "game" object). It starts a new game from the setup's choices or resumes
/// the saved one, throws the dice, lets the colour to move select a token (Piece1 moves it and
/// passes the turn), saves the game whenever the dice is to be thrown, and detects the win.
/// The statics outlive a scene, so every game sets them afresh.
/// </summary>
public class GameBoardScene : SceneBase
{
    /// <summary>Board fields 1 to 56: 0, or the colour (1 to 4) of the token on it.</summary>
    public static int[] f = new int[57];
    public static Mode gameMode = Mode.dice;
    public static PlayerTurn winner = PlayerTurn.PNone;
    public static int diceNo;
    public static PlayerTurn turn = PlayerTurn.P1;
    /// <summary>Throws left before the turn passes.</summary>
    public static int throwNo;

    /// <summary>The mode of colours 1 to 4; index 0 is not used.</summary>
    public LudoPlayer[] players = new LudoPlayer[5];

    /// <summary>Names of each colour's base slots, indexed by Piece1.baseField.</summary>
    public string[] p1base, p2base, p3base, p4base;

    public TextMesh diceText;
    public TextMesh statusText;
    public string moveSoundName = "PieceMove";
    public string diceSoundName = "DiceRoll";

    CPU cpu;
    PlayerTurn shownTurn;
    bool resuming;
    bool saved;

    protected override void OnAwakeOverride()
    {
        base.OnAwakeOverride();
        f = new int[57];
        winner = PlayerTurn.PNone;
        diceNo = 0;
        gameMode = Mode.dice;
        turn = PlayerTurn.PNone;

        // The setup scene object is kept across the load; the board takes its choices and ends it.
        int[] modes = { 0, PlayerPrefs.GetInt("P1Set", 1), PlayerPrefs.GetInt("P2Set", 0), PlayerPrefs.GetInt("P3Set", 2), PlayerPrefs.GetInt("P4Set", 0) };
        int firstTurn = 0;
        var gameSetup = FindObjectOfType<GameSetupScene>();
        var oldSetup = FindObjectOfType<setup>();
        if (gameSetup != null)
        {
            modes = new[] { 0, gameSetup.p1set, gameSetup.p2set, gameSetup.p3set, gameSetup.p4set };
            firstTurn = gameSetup.gTurn;
            Destroy(gameSetup.gameObject);
        }
        else if (oldSetup != null)
        {
            modes = new[] { 0, oldSetup.p1set, oldSetup.p2set, oldSetup.p3set, oldSetup.p4set };
            firstTurn = oldSetup.gTurn;
            Destroy(oldSetup.gameObject);
        }
        for (int i = 1; i <= 4; i++)
        {
            players[i] = (LudoPlayer)modes[i];
        }

        // A first turn of 0 is the setup's RESUME: the saved game goes on.
        var savedGame = GameData.TryReadSavedGame(0);
        if (firstTurn == 0 && savedGame != null)
        {
            for (int i = 1; i <= 4; i++)
            {
                players[i] = (LudoPlayer)savedGame.playerModes[i];
            }
            turn = (PlayerTurn)savedGame.turn;
            resuming = true;
            StartCoroutine(Resume(savedGame));
        }
        else
        {
            GameData.DeleteSavedGame(0);
            turn = (PlayerTurn)(firstTurn > 0 ? firstTurn : FirstActive());
            throwNo = 3;
        }
    }

    protected override void OnStartOverride()
    {
        base.OnStartOverride();
        cpu = GameObject.Find("CPU").GetComponent<CPU>();
    }

    int FirstActive()
    {
        for (int i = 1; i <= 4; i++)
        {
            if (players[i] != LudoPlayer.off)
            {
                return i;
            }
        }
        return 1;
    }

    public IEnumerable<Piece1> Pieces(PlayerTurn colour)
    {
        return GameObject.FindGameObjectsWithTag(Piece1.PieceTags[(int)colour]).Select(g => g.GetComponent<Piece1>()).Where(p => p != null);
    }

    IEnumerable<Piece1> AllPieces()
    {
        return Enumerable.Range(1, 4).SelectMany(c => Pieces((PlayerTurn)c));
    }

    public bool IsAnyPieceMoving()
    {
        return resuming || AllPieces().Any(p => p.moving || p.GetComponent<iTween>() != null);
    }

    /// <summary>Puts every token back on its saved field, once the tokens have started.</summary>
    System.Collections.IEnumerator Resume(GameData savedGame)
    {
        yield return null;
        foreach (var piece in AllPieces())
        {
            int field = savedGame.pieceFields[(Piece1.GetTurnFromTag(piece.tag) - 1) * 4 + piece.baseField];
            if (field > 0)
            {
                piece.JumpToField(field);
            }
        }
        // JumpToField leaves a token placed on its start field off the board array, and a later
        // jump from that field clears it: the array is laid again from where the tokens stand.
        f = new int[57];
        foreach (var piece in AllPieces().Where(p => p.pMode != PieceMode.InBase))
        {
            f[piece.cField] = Piece1.GetTurnFromTag(piece.tag);
        }
        while (AllPieces().Any(p => p.moving || p.GetComponent<iTween>() != null))
        {
            yield return null;
        }
        resuming = false;
        gameMode = Mode.dice;
        throwNo = Pieces(turn).Any(p => p.pMode == PieceMode.InGame) ? 1 : 3;
        Debug.Log("Game resumed: " + turn + " to move");
    }

    protected override void OnUpdateOverride()
    {
        base.OnUpdateOverride();
        if (resuming)
        {
            return;
        }

        if (winner == PlayerTurn.PNone)
        {
            for (int c = 1; c <= 4; c++)
            {
                if (players[c] != LudoPlayer.off && Pieces((PlayerTurn)c).All(p => p.pMode == PieceMode.InPack))
                {
                    winner = (PlayerTurn)c;
                    gameMode = Mode.win;
                    turn = PlayerTurn.PNone;
                    GameData.DeleteSavedGame(0);
                    Debug.Log(winner + " wins!");
                }
            }
        }

        if (winner == PlayerTurn.PNone && gameMode == Mode.dice && !IsAnyPieceMoving())
        {
            if (!saved)
            {
                Save();
            }
            if (players[(int)turn] == LudoPlayer.human && Input.GetMouseButtonUp(0) && IsDiceUnderPointer())
            {
                ThrowDice();
            }
        }
        if (gameMode != Mode.dice)
        {
            saved = false;
        }
        UpdateTexts();
    }

    static bool IsDiceUnderPointer()
    {
        RaycastHit hit;
        var cam = Camera.main;
        return cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider.gameObject.name == "dice";
    }

    void Save()
    {
        var data = new GameData { turn = (int)turn };
        for (int i = 1; i <= 4; i++)
        {
            data.playerModes[i] = (int)players[i];
        }
        foreach (var piece in AllPieces())
        {
            data.pieceFields[(Piece1.GetTurnFromTag(piece.tag) - 1) * 4 + piece.baseField] = piece.pMode == PieceMode.InBase ? 0 : piece.cField;
        }
        data.Save(0);
        saved = true;
    }

    /// <summary>
    /// Throws the dice for the colour to move. With a token that can move, the colour selects one;
    /// otherwise it throws again while it has throws left, or the turn passes.
    /// </summary>
    public void ThrowDice()
    {
        if (gameMode != Mode.dice || winner != PlayerTurn.PNone)
        {
            return;
        }
        saved = false;
        diceNo = Random.Range(1, 7);
        throwNo--;
        SoundManager.PlaySoundFx(null, diceSoundName);
        Debug.Log(turn + " threw " + diceNo);

        if (Pieces(turn).Any(p => p.CanIMove(diceNo, (int)turn)))
        {
            gameMode = Mode.select;
        }
        else if (throwNo <= 0)
        {
            PassTurn();
        }
        cpu.isThrow = false;
        cpu.isSelect = false;
    }

    /// <summary>Gives the turn to the next colour in play, with three throws while it has no token out.</summary>
    void PassTurn()
    {
        for (int i = 1; i < 5; i++)
        {
            int next = ((int)turn + i - 1) % 4 + 1;
            if (players[next] != LudoPlayer.off)
            {
                turn = (PlayerTurn)next;
                break;
            }
        }
        throwNo = Pieces(turn).Any(p => p.pMode == PieceMode.InGame) ? 1 : 3;
        gameMode = Mode.dice;
    }

    public void MoveSound()
    {
        SoundManager.PlaySoundFx(null, moveSoundName);
    }

    void UpdateTexts()
    {
        if (turn != shownTurn && winner == PlayerTurn.PNone)
        {
            shownTurn = turn;
            Debug.Log("New turn: " + turn + " (" + players[(int)turn] + ")");
        }
        if (diceText != null)
        {
            diceText.text = diceNo > 0 ? diceNo.ToString() : "-";
        }
        if (statusText != null)
        {
            string who = turn + " (" + players[(int)turn] + ")";
            statusText.text = winner != PlayerTurn.PNone ? winner + " wins!"
                : gameMode == Mode.select ? who + ": pick a token to move " + diceNo
                : gameMode == Mode.dice ? who + ": throw the dice (" + throwNo + " left)"
                : who + ": moving";
        }
    }
}
