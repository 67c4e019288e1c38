/*
 * Describes one repeating reward and stores when it was last given in PlayerPrefs as UTC ticks,
 * under a key built from Name. ShouldReward turns true once Interval days have passed since that
 * moment.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class DailyRewardInfo
{
	public DailyRewardInfo()
	{
		Name = string.Empty;
		DisplayString = string.Empty;
		Currency = string.Empty;
		Amount = 0;
		Interval = 1f;
		BackToBackMultiplier = null;
		GracePeriodForMultiplier = 0f;
	}
	
	public string Name { get; set; }
	public string DisplayString { get; set; }
	public string Currency { get; set; }
	public int Amount { get; set; }
	
	/// <summary>
	/// Gets or sets the interval between rewards in days.
	/// </summary>
	public float Interval { get; set; }
	public List<float> BackToBackMultiplier { get; set; }
	public float GracePeriodForMultiplier { get; set; }

	public float GetTimeUntilNextReward()
	{
		DateTime now = DateTime.UtcNow;
		// Example: with Interval 1 and 0.25 days since the last reward, 0.75 days remain. Anything
		// over 1 day returns 0.
		float daysSinceLastReward = (float)(now - GetLastRewardTime()).TotalDays;
		
		if (daysSinceLastReward > Interval)
		{
			return 0f;
		}
		
		return Interval - daysSinceLastReward;
	}
	
	private string LastRewardTimeKey
	{
		get
		{
			return "DailyReward-" + Name + "-LastReward";
		}
	}
	
	public DateTime GetLastRewardTime()
	{
		string lastRewardTime = PlayerPrefs.GetString(LastRewardTimeKey, string.Empty);
		if (!string.IsNullOrEmpty(lastRewardTime))
		{
			return new DateTime(long.Parse(lastRewardTime), DateTimeKind.Utc);
		}

		// With no stored time the clock starts now, so the first reward comes only after a full
		// interval.
		ResetLastRewardTime();

		return DateTime.UtcNow;
	}
	
	public void SetLastRewardTime(DateTime utcTime)
	{
		PlayerPrefs.SetString(LastRewardTimeKey, utcTime.Ticks.ToString());
		PlayerPrefs.Save();
	}
	
	public void ResetLastRewardTime()
	{
		SetLastRewardTime(DateTime.UtcNow);
	}
	
	public bool ShouldReward()
	{
		float remainingDays = GetTimeUntilNextReward();
		return (remainingDays <= 0);
	}
}
