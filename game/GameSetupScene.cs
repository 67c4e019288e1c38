/*
 * Lets each of the four seats be set to off, human or computer before a match, then starts the
 * board scene. LoadSetup fills the four mode fields on awake, and both GUI layouts change them
 * through SelectPlayer. SaveSetup writes them to PlayerPrefs just before the board loads. The
 * object is kept across scene loads, so it still exists after the board scene starts. When a saved
 * game exists, the second layout offers only resuming it or discarding it.
 */
using UnityEngine;

public class GameSetupScene : SceneBase {
	
	public GUISkin ludoSkin;
	
	public Texture2D title;
	
	/// <summary>
	/// Seat modes, kept in 0 to 2 by SelectPlayer and used as indices into pstatus.
	/// </summary>
	public int p1set;
	public int p2set;
	public int p3set;
	public int p4set;
	
	/// <summary>
	/// First active seat in order 1 to 4, set by the start buttons; while it is 0 the board is not
	/// loaded.
	/// </summary>
	public int gTurn;
	
	/// <summary>
	/// Labels indexed by a seat mode, so it needs at least three entries.
	/// </summary>
	public string[] pstatus;
	
	public AudioClip navSound;

	/// <summary>
	/// Chooses which of the two layouts OnGUI draws.
	/// </summary>
	public bool useGUI2;
	
	public GameData savedGameData;
	/// <summary>
	/// True while a review prompt is open, so neither layout draws or takes input.
	/// </summary>
	bool hideGUI;
	protected override void OnAwakeOverride() {
		
		base.OnAwakeOverride();
		
		DontDestroyOnLoad(gameObject);
		
		gTurn = 0;
		
		// Slot 0 saved game; null means there is none, and a non-null value switches OnGUI2 into
		// resume mode.
		this.savedGameData = GameData.TryReadSavedGame(0);
		
		this.LoadSetup();
	}
	
	/// <summary>
	/// Defaults are seat 1 human, seat 3 computer, seats 2 and 4 off; without a saved game these
	/// defaults stand.
	/// </summary>
	void LoadSetup(){
		p1set = 1;
		p2set = 0;
		p3set = 2;
		p4set = 0;
		
		// if a game was in progress, load the player controller settings from that
		if (savedGameData != null)
		{
			// playerModes is read at indices 1 to 4, so it must have at least five entries.
			p1set = savedGameData.playerModes[1];
			p2set = savedGameData.playerModes[2];
			p3set = savedGameData.playerModes[3];
			p4set = savedGameData.playerModes[4];
			
			// if a setup was saved previously, load the player controller settings from that
			if (PlayerPrefs.HasKey("P1Set"))
				p1set = PlayerPrefs.GetInt("P1Set");
			
			if (PlayerPrefs.HasKey("P2Set"))
				p2set = PlayerPrefs.GetInt("P2Set");
			
			if (PlayerPrefs.HasKey("P3Set"))
				p3set = PlayerPrefs.GetInt("P3Set");
			
			if (PlayerPrefs.HasKey("P4Set"))
				p4set = PlayerPrefs.GetInt("P4Set");
		}
	}
	
	/// <summary>
	/// Writes the four modes under the keys LoadSetup reads; every start path and Resume calls it
	/// right before the board loads.
	/// </summary>
	void SaveSetup(){
		PlayerPrefs.SetInt("P1Set", p1set);
		PlayerPrefs.SetInt("P2Set", p2set);
		PlayerPrefs.SetInt("P3Set", p3set);
		PlayerPrefs.SetInt("P4Set", p4set);
		
		// just to make sure the player enjoys every pref change immidietly, do a save
		PlayerPrefs.Save();
	}
	
	protected override void OnStartOverride() {

		base.OnStartOverride();

		// Frees assets the previous scene left unreferenced.
		Resources.UnloadUnusedAssets();
	}
	
	protected override bool OnNavigatingFrom(object param) {
		// the setup survives scene loads, so leaving it by Back ends it here
		Destroy(gameObject);
		return base.OnNavigatingFrom(param);
	}
	
	void OnGUI() {
		
		if(hideGUI)
			return;

		if(useGUI2) {
			OnGUI2();
		} else {
			OnGUI1();
		}
	}

	void OnGUI1() {

		GUI.skin = ludoSkin;
		
		// Draws on an 800 by 550 virtual canvas stretched to the screen; on a 1600 by 1100 screen
		// every rect is scaled by 2.
		GUI.matrix = Matrix4x4.Scale(new Vector3(Screen.width / 800.0f, Screen.height / 550.0f, 1));
		
		GUI.DrawTexture(new Rect(0, 0, 800, 550), title, ScaleMode.ScaleToFit, true, 0f);
		
		// Seats 2 and 3 sit at the top and seats 1 and 4 at the bottom; each pair of arrow buttons
		// steps that seat's mode down or up.
		GUI.Label(new Rect(135, 192, 165, 40), pstatus[p2set], "info");
		GUI.Label(new Rect(490, 192, 165, 40), pstatus[p3set], "info");
		GUI.Label(new Rect(70, 490, 165, 40), pstatus[p1set], "info");
		GUI.Label(new Rect(565, 490, 165, 40), pstatus[p4set], "info");
		
		if (GUI.Button(new Rect(95, 192, 35, 40), string.Empty, "lbutton")) { 
			audio.PlayOneShot(navSound);
			
			p2set = SelectPlayer(p2set, -1);
		}
		
		if (GUI.Button(new Rect(305, 192, 35, 40), string.Empty, "rbutton")) { 
			audio.PlayOneShot(navSound);
			
			p2set = SelectPlayer(p2set, 1);
		}
		
		if (GUI.Button(new Rect(30, 490, 35, 40), string.Empty, "lbutton")) {
			audio.PlayOneShot(navSound);
			
			p1set = SelectPlayer(p1set, -1);
		}
		
		if (GUI.Button(new Rect(240, 490, 35, 40), string.Empty, "rbutton")) { 
			audio.PlayOneShot(navSound);
			
			p1set = SelectPlayer(p1set, 1);
		}
		
		if (GUI.Button(new Rect(448, 192, 35, 40), string.Empty, "lbutton")) { 
			audio.PlayOneShot(navSound);
			
			p3set = SelectPlayer(p3set, -1);
		}
		
		if (GUI.Button(new Rect(660, 192, 35, 40), string.Empty, "rbutton")) { 
			audio.PlayOneShot(navSound);
			
			p3set = SelectPlayer(p3set, 1);
		}
		
		if (GUI.Button(new Rect(525, 490, 35, 40), string.Empty, "lbutton")) {
			audio.PlayOneShot(navSound);
			
			p4set = SelectPlayer(p4set, -1);
		}
		
		if (GUI.Button(new Rect(735, 490, 35, 40), string.Empty, "rbutton")) {
			audio.PlayOneShot(navSound);
			
			p4set = SelectPlayer(p4set, 1);
		}
		
		// Picks the first non-off seat in order 1 to 4 as gTurn; with all seats off nothing loads,
		// but a single active seat is enough here, unlike OnGUI2.
		if (GUI.Button(new Rect(358, 220, 80, 80), string.Empty, "okbutton")) {
			if (p1set > 0) {
				gTurn = 1;
			} else if (p2set > 0) {
				gTurn = 2;
			} else if (p3set > 0) {
				gTurn = 3;
			} else if (p4set > 0) {
				gTurn = 4;
			}
			
			audio.PlayOneShot(navSound);
			
			if (gTurn > 0) {
				// save the current setup - so that it can be read from the GameBoard scene
				SaveSetup();
				
				Application.LoadLevel("GameBoardScene");
			}
		}
	}
	
	void OnGUI2() {
		GUI.skin = ludoSkin;
		
		GUI.matrix = Matrix4x4.Scale(new Vector3(Screen.width/800.0f,Screen.height/550.0f,1));
		
		if(savedGameData != null) {
			GUI.Label(new Rect(0, 20, 800, 100), "You have a saved game.\nTap resume to continue where you left off.", "info");
		} else {
			GUI.Label(new Rect(0, 20, 800, 100), "Tap on monsters to chose between\n'Human', 'Computer', or 'Off'.", "info");	
		}
		
		GUI.Label(new Rect(45, 400, 165, 40), pstatus[p1set], "info");
		GUI.Label(new Rect(585, 400, 165, 40), pstatus[p2set], "info");
		GUI.Label(new Rect(225, 400, 165, 40), pstatus[p3set], "info");
		GUI.Label(new Rect(405, 400, 165, 40), pstatus[p4set], "info");
		
		// Resume mode draws only New Game and Resume, and the early return hides the seat buttons
		// until the save is discarded.
		if(savedGameData != null) {
			if (GUI.Button(new Rect(205, 230, 185, 50), "NEW GAME", "info")) {
				audio.PlayOneShot(navSound);
				
				// Deletes save slot 0 and clears the reference, so the next frame draws the normal
				// seat editor.
				GameData.DeleteSavedGame(0);
				
				savedGameData = null;
			}
			
			if (GUI.Button(new Rect(425, 230, 185, 50), "RESUME", "info")) {
				audio.PlayOneShot(navSound);
				
				// The saved modes are written back unchanged before the board loads.
				SaveSetup();
				
				LoadGameBoardScene(false);
			}
			
			return;
		}
		
		// Tapping a seat cycles its mode; seat 2 steps backward (off, computer, human) while the
		// others step forward (off, human, computer).
		if (GUI.Button(new Rect(585, 210, 170, 250), string.Empty, "monsterbutton")) { 
			audio.PlayOneShot(navSound);

			p2set = SelectPlayer(p2set, -1);
		}
		
		if (GUI.Button(new Rect(45, 210, 170, 250), string.Empty, "monsterbutton")) {
			audio.PlayOneShot(navSound);
			
			p1set = SelectPlayer(p1set, 1);
		}
		
		if (GUI.Button(new Rect(225, 210, 170, 250), string.Empty, "monsterbutton")) {
			audio.PlayOneShot(navSound);
			
			p3set = SelectPlayer(p3set, 1);
		}
		
		if (GUI.Button(new Rect(405, 210, 170, 250), string.Empty, "monsterbutton")) {
			audio.PlayOneShot(navSound);
			
			p4set = SelectPlayer(p4set, 1);
		}
		
		// Start is offered only when at least two seats are not off, which also guarantees gTurn
		// gets set below.
		int playerCount = 0;
		
		if (p4set > 0)
			playerCount++;
		
		if (p3set > 0)
			playerCount++;
		
		if (p1set > 0)
			playerCount++;
		
		if (p2set > 0)
			playerCount++;
		
		if (playerCount > 1) {
			
			GUI.Label(new Rect(0, 523, 800, 22), "TAP DICE TO START", "infosmall");

			if (GUI.Button(new Rect(358, 430, 80, 80), string.Empty, "okbutton")) {
				if (p1set > 0) {
					gTurn = 1;
				} else if (p2set > 0) {
					gTurn = 2;
				} else if (p3set > 0) {
					gTurn = 3;
				} else if (p4set > 0) {
					gTurn = 4;
				}
			
				audio.PlayOneShot(navSound);
			
				if (gTurn > 0) {
					SaveSetup();
				
					LoadGameBoardScene(false);
				}
			}
		} else {
			GUI.Label(new Rect(0, 523, 800, 22), "PLEASE SELECT AT LEAST 2 PLAYERS", "infosmall");
		}
	}
	
	/// <summary>
	/// Both calls here pass false, so the prompt branch stays off; when true, a prompt needs more
	/// than 10 ended sessions and fires at 15, 20 and every later multiple of 10, e.g. 25 does not
	/// qualify but 30 does.
	/// </summary>
	void LoadGameBoardScene(bool askForReview) {
		bool askForReviewNow = false;
		int sessionCount = ValviTix.ReviewManager.GetEventOccuranceCount(ValviTix.ReviewManager.CommonEvents.SessionEnd);
		
		// only ask for review after the 10th session
		if(askForReview && sessionCount > 10) {

			// ask for review between 10-20 sessions on every 5 sessions
			// and after that, after every 10 sessions
			if((sessionCount <= 20 && sessionCount % 5 == 0) || (sessionCount % 10 == 0)) {
				askForReviewNow = true;
			}
		}
		
		if(askForReviewNow) {
			// The GUI stays hidden until the prompt's callback runs, and that callback then loads
			// the board.
			hideGUI = true;
			ValviTix.ReviewManager.AskForReview(delegate { 
				hideGUI = false;
				LevelLoader.LoadLevel("GameBoardScene", null, true);
			});
		} else {
			LevelLoader.LoadLevel("GameBoardScene", null, true);
		}
	}
	
	/// <summary>
	/// Steps the mode by step and wraps it within 0 to 2, so 2 + 1 becomes 0 and 0 - 1 becomes 2.
	/// </summary>
	int SelectPlayer(int mode, int step){
		mode += step;
		
		// 0 | 1 | 2
		// NONE | HUMAN | COMPUTER
		
		if (mode > 2) {
			mode = 0;
		}
		
		if (mode < 0) {
			mode = 2;
		}
		
		return mode;
	}
}
