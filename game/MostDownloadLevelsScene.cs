/*
 * Shows one of several online puzzle lists as a swipe panel of ranked buttons, with the list
 * chosen by the static listType before the scene loads. Start picks the title, and for the Daily
 * and Weekly types it also resets the unseen new-level count in settings. Update waits for the
 * shared puzzle bank, counts down a per-type refresh timer and, when that reaches zero, asks the
 * bank for the list. Downloaded lists stay in static fields with their fetch times, so they
 * outlive the scene and are reused without a request for three minutes. Whatever is put in
 * _listToPopulate is drawn on the next frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BradaVik;
using ValviTix.Services;
using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

public class MostDownloadLevelsScene : MonoBehaviour
{
	public enum ListType
	{
		MostDownloads, Daily, Weekly, StaffPicks, Friends,
		/// <summary>
		/// Not a list type: its value is the count of real types, which Awake uses to seed one
		/// refresh timer per type.
		/// </summary>
		Max
	}

	public enum SceneState
	{
		Unknown,
		WaitForPuzzleBank,
		RefreshList,
		Idle
	}

	public static List<PuzzleData> MostDownloadList = new List<PuzzleData>();
	/// <summary>
	/// Each date holds the UTC time of the last successful download of the list above it. MinValue
	/// means never, which makes RefreshListHelper fetch on first use.
	/// </summary>
	public static DateTime MostDownloadListDate = DateTime.MinValue;

	public static List<PuzzleData> StaffPicksList = new List<PuzzleData>();
	public static DateTime StaffPicksListDate = DateTime.MinValue;

	public static List<PuzzleData> WeeklyList = new List<PuzzleData>();
	public static DateTime WeeklyListDate = DateTime.MinValue;

	public static List<PuzzleData> DailyList = new List<PuzzleData>();
	public static DateTime DailyListDate = DateTime.MinValue;

	/// <summary>
	/// Set through Open(ListType) before the scene loads; Start, Update and RefreshList all read it
	/// to pick the list.
	/// </summary>
	public static ListType listType = ListType.MostDownloads;

	public static string SceneName = "MostDownloadLevels";

	SceneState _sceneState = SceneState.Unknown;

	/// <summary>
	/// True while a request is out, so RefreshList and the refresh button don't start another. It
	/// is cleared by the reply, or at once when no request is made.
	/// </summary>
	bool _downloadingList = false;

	/// <summary>
	/// Update takes this list, nulls the field and draws the list, so each assignment is drawn
	/// once.
	/// </summary>
	List<PuzzleData> _listToPopulate;

	/// <summary>
	/// Holds the last list that finished downloading for each type; Start reads it to draw at once
	/// on reopening.
	/// </summary>
	static Dictionary<ListType, List<PuzzleData>> _cachedPuzzleData = new Dictionary<ListType, List<PuzzleData>>();
	/// <summary>
	/// Seconds left before each type refreshes. Starting at 0 makes the first ready Update refresh,
	/// and the timer only counts down while this scene runs.
	/// </summary>
	static Dictionary<ListType, float> _timeToRefreshList = new Dictionary<ListType, float>();

	public static void Open(ListType t)
	{
		listType = t;
		Open();
	}

	public static void Open()
	{
		LevelLoader.LoadLevel(SceneName);
	}

    private void Awake()
    {
	    // A zero timer is added only for a type not yet present, so timers left from an earlier
	    // visit keep their remaining time.
	    for (int i = 0; i < (int) ListType.Max; i++)
	    {
		    if (!_timeToRefreshList.ContainsKey((ListType) i)) _timeToRefreshList.Add((ListType) i, 0);
	    }

	    SoundManager.InvalidateInstance();
	    SoundManager.PlayMusicWhenReady(null, "SceneCommon", 1);
    }

    // Use this for initialization
    void Start ()
	{
	    SceneManager.Initialize();

	    UpdateMetadata();
		// Leaves _listToPopulate null when this type has never finished a download; otherwise the
		// cached list is drawn on the first ready Update.
		_cachedPuzzleData.TryGetValue(listType, out _listToPopulate);

		switch (listType)
		{
			case ListType.Daily:
			case ListType.Weekly:
				titleNewLevels.gameObject.SetActive(true);
				CycleTileData secondaryLiveTileData = new CycleTileData()
				{
					Count = 0,
					SmallBackgroundImage = new Uri(@"Assets/Tiles/FlipCycleTileSmall.png", UriKind.Relative),
					Title = "Skate Quest",
					CycleImages = new List<Uri>()
					{
						new Uri(@"Assets/Tiles/FlipCycleTileLarge.png", UriKind.Relative)
					}
				};
				// Write Live Tile cycle images to settings.
				string cycleImagesList = string.Empty;
				// The first path is added bare, so the joined string has a comma only between
				// paths, never at the start.
				foreach (Uri cycleUri in secondaryLiveTileData.CycleImages)
				{
					if (string.IsNullOrEmpty(cycleImagesList))
					{
						cycleImagesList += cycleUri.OriginalString;
					}
					else
					{
						cycleImagesList = cycleImagesList + "," + cycleUri.OriginalString;
					}
				}
				// Zeroes the unseen new-level count now that a new-level list is open, and writes
				// the image list with it in one call.
				Dictionary<string, object> keysValues = new Dictionary<string, object>();
				keysValues["UnseenNewOnlineLevelsCount"] = 0;
				keysValues["LiveTileImagesList"] = cycleImagesList;
				Utility.WriteSettings(keysValues);
				PuzzleBank.UpdateCommonLiveTile((string)null);
				break;
			case ListType.MostDownloads:
				titlePopularLevels.gameObject.SetActive(true);
				break;
			case ListType.StaffPicks:
				titleStaffPicks.gameObject.SetActive(true);
				break;
			default:
				titleNewLevels.gameObject.SetActive(true);
				break;
		}
		
		ProgressIndicator.Hide();
	}

	// Update is called once per frame
	void Update ()
	{
		// Until the bank is ready, Update only shows the waiting state: no timer counts down and
		// nothing is drawn.
		if (!PuzzleBank.SharedInstance.IsReady)
		{
			GoToState(SceneState.WaitForPuzzleBank);
			return;
		}
		else if (_sceneState == SceneState.Unknown || _sceneState == SceneState.WaitForPuzzleBank)
		{
			// Only Unknown and WaitForPuzzleBank move to Idle here; a RefreshList state is left by
			// the download reply.
			GoToState(SceneState.Idle);
		}

		// At zero or below a refresh runs, and RefreshList puts the timer back to
		// downloadDataInterval, for example 300 seconds.
		_timeToRefreshList[listType] -= Time.deltaTime;
		if (_timeToRefreshList[listType] <= 0)
		{
			GoToState(SceneState.RefreshList);
			RefreshList();
		}

		if (_listToPopulate != null)
		{
			// The field is cleared before drawing, so a list set later waits for a later frame.
			List<PuzzleData> list = _listToPopulate;
			_listToPopulate = null;
			PopulateList(list);
		}
	}

	/// <summary>
	/// Exit and enter actions run only on a real change, so calling this every frame with the same
	/// state does nothing.
	/// </summary>
	void GoToState(SceneState state)
	{
		if (_sceneState != state)
		{
			SceneState oldState = _sceneState;
			switch (oldState)
			{
				case SceneState.WaitForPuzzleBank:
					ProgressIndicator.Hide();
					break;

				default:
					break;
			}

			_sceneState = state;
			switch (_sceneState)
			{
				case SceneState.WaitForPuzzleBank:
					ProgressIndicator.Show("Connecting to puzzle bank...");
					break;

				case SceneState.Idle:
					ProgressIndicator.Hide();
					break;

				case SceneState.RefreshList:
					break;

				default:
					break;
			}
		}
	}

	/// <summary>
	/// Sets the subtitle formats and the key under which the panel remembers its focused item, then
	/// reloads that saved index. Friends changes none of them.
	/// </summary>
	private void UpdateMetadata()
	{
		switch (listType)
		{
			case ListType.Daily:
				titleFormat = "Today {0} most recent levels.";
				titleNoRecordFormat = "Sorry, there's no new level.";
				mainPanel.lastFocusedItemIndexKey = "OnlineDailyLevelListIndex";
				mainPanel.UpdateSavedSelectedIndex();
				break;

			case ListType.Weekly:
				titleFormat = "Today {0} most recent levels.";
				titleNoRecordFormat = "Sorry, there's no new level.";
				mainPanel.lastFocusedItemIndexKey = "OnlineWeeklyLevelListIndex";
				mainPanel.UpdateSavedSelectedIndex();
				break;

			case ListType.StaffPicks:
				titleFormat = "Our staffs really like this {0} level.";
				titleNoRecordFormat = "Sorry, there's no new staff picks.";
				mainPanel.lastFocusedItemIndexKey = "OnlineStaffPickLevelListIndex";
				mainPanel.UpdateSavedSelectedIndex();
				break;

			case ListType.MostDownloads:
				titleFormat = "{0} most downloaded levels.";
				titleNoRecordFormat = "Sorry, there's no new level.";
				mainPanel.lastFocusedItemIndexKey = "OnlineMostDownloadLevelListIndex";
				mainPanel.UpdateSavedSelectedIndex();
				break;

			default:
				break;
		}

		if (subtitleText != null)
		{
			subtitleText.Text = "Looking for new levels...";
		}
	}
	
	void RefreshList()
	{
		// While a request is out the timer stays at or below zero, so Update calls again each
		// frame until the reply clears the flag.
		if (_downloadingList)
		{
			return;
		}

		_downloadingList = true;
		_timeToRefreshList[listType] = downloadDataInterval;

		switch (listType)
		{
			case ListType.Daily:
				// Each call passes the type's static list, its API name, a start of 0 with a
				// count, and a callback that stamps that list's date after a successful download.
				RefreshListHelper(DailyListDate, DailyList, "dailypuzzles", 0, 50, (DateTime newTime) => DailyListDate = DateTime.UtcNow);
				break;

			case ListType.Weekly:
				RefreshListHelper(WeeklyListDate, WeeklyList, "weeklypuzzles", 0, 50, (DateTime newTime) => WeeklyListDate = DateTime.UtcNow);
				break;

			case ListType.StaffPicks:
				RefreshListHelper(StaffPicksListDate, StaffPicksList, "staffpickpuzzles", 0, 10, (DateTime newTime) => StaffPicksListDate = DateTime.UtcNow);
				break;

			case ListType.MostDownloads:
				RefreshListHelper(MostDownloadListDate, MostDownloadList, "mostdownloadpuzzlesv2", 0, 20, (DateTime newTime) => MostDownloadListDate = DateTime.UtcNow);
				break;

			default:
				// No list to fetch (friends), so nothing is downloading.
				_downloadingList = false;
				break;
		}
	}

	void RefreshListHelper(DateTime updatedDate, List<PuzzleData> list, string apiName, int start, int count, Action<DateTime> UpdateTime)
	{
		// Queues the stored list for drawing at once, even when a download follows, so old items
		// show while new ones load.
		if (list != null)
		{
			_listToPopulate = list;
		}
		
		// A list fetched 2 minutes ago is reused, while one fetched 4 minutes ago, or never
		// (MinValue), is downloaded again.
		if (updatedDate.AddMinutes(3) < DateTime.UtcNow)
		{
			ShowProgressUI();

			PuzzleBank bank = PuzzleBank.SharedInstance;
			// The reply belongs to the type that asked, even if another type is shown by then.
			ListType requestedType = listType;
			bank.DownloadPuzzles(apiName, start, count, delegate(ServiceResponse<List<PuzzleData>> result)
			{
				// The timer is reset when the reply arrives, so the next refresh comes
				// downloadDataInterval seconds after the reply.
				_timeToRefreshList[requestedType] = downloadDataInterval;

				HideProgessUI();

				if (result.Status == ServiceResponseStatus.Success)
				{
					// An empty success leaves the stored list and its date unchanged, so the
					// previous items are drawn again.
					if (result.Data == null || result.Data.Count == 0)
					{
						MessageBoxManager.ShowMessageBox(string.Empty, "No level found.", string.Empty, string.Empty, CFHMessageBoxButtons.Close);
					}
					else
					{
						// Refilling in place keeps the static field and the cache pointing at the
						// same list object.
						list.Clear();
						list.AddRange(result.Data);
						UpdateTime(DateTime.UtcNow);
					}
				}
				else
				{
					MessageBoxManager.ShowMessageBox("Cannot fetch levels", "We cannot reach our server.", "Please try again later.", "[" + result.Status + "]", CFHMessageBoxButtons.Close);
					Debug.Log(string.Format("No data returned. Error:{0}", result.Error));
				}

				// Runs on success and on failure. On failure the cache gets the previous contents
				// and the state still returns to Idle.
				_listToPopulate = list;
				_cachedPuzzleData[requestedType] = _listToPopulate;
				_downloadingList = false;
				GoToState(SceneState.Idle);
			});
		}
		else
		{
			// With no request, the queued stored list is all that gets drawn, and the flag clears
			// at once.
			_downloadingList = false;
		}
	}

	void NavigateBack(object param)
	{
		LevelLoader.LoadLevel("PackMenu");
	}

	/// <summary>
	/// Rebuilds the panel with one button per puzzle, ranked from 1 in list order. For example,
	/// three puzzles with "{0} most downloaded levels." give ranks 1, 2 and 3 and the subtitle "3
	/// most downloaded levels."
	/// </summary>
	void PopulateList(List<PuzzleData> puzzleList)
	{
		mainPanel.ClearAll();
		string newSubtitleText;

		if (puzzleList != null)
		{
			if (puzzleList.Count > 0)
			{
				newSubtitleText = string.Format(titleFormat, puzzleList.Count);
			}
			else
			{
				// The no-record text goes through string.Format with no arguments, so any braces
				// in it must be doubled.
				newSubtitleText = string.Format(titleNoRecordFormat);
			}

			mainPanel.gameObject.SetActive(true);
			
			List<Transform> buttonsToPopulate = new List<Transform>();
			int rank = 1;

			foreach (PuzzleData puzzleData in puzzleList)
			{
				GameObject item = Instantiate(itemTemplate) as GameObject;
				// Moves x to 20 and keeps the template's y and z.
				item.transform.position = new Vector3(20, item.transform.position.y, item.transform.position.z);
				OnlineLevelButton button = item.GetComponent<OnlineLevelButton>();
				button.dataContext = puzzleData;
				button.Rank = rank;
				rank++;
				buttonsToPopulate.Add(item.transform);
			}

			mainPanel.SetItemList(buttonsToPopulate);
		}
		else
		{
			// A null list hides the panel instead of showing an empty one.
			newSubtitleText = "Most downloaded level.";
			mainPanel.gameObject.SetActive(false);
		}

		if (subtitleText != null)
		{
			subtitleText.Text = newSubtitleText;
		}
	}

	void ShowProgressUI()
	{
		ProgressIndicator.Show("Downloading...");
	}
	
	void HideProgessUI()
	{
		ProgressIndicator.Hide();
	}
	IEnumerator HideProgressUICoRo(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		ProgressIndicator.Hide();
	}

	void OnRefreshButtonClicked(GUIButton button)
	{
		// Zeroing the timer forces a refresh on the next Update. Within three minutes of the last
		// success, that only redraws the stored list.
		if (!_downloadingList)
		{
			_timeToRefreshList[listType] = 0;
		}
	}

	public SwipePanel mainPanel;

	public FollowCamera playButton;

	public GameObject itemTemplate;
	
	public ShadowedText    subtitleText;

	/// <summary>
	/// Seconds between automatic refreshes; RefreshList and the reply both put this value back into
	/// the timer.
	/// </summary>
	public float downloadDataInterval = 300f;

	public Transform titleNewLevels;
	public Transform titlePopularLevels;
	public Transform titleStaffPicks;
	
	public Vector2 buttonHideDockOrigin	 = new Vector2(1.3f, 1.3f);
	public Vector2 buttonShowDocPosition = new Vector2(1.3f, 0);
	
	public float buttonAnimationDuration = 0.5f;

	/// <summary>
	/// PopulateList fills these format strings with the item count, and UpdateMetadata sets them
	/// for each list type.
	/// </summary>
	public string titleFormat = string.Empty;
	public string titleNoRecordFormat = string.Empty;
}
