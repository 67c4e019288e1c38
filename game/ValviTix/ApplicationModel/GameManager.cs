namespace ValviTix.ApplicationModel
{
    using Newtonsoft.Json;
    using UnityEngine;

    /// <summary>
    /// The game's settings store: each value is kept as JSON in PlayerPrefs, so it outlives a start.
    /// </summary>
    public static class GameManager
    {
        const string KeyPrefix = "GameManager.";

        public static T ReadSetting<T>(string key, T defaultValue)
        {
            if (!PlayerPrefs.HasKey(KeyPrefix + key))
            {
                return defaultValue;
            }
            return JsonConvert.DeserializeObject<T>(PlayerPrefs.GetString(KeyPrefix + key));
        }

        public static void WriteSetting(string key, object value)
        {
            PlayerPrefs.SetString(KeyPrefix + key, JsonConvert.SerializeObject(value));
            PlayerPrefs.Save();
        }
    }
}
