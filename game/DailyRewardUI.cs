/*
 * Shows a message box for the first due reward whenever the manager reports rewards. If the player
 * claims it, that reward's currency is credited through IAPManager.
 */
using System.Collections.Generic;

using UnityEngine;

public class DailyRewardUI : MonoBehaviour
{
	public bool Test = false;
	bool processingReward = false;
	public float delayBeforeFirstCheck = 1.0f;
	
	// Use this for initialization
	void Start () 
	{
		DailyRewardManager.RewardsAvailable += DailyRewardManager_RewardsAvailable;
		
		Invoke("CheckForReward", delayBeforeFirstCheck);
	}
	
	void OnDestroy()
	{
		DailyRewardManager.RewardsAvailable -= DailyRewardManager_RewardsAvailable;
	}

	void Update()
	{
		// Setting Test in the Inspector makes every reward due and checks again.
		if (Test)
		{
			Test = false;
			DailyRewardManager.SharedInstance.Reset();
			
			Invoke("CheckForReward", delayBeforeFirstCheck);
		}
	}

	void DailyRewardManager_RewardsAvailable (List<DailyRewardInfo> rewards)
	{
		// The manager reports every second, so this flag keeps a single box open until the player
		// answers.
		if (processingReward)
		{
			return;
		}

		processingReward = true;

		MessageBoxManager.ShowMessageBox("Daily Reward",
			string.Format ("You earned {0} {1}!", rewards[0].Amount, rewards[0].Name),
			string.Empty, 
			string.Empty,
			new System.Collections.Generic.List<string>(){ "claim", "no thanks" }, 
			(bttn, res) =>
			{
				if (res == CFHMessageBoxResult.Custom1)
				{
					rewards[0].ResetLastRewardTime();
					IAPManager.SharedInstance.CreditBalance(rewards[0].Currency, rewards[0].Amount);
				}
				else if (res == CFHMessageBoxResult.Custom2)
				{
					// Declining also restarts the interval, so the reward is not offered again
					// until it is next due.
					rewards[0].ResetLastRewardTime();
				}
				processingReward = false;
			});
	}
	
	void CheckForReward ()
	{
		DailyRewardManager.SharedInstance.CheckForReward();
	}
}
