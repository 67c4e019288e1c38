/*
 * Checks every configured reward once per second, starting one second after Start, and raises
 * RewardsAvailable with all rewards now due. The event fires again on each check until a handler
 * resets their times.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[ExecuteInEditMode]
public class DailyRewardManager : CFHSingleton<DailyRewardManager>
{
	public DailyRewardSettings settings = null;
	
	public static event Action<List<DailyRewardInfo>> RewardsAvailable;
	
	void Start()
	{
		settings = DailyRewardSettings.SharedInstance;
		InvokeRepeating("CheckForReward", 1f, 1f); // Check once per second.
	}

	/// <summary>
	/// Backdates every reward by a year so each one is due on the next check.
	/// </summary>
	public void Reset()
	{
		for (int i = 0; i < settings.Rewards.Count; ++i)
		{
			DailyRewardInfo rewardInfo = settings.Rewards[i];
			rewardInfo.SetLastRewardTime(DateTime.Now.Subtract(TimeSpan.FromDays(365.0)));
		}
	}
	
	public void CheckForReward()
	{
		if (settings == null)
		{
			return; // Probably playing with code out of the game.
		}
		
		List<DailyRewardInfo> availableRewards = new List<DailyRewardInfo>();
		for (int i = 0; i < settings.Rewards.Count; ++i)
		{
			DailyRewardInfo rewardInfo = settings.Rewards[i];
			
			if (rewardInfo.ShouldReward())
			{
				availableRewards.Add(rewardInfo);
			}
		}
		
		if (availableRewards.Count > 0)
		{
			try
			{
				if (RewardsAvailable != null)
				{
					RewardsAvailable(availableRewards);
				}
			}
			catch (Exception e)
			{
				// An exception from a handler is logged instead of leaving the check.
				Debug.LogException(e);
			}
		}
	}
}
