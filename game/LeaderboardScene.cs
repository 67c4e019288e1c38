using System.Collections;
using System.Linq;
using UnityEngine;
using ValviTix.Services;

/// <summary>
/// The Leaderboard scene ("Leaderboard"): fetches the board from the server and lists one item per
/// entry, with its player and its score.
/// </summary>
public class LeaderboardScene : SceneBase
{
    protected override void OnStartOverride()
    {
        base.OnStartOverride();
        StartCoroutine(ShowLeaderboard());
    }

    IEnumerator ShowLeaderboard()
    {
        while (!PuzzleBank.SharedInstance.IsReady)
            yield return null;
        PuzzleBank.SharedInstance.GetLeaderboard(callback: response =>
        {
            if (response.Status == ServiceResponseStatus.Success)
                GetComponentInChildren<ListView>().SetItemsSource(response.Data.Select(e => e.playerid + "  " + e.score).ToList());
        });
    }
}
