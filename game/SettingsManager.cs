/*
 * Keeps player settings in PlayerPrefs through static properties. Each reads its stored value or
 * falls back to a default, and each write is saved at once. The game-center flag reads PlayerPrefs
 * only on its first read and serves a static copy after that, while the ad date refreshes its copy
 * on every read. Setting the ads flag also passes the value to AdManager. DeleteAllData wipes
 * every PlayerPrefs key and then calls Save on the shared player.
 */
using System;
using BradaVik.Ad;
using ValviTix.Services;
using UnityEngine;
using System.Globalization;

public class SettingsManager : MonoBehaviour
{
    /// <summary>
    /// True when nothing was ever stored; any nonzero stored int also reads as true.
    /// </summary>
    public static bool IsAdsEnabled
    {
        get
        {
            if (PlayerPrefs.HasKey("IsAdsEnabled"))
            {
                return PlayerPrefs.GetInt("IsAdsEnabled") != 0;
            }

            return true;
        }

        set
        {
            PlayerPrefs.SetInt("IsAdsEnabled", value ? 1 : 0);
            PlayerPrefs.Save();
            // Keeps the ad manager in step with the stored setting.
            AdManager.IsEnabled = value;
        }
    }

    /// <summary>
    /// Stored as invariant-culture text. A string that fails to parse reads as MinValue, the same
    /// as when nothing is stored.
    /// </summary>
    public static DateTime LastNonIncentivisedVideoAdsDate
    {
        get
        {
            if (PlayerPrefs.HasKey("LastNonIncentivisedVideoAdsDate"))
            {
                string strDate = PlayerPrefs.GetString("LastNonIncentivisedVideoAdsDate");
                DateTime parsedDate;
                if (DateTime.TryParse(strDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedDate))
                {
                    _lastNonIncentivisedVideoAdsDate = parsedDate;
                }
                else
                {
                    _lastNonIncentivisedVideoAdsDate = DateTime.MinValue;
                }
                return _lastNonIncentivisedVideoAdsDate.Value;
            }
            else
            {
                return DateTime.MinValue;
            }
        }

        set
        {
            // Written and read back with the invariant culture, whatever the device culture.
            string strDate = value.ToString(CultureInfo.InvariantCulture);
            PlayerPrefs.SetString("LastNonIncentivisedVideoAdsDate", strDate);
            PlayerPrefs.Save();
            _lastNonIncentivisedVideoAdsDate = value;
        }
    }

    /// <summary>
    /// Loaded from PlayerPrefs on the first read only and served from the static copy after that.
    /// It defaults to true when no key exists, without writing that default.
    /// </summary>
    public static bool IsNativeGameCenterEnabled
    {
        get
        {
            if (_isNativeGameCenterEnabled != null)
            {
                return _isNativeGameCenterEnabled.Value;
            }

            if (PlayerPrefs.HasKey(SettingsManager.IsNativeGameCenterEnabledKey))
            {
                bool enabled = PlayerPrefs.GetInt(SettingsManager.IsNativeGameCenterEnabledKey) != 0;
                Debug.Log(string.Format("SettingsManager.IsNativeGameCenterEnabled has key: {0}", enabled));
                _isNativeGameCenterEnabled = enabled;
            }
            else
            {
                _isNativeGameCenterEnabled = true;
            }

            return _isNativeGameCenterEnabled.Value;
        }

        set
        {
            Debug.Log(string.Format("SettingsManager: Set IsNativeGameCenterEnabled to {0}.", value));
            // The write is skipped when the cached value already matches. A null cache counts as a
            // change, so the first set always writes.
            if (_isNativeGameCenterEnabled != value || _isNativeGameCenterEnabled == null)
            {
                PlayerPrefs.SetInt(SettingsManager.IsNativeGameCenterEnabledKey, value ? 1 : 0);
                PlayerPrefs.Save();
                _isNativeGameCenterEnabled = value;
            }
        }
    }

    /// <summary>
    /// Reads false until a value has been stored.
    /// </summary>
    public static bool IsNoAdPeriodEnd
    {
        get
        {
            if (PlayerPrefs.HasKey(IsNoAdPeriodEndedKey))
            {
                return PlayerPrefs.GetInt(IsNoAdPeriodEndedKey) != 0;
            }
            else
            {
                return false;
            }
        }

        set
        {
            PlayerPrefs.SetInt(IsNoAdPeriodEndedKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Only 30 or 60 are possible: a stored or assigned 30 stays 30, and anything else, such as 45,
    /// becomes 60. The default is also 60.
    /// </summary>
    public static int TargetFramerate
    {
        get
        {
            if (PlayerPrefs.HasKey(TargetFramerateKey))
            {
                return PlayerPrefs.GetInt(TargetFramerateKey) == 30 ? 30 : 60;
            }
            else
            {
                return 60;
            }
        }

        set
        {
            PlayerPrefs.SetInt(TargetFramerateKey, value == 30 ? 30 : 60);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// When no key exists, the first read stores and saves the default 1 before returning true.
    /// </summary>
    public static bool ShowLevelGoal
    {
        get
        {
            if (PlayerPrefs.HasKey(ShowLevelGoalKey))
            {
                return PlayerPrefs.GetInt(ShowLevelGoalKey) != 0;
            }
            else
            {
                PlayerPrefs.SetInt(ShowLevelGoalKey, 1);
                PlayerPrefs.Save();
                return true;
            }
        }

        set
        {
            PlayerPrefs.SetInt(ShowLevelGoalKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    
    /// <summary>
    /// Reads false until a value has been stored; any nonzero int means true.
    /// </summary>
    public static bool OnlineLevelRightWaved
    {
        get
        {
            if (PlayerPrefs.HasKey(OnlineLevelRightWavedKey))
            {
                return PlayerPrefs.GetInt(OnlineLevelRightWavedKey) == 0 ? false : true;
            }
            else
            {
                return false;
            }
        }

        set
        {
            PlayerPrefs.SetInt(OnlineLevelRightWavedKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    private static bool? _isAdsEnabled = null;
    private static DateTime? _lastNonIncentivisedVideoAdsDate = null;
    private static bool? _isNativeGameCenterEnabled = null;

    /// <summary>
    /// These strings are the PlayerPrefs keys. Changing one makes values saved under the old key
    /// unreachable.
    /// </summary>
    private static string IsNoAdPeriodEndedKey = "IsNoAdPeriodEnded";
    private static string TargetFramerateKey = "TargetFrameRate";
    private static string ShowLevelGoalKey = "ShowLevelGoal";
    private const string IsNativeGameCenterEnabledKey = "IsNativeGameCenterEnable";
    private static string OnlineLevelRightWavedKey = "OnlineLevelRightWaved";

    void Start()
    {
    }

    void Update()
    {
    }

    public static void DeleteAllGameProgress()
    {
    }

    public static void DeletePlayerInfo()
    {
        CFHPlayer.DeletePlayerData();
    }

    public static void DeleteAllData()
    {
        // The player is looked up before the wipe and only checked for presence. Save runs after
        // DeleteAll, so whatever it writes comes after the wipe.
        CFHPlayer player = CFHPlayer.SharedInstance;
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        if (player != null)
        {
            CFHPlayer.SharedInstance.Save();
        }
    }
}
