using System.Collections.Generic;

using UnityEngine;

public class DailyRewardSettings : ScriptableObject
{
	private const string rewardSettingsAssetName = "DailyRewards";
	private const string rewardSettingsPath = "ValviTix/Resources";	
	private const string rewardSettingsAssetExtension = ".asset";
	
	private static DailyRewardSettings instance;
	private List<DailyRewardInfo> rewards = new List<DailyRewardInfo>();
	
	[SerializeField]
	private string[] rewardNames = new string[]{"Gold coins"};
	
	[SerializeField]
	private string[] rewardCurrencyNames = new string[]{"gold coin"};
	
	[SerializeField]
	private int[] rewardAmounts = new int[]{10};
	
	[SerializeField]
	private float[] rewardIntervals = new float[]{1f};
	
	private static DailyRewardSettings Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.Load(rewardSettingsAssetName) as DailyRewardSettings;
				if (instance == null)
				{
					Debug.LogWarning("DailyRewardsasset doesn't exists.");
					instance = CreateInstance<DailyRewardSettings>();
				}
			}
			return instance;
		}
	}
	
	public static DailyRewardSettings SharedInstance
	{
		get
		{
			return Instance;
		}
	}
	
	/// <summary>
	/// Built from the arrays on first read, and again after a setter, Add or Remove changed them.
	/// </summary>
	public List<DailyRewardInfo> Rewards
	{
		get
		{
			if (rewards.Count == 0)
			{
				for (int i = 0; i < rewardNames.Length; ++i)
				{
					rewards.Add(new DailyRewardInfo
						{
							Name = rewardNames[i],
							Currency = rewardCurrencyNames[i],
							Amount = rewardAmounts[i],
							Interval = rewardIntervals[i],
						});
				}
			}
			return rewards;
		}
	}
	
	public void SetRewardName(int index, string value)
	{
		if (rewardNames[index] != value)
		{
			rewardNames[index] = value;
			rewards.Clear();
			DirtyEditor();
		}
	}
	
	public void SetRewardCurrency(int index, string value)
	{
		if (rewardCurrencyNames[index] != value)
		{
			rewardCurrencyNames[index] = value;
			rewards.Clear();
			DirtyEditor();
		}
	}
	
	public void SetRewardAmount(int index, int value)
	{
		if (rewardAmounts[index] != value)
		{
			rewardAmounts[index] = value;
			rewards.Clear();
			DirtyEditor();
		}
	}
	
	public void SetRewardInterval(int index, float value)
	{
		if (rewardIntervals[index] != value)
		{
			rewardIntervals[index] = value;
			rewards.Clear();
			DirtyEditor();
		}
	}
	
	public string[] Names
	{
		get
		{
			return rewardNames;
		}
	}
	
	public string[] Currencies
	{
		get
		{
			return rewardCurrencyNames;
		}
	}
	
	public int[] Amounts
	{
		get
		{
			return rewardAmounts;
		}
	}
	
	public float[] Intervals
	{
		get
		{
			return rewardIntervals;
		}
	}
	
	public void Add()
	{
		AddEntry(ref rewardNames, "untitled");
		AddEntry(ref rewardCurrencyNames, "untitled");
		AddEntry(ref rewardAmounts, 0);
		AddEntry(ref rewardIntervals, 1f);
		rewards.Clear();
		DirtyEditor();
	}
	
	public void Remove(int index)
	{
		RemoveEntry(ref rewardNames, index);
		RemoveEntry(ref rewardCurrencyNames, index);
		RemoveEntry(ref rewardAmounts, index);
		RemoveEntry(ref rewardIntervals, index);
		rewards.Clear();
		DirtyEditor();
	}
	
	private void AddEntry<T>(ref T[] source, T value)
	{
		List<T> items = new List<T>();
		items.AddRange(source);
		items.Add(value);
		source = items.ToArray();
	}
	
	private void RemoveEntry<T>(ref T[] source, int index)
	{
		List<T> items = new List<T>();
		items.AddRange(source);
		items.RemoveAt(index);
		source = items.ToArray();
	}
	
	private static void DirtyEditor()
	{
#if UNITY_EDITOR
		UnityEditor.EditorUtility.SetDirty(Instance);
#endif
	}
}
