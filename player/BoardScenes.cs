using System.Linq;
using UnityEngine;
using static Kit;

/// <summary>
/// The Ludo scenes: the seat setup, the board, and the older project's seat menu and model viewer.
/// The board lies on the XZ plane: 40 track fields on a ring, each colour's 4-field home lane
/// leading inward just before its start field, bases in the corners, the dice in the middle.
/// </summary>
public static class BoardScenes
{
    const float TrackRadius = 20f;

    public static GUISkin LudoSkin()
    {
        var skin = ScriptableObject.CreateInstance<GUISkin>();
        skin.name = "ludoSkin";
        skin.customStyles = new[] { "info", "infosmall", "lbutton", "rbutton", "okbutton", "monsterbutton" }
            .Select(n => new GUIStyle { name = n }).ToArray();
        return skin;
    }

    public static void GameSetup()
    {
        Common();
        var root = Obj("GameSetupScene");
        Add<AudioSource>(root);
        Add<GameSetupScene>(root, s =>
        {
            s.SceneName = "GameSetupScene";
            s.ludoSkin = LudoSkin();
            s.title = new Texture2D(8, 8) { name = "title" };
            s.pstatus = new[] { "Off", "Human", "Computer" };
            s.navSound = new AudioClip { name = "nav" };
            s.useGUI2 = true;
        });
    }

    /// <summary>Board field n (1 to 56): quarter q holds track fields 14q+1 to 14q+10 and then the
    /// home lane of the next colour, 14q+11 to 14q+14.</summary>
    public static Vector3 FieldPosition(int n)
    {
        int q = (n - 1) / 14, i = (n - 1) % 14;
        if (i < 10)
        {
            float angle = (45f - (q * 10 + i) * 9f) * Mathf.Deg2Rad;
            return new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * TrackRadius;
        }
        float laneAngle = (45f - (q * 10 + 9.5f) * 9f) * Mathf.Deg2Rad;
        return new Vector3(Mathf.Cos(laneAngle), 0, Mathf.Sin(laneAngle)) * (TrackRadius - 3f * (i - 9));
    }

    static readonly Vector3[] Corners = { new Vector3(27, 0, 27), new Vector3(27, 0, -27), new Vector3(-27, 0, -27), new Vector3(-27, 0, 27) };

    public static void Board()
    {
        // The board's camera looks down on the XZ plane.
        var cam = Common();
        cam.orthographicSize = 56f;
        cam.transform.position = new Vector3(0, 50, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);

        var board = Obj("Board");
        for (int n = 1; n <= 56; n++)
        {
            var field = Obj("Field" + n, board.transform);
            field.transform.position = FieldPosition(n);
            field.tag = n.ToString();
        }

        var baseNames = new string[5][];
        for (int c = 1; c <= 4; c++)
        {
            baseNames[c] = new string[4];
            for (int k = 0; k < 4; k++)
            {
                baseNames[c][k] = "P" + c + "Base" + k;
                var slot = Obj(baseNames[c][k], board.transform);
                slot.transform.position = Corners[c - 1] + new Vector3(k % 2 == 0 ? -2 : 2, 0, k < 2 ? -2 : 2);
            }
        }

        var dice = Obj("dice");
        Add<BoxCollider>(dice, b => b.size = new Vector3(4, 4, 4));
        var diceText = Text("Number", dice.transform, 0, 0, "-");
        var status = Text("Status", null, 0, 0, "");
        status.transform.position = new Vector3(0, 0, -40);

        Add<CPU>(Obj("CPU"));
        var game = Obj("game");
        Add<GameBoardScene>(game, g =>
        {
            g.SceneName = "GameBoardScene";
            g.p1base = baseNames[1]; g.p2base = baseNames[2]; g.p3base = baseNames[3]; g.p4base = baseNames[4];
            g.diceText = diceText;
            g.statusText = status;
        });

        var curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        for (int c = 1; c <= 4; c++)
        {
            int start = 14 * (c - 1) + 1;
            int laneFirst = start - 4 < 1 ? start - 4 + 56 : start - 4;
            var lane = Enumerable.Range(laneFirst, 4).ToArray();
            var otherLanes = Enumerable.Range(1, 4).Where(o => o != c)
                .SelectMany(o => Enumerable.Range(((14 * (o - 1) + 1 - 4 + 55) % 56) + 1, 4)).ToArray();
            for (int k = 0; k < 4; k++)
            {
                var token = Obj("P" + c + "Token" + (k + 1));
                token.tag = "P" + c;
                token.transform.position = GameObject.Find(baseNames[c][k]).transform.position;
                Add<BoxCollider>(token, b => b.size = new Vector3(2.5f, 2.5f, 2.5f));
                var selector = Obj("Selector", token.transform, 0, 0, 0);
                Add<SelectorHelper>(selector);
                Add<SelectorBase>(selector);
                Text("Mark", selector.transform, 0, 0, "can move");
                int baseSlot = k;
                Add<Piece1>(token, p =>
                {
                    p.sField = start;
                    p.baseField = baseSlot;
                    p.homeFields = lane;
                    p.fieldLimit = lane[3];
                    p.skipFields = otherLanes;
                    p.roadLimit = 34;
                    p.roadEnd = 43;
                    p.pMode = PieceMode.InBase;
                    p.moveCurve = curve;
                });
            }
            // The colour's turn marker.
            var marker = Obj("P" + c + "Turn");
            marker.transform.position = Corners[c - 1] * 1.2f;
            var markerText = Text("Text", marker.transform, 0, 0, "P" + c + " to move");
            Add<VisibleWhenInTurn>(marker, v => { v.turn = (PlayerTurn)c; v.target = markerText.gameObject; });
        }
        // The older project's marker, moved to the corner of the colour to move.
        var selection = Obj("SelectionMarker");
        Text("Text", selection.transform, 0, 0, "turn");
        Add<selection>(selection);
    }

    /// <summary>The older project's seat menu (setup.cs); its OK loads build index 1, the board.</summary>
    public static void SeatMenu()
    {
        var camGo = Obj("Main Camera", null, 0, 0, -10);
        camGo.tag = "MainCamera";
        Add<Camera>(camGo);
        var go = Obj("Setup");
        Add<AudioSource>(go);
        Add<setup>(go, s =>
        {
            s.ludoSkin = LudoSkin();
            s.title = new Texture2D(8, 8) { name = "title" };
            s.pstatus = new[] { "Off", "Human", "Computer" };
            s.navSound = new AudioClip { name = "nav" };
        });
    }

    /// <summary>The older project's model viewer: fourteen monsters and a pumpkin, each with idle,
    /// walk, attack, die1, die2 and damage; a camera orbiting them and a spinning stage.</summary>
    public static void ModelViewer()
    {
        var stage = Obj("Stage");
        Add<rotate>(stage, r => r.speed = 30);
        var clips = new[] { "idle", "walk", "attack", "die1", "die2", "damage" }.Select(n => new AnimationClip { name = n }).ToArray();
        var monsters = Enumerable.Range(1, 14).Select(i =>
        {
            var m = Obj("Monster" + i, stage.transform);
            Add<Animation>(m, a => { a.clips = clips; a.clip = clips[0]; });
            Text("Name", m.transform, 1, 2, "Monster" + i);
            m.SetActive(i == 1);
            return m;
        }).ToArray();
        var pumpkin = Obj("PumpkinB", stage.transform);
        Add<Animation>(pumpkin, a => { a.clips = clips; a.clip = clips[0]; });
        Text("Name", pumpkin.transform, 1, 2, "PumpkinB");
        pumpkin.SetActive(false);

        var camGo = Obj("Main Camera", null, 0, 3, -10);
        camGo.tag = "MainCamera";
        Add<Camera>(camGo, c => c.orthographic = false);
        Add<lookatobj>(camGo, l => l.target = stage.transform);
        var viewer = Obj("Viewer");
        Add<changeCh>(viewer, v => { v.Monster = monsters; v.pumpkinB = pumpkin; });
        Add<ani_play>(viewer, a => a.monsters = monsters);
    }
}
