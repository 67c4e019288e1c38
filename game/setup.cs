/*
 * Runs the seat-setup menu. Each of four seats holds a value that arrow buttons step through
 * SelectPlayer and that is shown as the matching pstatus text. Everything is drawn on an 800 by
 * 550 virtual canvas scaled to the screen. The OK button makes the first seat with a nonzero value
 * the starting turn and loads scene 1. The object is kept across that load, so its seat fields
 * stay readable afterwards.
 */
using UnityEngine;

public class setup : MonoBehaviour
{
    public GUISkin ludoSkin;
    public Texture2D title;   
    public int p1set; 
    public int p2set;
    public int p3set;    
    public int p4set;
    public int gTurn;
    /// <summary>
    /// Seat values index this array directly and range from 0 to 2, so it needs at least three
    /// entries.
    /// </summary>
    public string[] pstatus;
    public AudioClip navSound;
    
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        
        // Starting table: seat 1 at value 1, seat 2 at value 2, seats 3 and 4 at value 0.
        gTurn = 0;
        p1set = 1;
        p2set = 2;
        p3set = 0;
        p4set = 0;
    }

    void Start()
    {                       
        Resources.UnloadUnusedAssets();
    }
    
    void OnGUI()
    {
        GUI.skin = ludoSkin;
        // Maps the 800×550 layout onto the real screen: a 1600×1100 screen gives factors 2 and 2,
        // so the OK button at x 358 starts at pixel 716.
        GUI.matrix = Matrix4x4.Scale(new Vector3(Screen.width / 800.0f, Screen.height / 550.0f, 1.0f));
        GUI.DrawTexture(new Rect(0, 0, 800, 550), title, ScaleMode.ScaleToFit, true, 0);
       
        // Seat 2 is shown top left, seat 3 top right, seat 1 bottom left and seat 4 bottom right,
        // each flanked by its own left and right arrow buttons.
        GUI.Label(new Rect(135, 192, 165, 40), pstatus[p2set], "info");
        GUI.Label(new Rect(490, 192, 165, 40), pstatus[p3set], "info");
        GUI.Label(new Rect(70, 490, 165, 40), pstatus[p1set], "info");
        GUI.Label(new Rect(565, 490, 165, 40), pstatus[p4set], "info");
        
        if (GUI.Button(new Rect(95, 192, 35, 40), "", "lbutton")){ 
            // Uses the legacy audio shortcut, so an AudioSource must sit on this GameObject.
            audio.PlayOneShot(navSound);
            p2set = SelectPlayer(p2set, -1); }
        
        if (GUI.Button(new Rect(305, 192, 35, 40), "", "rbutton")){ 
            audio.PlayOneShot(navSound);
            p2set = SelectPlayer(p2set, 1); }
        
        if (GUI.Button(new Rect(30, 490, 35, 40), "", "lbutton")){ 
            audio.PlayOneShot(navSound);
            p1set = SelectPlayer(p1set, -1); }
        
        if (GUI.Button(new Rect(240, 490, 35, 40), "", "rbutton")){ 
            audio.PlayOneShot(navSound);
            p1set = SelectPlayer(p1set, 1); }
        
        if (GUI.Button(new Rect(448, 192, 35, 40), "", "lbutton")){ 
            audio.PlayOneShot(navSound);
            p3set = SelectPlayer(p3set, -1); }
       
        if (GUI.Button(new Rect(660, 192, 35, 40), "", "rbutton")){ 
            audio.PlayOneShot(navSound);
            p3set = SelectPlayer(p3set, 1); }
               
        if (GUI.Button(new Rect(525, 490, 35, 40), "", "lbutton")){ 
            audio.PlayOneShot(navSound);
            p4set = SelectPlayer(p4set, -1); }
        
        if (GUI.Button(new Rect(735, 490, 35, 40), "", "rbutton")){ 
            audio.PlayOneShot(navSound);
            p4set = SelectPlayer(p4set, 1); }
        
        if (GUI.Button(new Rect(358, 220, 80, 80), "", "okbutton"))
        {
            // Checks seats in order 1 to 4: with p1set 0 and p2set 2, gTurn becomes 2.
            if (p1set > 0) gTurn = 1;
            else if (p2set > 0) gTurn = 2;
            else if (p3set > 0) gTurn = 3;
            else if (p4set > 0) gTurn = 4;
            audio.PlayOneShot(navSound);            
            // Only starts when some seat was active, so a table of all empty seats stays on the
            // menu. Once the game loads the menu stops drawing; the board still reads its choices.
            if (gTurn>0)
            {
                Application.LoadLevel(1);            	
                enabled = false;
            }
        }
    }

    /// <summary>
    /// Steps a seat value by step and wraps it inside 0 to 2: 2 plus 1 gives 0 and 0 minus 1 gives 2.
    /// </summary>
    public int SelectPlayer(int seatValue, int step)
    {
        seatValue = seatValue + step;
        // Only the bounds are checked, so any result above 2 becomes 0 and any result below 0
        // becomes 2. For example, 1 + 3 gives 0 rather than wrapping to 1.
        if (seatValue > 2) seatValue = 0; 
        if (seatValue < 0) seatValue = 2;
        return seatValue;
    }    
}
