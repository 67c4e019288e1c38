namespace ValviTix.Services
{
    using System;
    using System.Linq;
    using System.Text;

    using UnityEngine;

    using Newtonsoft.Json;
    using JsonConvert = Newtonsoft.Json.JsonConvert;

    /// <summary>
    /// Record that ties one player to one device. It holds data only and has no behaviour.
    /// </summary>
    public class PlayerDevice
    {
        public PlayerDevice()
        {
        }

        /// <summary>
        /// Primary key.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The player.
        /// </summary>
        public string playerid { get; set; }

        /// <summary>
        /// The device id
        /// </summary>
        public string deviceid { get; set; }

        /// <summary>
        /// Android, IOS
        /// </summary>
        public string deviceType { get; set; }

        /// <summary>
        /// Device model - if available.
        /// </summary>
        public string deviceModel { get; set; }

        /// <summary>
        /// gamertag - redundent but useful.
        /// </summary>
        public string gamertag { get; set; }

        /// <summary>
        /// last checkin date
        /// </summary>      
        public DateTime lastcheckindate { get; set; }
    }

    /// <summary>
    /// This represents a player. Each user (whether registered or unregistered with FB/MSA accounts) is
    /// assigned an instance of this class with a unique identifier (GUID) issued by the web service.
    /// The player data is saved in the device preferences as JSON and kept in memory in a static manner.
    /// </summary>
    public class CFHPlayer
    {
        /// <summary>
        /// Key under which the profile JSON is kept in PlayerPrefs. If it changes, profiles saved
        /// under the old key are no longer found.
        /// </summary>
        public static string CFHPlayerDataKey = "CFHPlayerData";

        /// <summary>
        /// Cached profile. It stays null until SharedInstance loads one from PlayerPrefs, or
        /// CreateNewPlayer or DeletePlayerData creates one.
        /// </summary>
        private static CFHPlayer _instance;

        /// <summary>
        /// GUID issued for this player by the web service at first registration.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// User display field for nicksname/handle.
        /// </summary>
        public string gamertag { get; set; }

        /// <summary>
        /// Name of entity [if applicable]
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Password for this player
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// MSA token for player
        /// </summary>
        public string MSAToken { get; set; }

        /// <summary>
        /// Facebook token for player
        /// </summary>
        public string FacebookToken { get; set; }

        /// <summary>
        /// AppleTok
        /// </summary>
        public string AppleToken { get; set; }

        /// <summary>
        /// Twitter Token
        /// </summary>
        public string TwitterToken { get; set; }

        /// <summary>
        /// Google token
        /// </summary>
        public string GoogleToken { get; set; }

        /// <summary>
        /// Secret code of this player.
        /// </summary>
        public string secretcode { get; set; }

        /// <summary>
        /// Flag to indicate player is banned
        /// </summary>
        public bool Banned { get; set; }

        /// <summary>
        /// First playtime for this player
        /// </summary>
        public DateTime JoinDate { get; set; }

        /// <summary>
        /// currently unused field
        /// </summary>
        public DateTime DepartDate { get; set; }

        /// <summary>
        /// Last play time for this payer
        /// </summary>
        public DateTime LastActiveDate { get; set; }

        /// <summary>
        /// only for testing and debugging.
        /// </summary>
        /// <returns></returns>
        public static CFHPlayer GetMockPlayer()
        {
            // Builds a filled-in profile without reading or writing PlayerPrefs and without
            // touching the shared instance.
            return new CFHPlayer()
                       {
                           Id = "00000000-0000-0000-0000-1000000000001",
                           gamertag = "CFH Test Player1",
                           Name = "Billy The Kids",
                           MSAToken = "Fake Microsoft Account Token",
                           FacebookToken = "Fake FB Token",
                           AppleToken = "Fake Apple Token",
                           TwitterToken = "Fake Twitter Token",
                           GoogleToken = "Fake Google Token",
                           Password = null,
                           Banned = false,
                           JoinDate = DateTime.UtcNow,
                           DepartDate = DateTime.MaxValue,
                           LastActiveDate = DateTime.UtcNow,
                       };
        }

        /// <summary>
        /// get a default random gamer tag before first registration
        /// </summary>
        /// <returns>
        /// The default gamer tag.
        /// </returns>
        public static string GetDefaultGamerTag()
        {
            // Random.Range with int arguments excludes the upper bound, so the suffix is always
            // seven digits from 1111111 to 9999998, e.g. "Player4823019".
            return "Player" + UnityEngine.Random.Range(1111111, 9999999);
        }

        /// <summary>
        /// Returns a new random pass code.
        /// </summary>
        /// <returns>
        /// The random pass code.
        /// </returns>
        public static string GetRandomPassCode()
        {
            // The default Guid text begins with eight lowercase hex digits before the first
            // hyphen, so the result is eight characters, e.g. "3f2a9c1b".
            return Guid.NewGuid().ToString().Substring(0, 8);
        }

        /// <summary>
        /// Static singleton instance of CFH player
        /// </summary>
        public static CFHPlayer SharedInstance
        {
            get
            {
                // Loads lazily, and the user role is set only on the access that loads.
                if (_instance == null)
                {
                    // LoadPlayer returns null when nothing is stored. The getter then returns null
                    // and retries the load on the next access.
                    _instance = LoadPlayer();
                    // Only a profile that passes IsRegisteredOnline gets the registered role. A
                    // missing profile counts as a guest.
                    if (_instance != null && _instance.IsRegisteredOnline())
                    {
                        PuzzleBank.CurrentUserRole = PuzzleBankUserRoles.RegisteredUser;
                    }
                    else
                    {
                        PuzzleBank.CurrentUserRole = PuzzleBankUserRoles.Guest;
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Create a new instance of player
        /// </summary>
        /// <returns>
        /// New player profile.
        /// </returns>
        public static CFHPlayer CreateNewPlayer()
        {
            // Refuses to replace a profile that is already loaded or created, and throws instead
            // of returning it.
            if (_instance != null)
            {
                throw new Exception("Should not create new player when another instance is already exists.");
            }

            return CreateNewPlayerHelper();
        }

        /// <summary>
        /// Internal use: Create new player
        /// </summary>
        /// <returns>
        /// The new player.
        /// </returns>
        private static CFHPlayer CreateNewPlayerHelper()
        {
            // The new profile has no Id, so IsRegisteredOnline is false until the service assigns
            // one. secretcode is "SC" plus eight characters, ten in all.
            var player = new CFHPlayer()
                             {
                                 gamertag = GetDefaultGamerTag(),
                                 Password = GetRandomPassCode(),
                                 secretcode = "SC" + GetRandomPassCode()
                             };
            // Sets the shared instance directly, so SharedInstance will not load from PlayerPrefs
            // afterwards.
            _instance = player;

            PuzzleBank.CurrentUserRole = PuzzleBankUserRoles.Guest;
            return _instance;
        }

        /// <summary>
        /// Load player profile from local device
        /// </summary>
        /// <returns>
        /// The player.
        /// </returns>
        private static CFHPlayer LoadPlayer()
        {
            // GetString returns an empty string when the key is absent.
            var data = PlayerPrefs.GetString(CFHPlayerDataKey);
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }

            // Malformed JSON makes DeserializeObject throw. It is not caught here, so the
            // exception reaches whoever read SharedInstance.
            return JsonConvert.DeserializeObject<CFHPlayer>(data);
        }

        /// <summary>
        /// Copy all properites of player to this instance
        /// </summary>
        /// <param name="player">
        /// </param>
        public void CopyDataFrom(CFHPlayer player)
        {
            // Every property is copied. A new property must be added here as well, or it is lost
            // on copy. A null argument throws.
            AppleToken = player.AppleToken;
            Banned = player.Banned;
            DepartDate = player.DepartDate;
            FacebookToken = player.FacebookToken;
            gamertag = player.gamertag;
            GoogleToken = player.GoogleToken;
            Id = player.Id;
            JoinDate = player.JoinDate;
            LastActiveDate = player.LastActiveDate;
            MSAToken = player.MSAToken;
            Name = player.Name;
            Password = player.Password;
            secretcode = player.secretcode;
            TwitterToken = player.TwitterToken;
        }

        /// <summary>
        /// Save profile data to local device.
        /// Note: Save data is retrived by 'LoadPlayer' method.
        /// </summary>
        /// <returns>
        /// </returns>
        public bool Save()
        {
            // Serializes all public properties. The JSON shape must stay readable by LoadPlayer.
            var data = JsonConvert.SerializeObject(this);
            PlayerPrefs.SetString(CFHPlayerDataKey, data);
            // Writes to disk now, instead of waiting for the application to quit.
            PlayerPrefs.Save(); // Save to Preferences

            // The result is always true. Serializer or PlayerPrefs exceptions propagate to the
            // caller instead.
            return true;
        }

        /// <summary>
        /// Delete player data and create new profile
        /// </summary>
        /// <returns>
        /// </returns>
        public static bool DeletePlayerData()
        {
            try
            {
                // The replacement profile is not saved here. Until Save is called, a restart finds
                // no stored profile and SharedInstance returns null.
                PlayerPrefs.DeleteKey(CFHPlayerDataKey);
                PlayerPrefs.Save();
                _instance = CreateNewPlayerHelper();
                return true;
            }
            catch (Exception)
            {
                // If DeleteKey or Save throws first, the old profile stays in _instance.
                return false;
            }
        }

        public bool IsRegisteredOnline()
        {
            // Registered means a non-empty Id and gamertag, and an Id other than this one reserved
            // value.
            return !string.IsNullOrEmpty(Id) && !string.IsNullOrEmpty(gamertag) && Id != "00000000-0000-0000-0000-1000000000000";
        }
    }
}
