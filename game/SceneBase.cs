using UnityEngine;
using System.Collections;
using Bitrave.Azure;

/// <summary>
/// Base for scenes: runs one-time initialization on the first Update and routes the Escape key,
/// which is the Android back key, to navigation.
/// </summary>
public class SceneBase : MonoBehaviour
{
    /// <summary>
    /// Static, so a target set by one scene survives scene loads and takes priority over each
    /// scene's DefaultBackTarget.
    /// </summary>
    public static string NavigateBackTarget;
	public string SceneName = "SceneBase";
    public string DefaultBackTarget = "MainMenu";
	public bool playBackgroundMusic = true;
	public string backgroundMusicName = "SceneCommon";
    bool initializationStarted;
    bool initializationCompleted;
    protected bool navigatedAway;

	public bool IsInitialized
	{
		get { return this.initializationCompleted; }
	}

	void Awake()
	{
		OnAwakeOverride();
	}

	protected virtual void OnAwakeOverride()
	{	 
	}
	
	void Start()
	{
		this.OnStartOverride();
	}
	
	protected virtual void  OnStartOverride()
	{				
	}
	
	void Update()
	{
		// Called every frame but starts the coroutine only once, guarded by initializationStarted.
		InitializeAsync();
		OnUpdateOverride();
	}

    protected virtual void OnUpdateOverride()
    {
        //check for Android back key; a BackButtonHandler beside the scene handles it instead
        if (Input.GetKeyDown(KeyCode.Escape) && GetComponent<BackButtonHandler>() == null)
        {
            // An open message box consumes the back key first; the scene navigates only when no
            // box handled it.
            if (!MessageBoxManager.HandleBackButton())
            {
                this.HandleBackButton();
            }
        }
    }

	void InitializeAsync()
	{
		if (!this.initializationStarted)
		{
			this.initializationStarted = true;
			StartCoroutine(InitializeCoro());
		}
	}

    IEnumerator InitializeCoro()
    {
        //do some initialization, async.
        //One-time actions that need to be done by each scene, only do in the early Update()
		SceneManager.Initialize();
        this.InitBackgroundMusic();

        //hide the progress control.
        ProgressIndicator.Hide();

        // Set before the first yield, so IsInitialized is true in the same frame; the music
        // coroutine started above may still be running.
        this.initializationCompleted = true;
        yield return null;
    }

    private void InitBackgroundMusic()
    {
        this.StartCoroutine(this.OnInitBackgroundMusic());
    }

    /// <summary>
    /// Used by the BaseScene to initialize it's background music
    /// </summary>
    protected virtual IEnumerator OnInitBackgroundMusic()
    {
        if (this.playBackgroundMusic)
        {
            SoundManager.InvalidateInstance();
            SoundManager.PlayMusicWhenReady(null, this.backgroundMusicName, 1.0f);

			yield return new WaitForEndOfFrame ();

			// SceneManager.Initialize runs again here, an end of frame after music playback is
			// requested.
			SceneManager.Initialize();

			yield return new WaitForEndOfFrame ();
        }
    }

    /// <summary>
    /// Used to post callback after dialog box has been closed.
    /// </summary>
    void NavigateBack(object control)
    {
        this.OnNavigatingFrom(control);
    }

    /// <summary>
    /// Native Android BackKey
    /// </summary>
    public bool HandleBackButton()
    {
        //Prevent other clicks. We have to make one selection from this convesration
        //screen.
        if (this.navigatedAway)
            return false;
        // After one navigation, further back presses return false so only one level load is
        // started.
        return this.OnBackButtonPressed();
    }

    protected virtual bool OnBackButtonPressed()
    {
        return this.OnNavigatingFrom(null);
    }

    /// <summary>
    /// Target order: static NavigateBackTarget, then DefaultBackTarget, then "MainMenu" when both
    /// are empty.
    /// </summary>
    protected virtual bool OnNavigatingFrom(object param)
    {
        //Default. Just navigate backwards. 
        if (!string.IsNullOrEmpty(NavigateBackTarget))
        {
            LevelLoader.LoadLevel(NavigateBackTarget, null, true);
        }
        else if (!string.IsNullOrEmpty(this.DefaultBackTarget))
        {
            LevelLoader.LoadLevel(this.DefaultBackTarget, null, true);
        }
        else
        {
            LevelLoader.LoadLevel("MainMenu", null, true);
        }
        this.navigatedAway = true;
        return true;
    }
}
