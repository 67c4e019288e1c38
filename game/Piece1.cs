/*
 * Drives one board token: it decides whether the token may move with the current dice, plans its
 * path, animates it hop by hop and sends captured opposing tokens back to base. Board occupancy
 * lives in the static GameBoardScene.f array, indexed by field number and holding the owner's
 * player number or 0 when empty. A click reaches Click, which calls CreateMoveList and then
 * MakeMoveList; MakeMoveList updates f at once and sets moving, and Update then calls MovePiece
 * each frame until the last hop, where EatPiece and ChangeMode run. Turn, throw count and CPU
 * flags are shared with GameBoardScene and CPU.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Piece1 : MonoBehaviour {
	
	public static string[] PieceTags = new string[] {
		"PNone",
		"P1",
		"P2",
		"P3",
		"P4"
	};
	/// <summary>
	/// Gives the player number stored in f for a piece tag, and 0 for any other tag.
	/// </summary>
	public static int GetTurnFromTag(string tag) {
		switch(tag) {
		case "P1": return 1;
		case "P2": return 2;
		case "P3": return 3;
		case "P4": return 4;
		default: return 0;
		}
	}

	/// <summary>
	/// Fields advanced on the main track; reaching roadLimit marks the piece as near home.
	/// </summary>
	public int road;

	public int roadLimit;
	
	public int roadEnd;

	/// <summary>
	/// Highest field of this piece's home stretch; once near home, moves past it are refused.
	/// </summary>
	public int fieldLimit;
	
	public bool nearHome;
	
	public int[] homeFields;
	
	/// <summary>
	/// Fields that are stepped over: landing on one adds 4 more to the field number.
	/// </summary>
	public int[] skipFields;
	
	/// <summary>
	/// Field entered from base; cField holds the current field.
	/// </summary>
	public int sField;
	
	public int cField;
	
	/// <summary>
	/// Index into this player's base slot names, used when the piece is captured.
	/// </summary>
	public int baseField;
	
	public PieceMode pMode;
	
	public AnimationCurve moveCurve;
	
	public bool moving;
	
	public bool resuming;
	
	/// <summary>
	/// Progress from 0 to 1 of the current hop in MovePiece.
	/// </summary>
	public float counter;
	
	public Vector3 startPos;
	
	/// <summary>
	/// World positions of the hops, walked by the index cmove.
	/// </summary>
	private List<Vector3> moveList;
	
	private int cmove;
	
	private GameBoardScene gameScript;
	
	private CPU cpuScript;
	
	/// <summary>
	/// Player number and field of a capture that waits for the move animation to end; both 0 means
	/// none.
	/// </summary>
	public int toEatP;
	
	public int toEatF;
	
	/// <summary>
	/// Field numbers of the planned path, built by CreateMoveList or JumpToField and turned into
	/// positions by MakeMoveList.
	/// </summary>
	private List<int> FL;

	public GameObject activeIndicator;

	private Transform lookAtTarget;

	float lookAtSpeed = 2f;

	void Start() {

		// Objects named game, CPU and dice must exist in the scene when the piece starts.
		gameScript = GameObject.Find("game").GetComponent<GameBoardScene>();
		
		cpuScript = GameObject.Find("CPU").GetComponent<CPU>();

		lookAtTarget = GameObject.Find("dice").transform;

		if(activeIndicator == null) {
			var helper = GetComponentInChildren<SelectorHelper>();
			if(helper != null) {
				activeIndicator = helper.gameObject;
			}
		}
	}
		
	void Update(){
		if (nearHome) {
			if (pMode == PieceMode.InGame) {
				// A near-home piece becomes InPack once every field from cField + 1 to fieldLimit
				// is occupied; e.g. fieldLimit 60 and cField 58 checks f[59] and f[60]. A piece
				// already on fieldLimit has w = 0 and is packed at once.
				int w = fieldLimit - cField;
				int r = 0;
				
				if (w > 0) {
					for (int i = 1; i <= w; i++) {
						if( GameBoardScene.f[cField + i] == 0 ) {
							r++;
						}
					}
				} // w>0
				
				if (r == 0) {
					pMode = PieceMode.InPack;
				}
			}
		}
		
		// once the road limit is reached, the piece is near home
		if (road >= roadLimit) {
			nearHome = true;
		}
		
		if (moving) {
			MovePiece(toEatP, toEatF);
		}

		// Turns the piece toward the dice at 2 radians per second.
		Vector3 targetDir = lookAtTarget.position - transform.position;
		float step = lookAtSpeed * Time.deltaTime;
		
		Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, step, 0.0f);
		Debug.DrawRay(transform.position, newDir, Color.red);
		transform.rotation = Quaternion.LookRotation(newDir);

		UpdateSelector();
	}

	void UpdateSelector() {
		if(activeIndicator != null) {
			if(GameBoardScene.gameMode == Mode.select && GameBoardScene.winner == PlayerTurn.PNone) {
				// The indicator shows only during selection with no winner, and only on pieces
				// that CanIMove accepts for the current dice and turn.
				bool canIMove = this.CanIMove(GameBoardScene.diceNo, (int)GameBoardScene.turn);
				activeIndicator.SetActive(canIMove);
			} else {
				activeIndicator.SetActive(false);
			}
		}
	}

	void OnMouseUp() {
		// A mouse click moves a piece only when its tag matches the current turn and that seat is
		// human.
		if(GameBoardScene.gameMode == Mode.select && GameBoardScene.winner == PlayerTurn.PNone) {
			switch(gameObject.tag) {
			case "P1":
				if(GameBoardScene.turn == PlayerTurn.P1) {
					if(gameScript.players[1] == LudoPlayer.human) {
						Click(GameBoardScene.turn);
					}
				}
				break;
				
			case "P2":
				if(GameBoardScene.turn == PlayerTurn.P2) {
					if(gameScript.players[2] == LudoPlayer.human) {
						Click(GameBoardScene.turn);
					}
				}
				break;
				
			case "P3":
				if(GameBoardScene.turn == PlayerTurn.P3) {
					if(gameScript.players[3] == LudoPlayer.human) {
						Click(GameBoardScene.turn);
					}
				}
				break;
				
			case "P4":
				if(GameBoardScene.turn == PlayerTurn.P4) {
					if(gameScript.players[4] == LudoPlayer.human) {
						Click(GameBoardScene.turn);
					}
				}
				break;
			}
		}
	}
	
	public void Click(PlayerTurn p){
		int targetField = 0;

		// if in game, move the piece
		if (pMode == PieceMode.InGame) {
			
			if (nearHome == false) { // normal fields

				// GetTargetField applies skips and wraps past 56; the move is refused if this
				// player's own piece is there. road grows by the dice value, not by the skipped
				// fields.
				targetField = GetTargetField(cField, GameBoardScene.diceNo);
				
				// if the target field has opponent token, eat it
				if (GameBoardScene.f[targetField] != (int)p) {
					CreateMoveList();
					MakeMoveList();
					road += GameBoardScene.diceNo;

				}
				
			} else { // near home
				
				// The home stretch has no skips or wrap, and a throw that passes fieldLimit moves
				// nothing.
				targetField = cField + GameBoardScene.diceNo;

				if (targetField > fieldLimit) {

					bool didCheckFoundMove = false;

					// On overshoot, if another piece of this player can move, nothing happens so
					// that piece can be picked; otherwise a 6 still gives the same player one more
					// throw and any other value passes the turn.
					if(GameBoardScene.diceNo == 6) {

						didCheckFoundMove = this.CheckForMove();
						
						if (didCheckFoundMove) {
							return;
						}
		
						this.moving = false;
						GameBoardScene.gameMode = Mode.dice;
						
						this.cpuScript.isThrow = false;
						this.cpuScript.isSelect = false;

						GameBoardScene.throwNo = 1;

					} else {

						didCheckFoundMove = this.CheckForMove();
						
						if (didCheckFoundMove) {
							return;
						}

						this.ChangePlayer();
					}
					
				} else {

					if (GameBoardScene.f[targetField] != (int)p) {
						this.CreateMoveList();
						this.MakeMoveList();
					} // opponent

				} // fieldlimit
				
			} // nearhome
		} // pmode
		
		// if in base, move the piece to start field
		if (GameBoardScene.diceNo == 6 && pMode == PieceMode.InBase && GameBoardScene.f[sField] != (int)GameBoardScene.turn) {
			
			Vector3 startPosition;

			// Start spots are found by the field tags 1, 15, 29 and 43 for players 1 to 4.
			switch (GameBoardScene.turn) {
			case PlayerTurn.P1: startPosition = GameObject.FindWithTag("1").transform.position; break;
			case PlayerTurn.P2: startPosition = GameObject.FindWithTag("15").transform.position; break;
			case PlayerTurn.P3: startPosition = GameObject.FindWithTag("29").transform.position; break;
			case PlayerTurn.P4: startPosition = GameObject.FindWithTag("43").transform.position; break;
			default: throw new InvalidProgramException("Unexpected player turn value.");
			}
			
			iTween.MoveTo(gameObject, startPosition, 2f);
			
			pMode = PieceMode.InGame;
			cField = sField;
			
			// An opponent on the start field is captured at once, and f is then overwritten with
			// this player.
			if (GameBoardScene.f[sField] != 0 && GameBoardScene.f[sField] != (int)GameBoardScene.turn) {
				toEatP = GameBoardScene.f[sField];
				toEatF = sField;
				EatPiece(toEatP, toEatF);
			}
			
			GameBoardScene.f[sField] = (int)GameBoardScene.turn;
			
			// Entering the board gives the same player another throw.
			ChangePlayMode();
		}
	}
	
	// only applies to "not near home" state fields
	private int GetTargetField(int currField, int diceNo) {

		// Steps once per pip and adds 4 whenever a step lands on a skip field, wrapping only at
		// the end. E.g. cField 10, dice 3, skipFields holding 12: 11, then 12 becomes 16, then 17.
		// From 55 with dice 3 and no skips: 58, wrapped to 2.
		int targetField = currField;

		for(int i = 1; i <= diceNo; i++) {
			
			targetField++;
			
			if(this.CheckField(targetField)) {
				targetField += 4;
			}
		}
		
		if (targetField > 56) {
			targetField -= 56;
		}

		return targetField;
	}
	
	// change mode to dice mode, get ready for throwing
	void ChangePlayMode() {
		
		// Keeps the current player and readies one throw, clearing the CPU flags so the CPU acts
		// again.
		cpuScript.isThrow = false;
		cpuScript.isSelect = false;
		GameBoardScene.gameMode = Mode.dice;
		GameBoardScene.throwNo = 1;
	}
	
	// if the target field has opponent token, eat it
	void MakeMoveList() {

		// Occupied fields on the path get no hop, so the piece passes over them in one arc.
		moveList = new List<Vector3>();
		
		Vector3 nextPos;

		for (int i = 0; i < FL.Count; i++) {
			if (GameBoardScene.f [FL [i]] == 0) {
				nextPos = GameObject.FindWithTag (FL [i].ToString ()).transform.position;
				
				moveList.Add(nextPos);
			}
		}
		
		// FL must not be empty. If an opponent holds the last field, that field gets a hop and is
		// recorded as a capture for MovePiece.
		int tf = FL[FL.Count-1];

		// is eating required?
		if ( GameBoardScene.f[tf] != 0 && GameBoardScene.f[tf] != (int)GameBoardScene.turn ) {
			toEatP = GameBoardScene.f[tf];
			toEatF = tf;

			nextPos = GameObject.FindWithTag (tf.ToString ()).transform.position;
			
			moveList.Add(nextPos);
		}

		startPos = transform.position;
		
		// f changes before the animation starts, so other code sees the new field while the piece
		// is still moving.
		GameBoardScene.f[cField] = 0;
		GameBoardScene.f[tf] = GetTurnFromTag(tag);
		cField = tf;
		
		GameBoardScene.gameMode = Mode.move;
		moving = true;
	}
	
	void CreateMoveList(){
		FL = new List<int>();
		
		// Steps like GetTargetField but wraps at every step and records each field; e.g. from 55
		// with dice 3: 56, 1, 2.
		int targetf = cField;
		
		for (int i = 1; i <= GameBoardScene.diceNo; i++) {
			targetf = targetf + 1;
			
			if (CheckField(targetf)) {
				targetf += 4;
			}
			
			if (targetf > 56) {
				targetf -= 56;
			}
			
			FL.Add(targetf);
		}
	}

	/// <summary>
	/// Places the piece on a given field without dice; resuming makes ChangeMode keep the turn
	/// afterwards.
	/// </summary>
	public void JumpToField(int targetField) {

		if(targetField == cField) {
			return;
		}

		this.FL = new List<int>();

		if(this.pMode == PieceMode.InBase) {
			this.cField = sField;
			this.pMode = PieceMode.InGame;
		}
		
		int currField = this.cField;

		// A target behind cField is raised by 56 so the walk goes forward through the wrap; e.g.
		// cField 50 and target 3 gives 59, and the loop visits 51 to 56, then 1, 2, 3.
		if(targetField < this.cField) {
			targetField += 56;
		}

		// A target equal to sField is reached by a direct tween to the start spot.
		if(this.sField == targetField) {
			Vector3 houseSpawnPosition;

			switch ((PlayerTurn)GetTurnFromTag(this.gameObject.tag)) {
			case PlayerTurn.P1: houseSpawnPosition = GameObject.FindWithTag("1").transform.position; break;
			case PlayerTurn.P2: houseSpawnPosition = GameObject.FindWithTag("15").transform.position; break;
			case PlayerTurn.P3: houseSpawnPosition = GameObject.FindWithTag("29").transform.position; break;
			case PlayerTurn.P4: houseSpawnPosition = GameObject.FindWithTag("43").transform.position; break;
			default: throw new InvalidProgramException("Unexpected player turn value.");
			}

			iTween.MoveTo(this.gameObject, houseSpawnPosition, 2f);
			this.pMode = PieceMode.InGame;
		} else {
			for(int i = this.cField; i < targetField; i++) {
				currField++;

				if(currField > 56) {
					currField -= 56;
				}

				// Here skip fields are left out of the path and of road instead of adding 4.
				if(!this.CheckField(currField)) {
					this.road++;

					if(this.road >= this.roadLimit) {
						this.nearHome = true;
					}

					this.FL.Add(currField);
				}
			}

			this.resuming = true;
			MakeMoveList();
		}
	}
	
	bool CheckField(int fieldId){
		for (int i = 0; i < skipFields.Length; i++) {
			if (fieldId == skipFields[i]) {
				return true;
			}
		}
		return false;
	}
	
	public bool CanIMove(int dc, int p){

		// Pieces of other players are refused; p indexes PieceTags, so it must be 0 to 4.
		if (gameObject.tag != PieceTags[p]) {
			return false;
		}

		if (pMode == PieceMode.InBase) {
			if (dc == 6 && GameBoardScene.f[sField] != p) {
				return true;
			}
			return false;
		}

		if (pMode == PieceMode.InGame) {
			int targetField = cField + dc;

			if (nearHome == false) {

				int targetField2 = GetTargetField(cField, dc);

				if (GameBoardScene.f[targetField2] != p) {
					return true;
				}
				return false;
			}

			// Near home, the target must stay within fieldLimit and must not hold this player's
			// piece.
			if (targetField <= fieldLimit) {
				if (GameBoardScene.f[targetField] != p) {
					return true;
				}
			}
		}

		if (pMode == PieceMode.InPack) {
			return false;
		}

		return false;
	}
	
	void MovePiece(int ep, int ef){
		
		if (counter < 1.0) {
			// At 5 per second a hop takes about 0.2 seconds; Lerp clamps counter above 1, and
			// moveCurve supplies the height instead of the lerped y.
			counter += 5f * Time.deltaTime;
			
			float h = moveCurve.Evaluate(counter);
			Vector3 a = Vector3.Lerp(startPos, moveList[cmove], counter);
			a.y = h;
			
			transform.position = a;
		} else {
			
			counter = 0;
			
			gameScript.MoveSound();
			
			// After the last hop the pending capture runs, then ChangeMode decides the next turn.
			if (cmove < moveList.Count - 1) {
				cmove++;
				startPos = transform.position;
			} else {
				cmove = 0;
				
				if (toEatP > 0 || toEatF > 0) {
					EatPiece(ep, ef);
				}
				
				ChangeMode();
			}
		}
	}
	
	/// <summary>
	/// Sends the first piece of the given player found on field back to its base slot, resetting
	/// its field, road and mode, then clears the pending capture. f is left alone because callers
	/// overwrite it with the mover.
	/// </summary>
	void EatPiece(int player, int field){
		string tn = "";
		
		switch (player) {
		case 1: tn = "P1"; break;
		case 2: tn = "P2"; break;
		case 3: tn = "P3"; break;
		case 4: tn = "P4"; break;
		default: throw new InvalidProgramException("Unexpected player turn value.");
		}
		
		GameObject[] e = GameObject.FindGameObjectsWithTag (tn);
		
		foreach (GameObject ent in e) {
			int efs = ent.GetComponent<Piece1>().cField;
			
			if (efs == field) {
				ent.GetComponent<Piece1>().cField = 0;
				ent.GetComponent<Piece1>().road = 0;
				ent.GetComponent<Piece1>().nearHome = false;
				ent.GetComponent<Piece1>().pMode = PieceMode.InBase;
				
				int j = ent.GetComponent<Piece1>().baseField;
				string baseFieldSlotName;

				switch (player) {
				case 1: baseFieldSlotName = gameScript.p1base[j]; break;
				case 2: baseFieldSlotName = gameScript.p2base[j]; break;
				case 3: baseFieldSlotName = gameScript.p3base[j]; break;
				case 4: baseFieldSlotName = gameScript.p4base[j]; break;
				default: throw new InvalidProgramException("Unexpected player turn value.");
				}
				
				Vector3 p = GameObject.Find(baseFieldSlotName).transform.position;
				
				iTween.MoveTo(ent, p, 2f);
				
				toEatP = 0;
				toEatF = 0;
				return;
			}
		}
	}
	
	void ChangeMode() {
		
		moving = false;
		
		// after a win the turn does not pass on
		if (!resuming && GameBoardScene.winner == PlayerTurn.PNone) {
			// A 6 lets the same player throw again; any other value passes the turn.
			if (GameBoardScene.diceNo == 6) { 
				
				moving = false;
				GameBoardScene.throwNo = 1; 
				GameBoardScene.gameMode = Mode.dice;
				
				cpuScript.isThrow = false;
				cpuScript.isSelect = false;
			} else {
				ChangePlayer();
			}
		}
		
		resuming = false;
	}

	void ChangePlayer() {
		int tx;

		// Tries the following seats in order, wrapping after 4, and the first human or CPU seat
		// takes the turn; e.g. turn 3 with seat 4 off and seat 1 human gives turn 1. At i = 4 the
		// current seat itself is tried, so a sole active player keeps the turn.
		for(int i = 1; i < 5; i++) {

			tx = (int)GameBoardScene.turn;
			tx += i;

			if (tx > 4) {
				tx -= 4;
			}

			// check if the next player is human or CPU, if yes change the turn
			if(this.gameScript.players[tx] == LudoPlayer.human || this.gameScript.players[tx] == LudoPlayer.cpu) {
				GameBoardScene.turn = (PlayerTurn)tx;
				CheckThrowNo(tx);
				break;
			}
		}

		GameBoardScene.gameMode = Mode.dice;
		this.cpuScript.isThrow = false;
		this.cpuScript.isSelect = false;
		
	}
	
	/// <summary>
	/// A player with no piece on the board gets 3 throws, otherwise 1; packed pieces do not count.
	/// </summary>
	void CheckThrowNo(int player) {
		
		int r = 0;
		string tn = "";

		switch (player) {
		case 1: tn = "P1"; break;
		case 2: tn = "P2"; break;
		case 3: tn = "P3"; break;
		case 4: tn = "P4"; break;
		default: throw new InvalidProgramException("Unexpected player turn value.");
		}

		GameObject[] e = GameObject.FindGameObjectsWithTag(tn);
		
		foreach (GameObject ent in e) {
			PieceMode pMode = ent.GetComponent<Piece1>().pMode;
			
			if (pMode == PieceMode.InGame) {
				r++;
			}
		}
		
		if (r == 0) {
			GameBoardScene.throwNo = 3;
		} else {
			GameBoardScene.throwNo = 1;
		}
	}

	/// <summary>
	/// True when any piece of the current player can move with the current dice.
	/// </summary>
	private bool CheckForMove() {
		int p;
		GameObject[] e;

		switch (GameBoardScene.turn) {
		case PlayerTurn.P1: {
			e = GameObject.FindGameObjectsWithTag("P1");
			p = 1;
			break;
		}
		case PlayerTurn.P2: {
			e = GameObject.FindGameObjectsWithTag("P2");
			p = 2;
			break;
		}
		case PlayerTurn.P3: {
			e = GameObject.FindGameObjectsWithTag("P3");
			p = 3;
			break;
		}
		case PlayerTurn.P4: {
			e = GameObject.FindGameObjectsWithTag("P4");
			p = 4;
			break;
		}
		default: throw new InvalidProgramException("Unexpected player turn value.");
		}

		foreach (GameObject ent in e) {
			if (ent.GetComponent<Piece1>().CanIMove(GameBoardScene.diceNo, p)) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Fields left before roadEnd.
	/// </summary>
	int GetCPUHouseDist(){
		return roadEnd - road;
	}
	
	/// <summary>
	/// True when the move lands on an opponent; a near-home overshoot gives false.
	/// </summary>
	public bool CanCPUEat() {

		int targetField;

		if (this.nearHome == false) {
			targetField = GetTargetField(cField, GameBoardScene.diceNo);
			
			if (GameBoardScene.f[targetField] != 0 && GameBoardScene.f[targetField] != (int)GameBoardScene.turn) {
				return true;
			}
		} else {
			// near home entry
			int targetField2 = cField + GameBoardScene.diceNo;

			if (targetField2 > fieldLimit) {
				return false;
			}

			if (GameBoardScene.f[targetField2] != 0 && GameBoardScene.f[targetField2] != (int)GameBoardScene.turn) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same rules as CanIMove for pieces on the board, without the tag and base checks.
	/// </summary>
	public bool CanCPUMove() {

		int targetField;

		if (nearHome == false) { // normal fields

			targetField = GetTargetField(cField, GameBoardScene.diceNo);

			if (GameBoardScene.f[targetField] != (int)GameBoardScene.turn) {
				return true;
			}
		} else {
			int targetField2 = cField + GameBoardScene.diceNo;

			if (targetField2 > fieldLimit) {
				return false;
			}

			if (GameBoardScene.f[targetField2] != (int)GameBoardScene.turn) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Compares the GetTargetField result with the first four homeFields, even for near-home
	/// pieces.
	/// </summary>
	public bool IsCPUHouse() {
		
		int targetField = GetTargetField(cField, GameBoardScene.diceNo);
		
		for (int i = 0; i < 4; i++) {
			if (targetField == homeFields[i]) {
				return true;
			}
		}

		return false;
	}
}
