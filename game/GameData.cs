using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A saved Ludo game, kept in PlayerPrefs under one key per slot: the mode of each colour (0 off,
/// 1 human, 2 computer), the colour to move and the field of every token (0 in its base).
/// </summary>
public class GameData
{
    /// <summary>Indexed 1 to 4 by colour; index 0 is not used.</summary>
    public int[] playerModes = new int[5];

    public int turn;

    /// <summary>Indexed by (colour - 1) * 4 + the token's base slot.</summary>
    public int[] pieceFields = new int[16];

    static string Key(int slot)
    {
        return "SavedGame" + slot;
    }

    /// <summary>Null when the slot holds no game.</summary>
    public static GameData TryReadSavedGame(int slot)
    {
        if (!PlayerPrefs.HasKey(Key(slot)))
        {
            return null;
        }
        return JsonConvert.DeserializeObject<GameData>(PlayerPrefs.GetString(Key(slot)));
    }

    public static void DeleteSavedGame(int slot)
    {
        PlayerPrefs.DeleteKey(Key(slot));
        PlayerPrefs.Save();
    }

    public void Save(int slot)
    {
        PlayerPrefs.SetString(Key(slot), JsonConvert.SerializeObject(this));
        PlayerPrefs.Save();
    }
}
