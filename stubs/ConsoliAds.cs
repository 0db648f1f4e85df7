// Stand-in for the ad SDK: no ad is shown, each call prints a line, and a rewarded video that was
// loaded for its place raises the completion event when shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConsoliAds
{
	static ConsoliAds instance;
	public static ConsoliAds Instance { get { return instance ?? (instance = new ConsoliAds()); } }

	public static event Action onRewardedVideoAdCompletedEvent;

	readonly HashSet<int> loadedRewarded = new HashSet<int>();

	public void ShowInterstitial(int sceneIndex)
	{
		Debug.Log("ConsoliAds: interstitial shown at place " + sceneIndex);
	}

	public void LoadRewarded(int sceneIndex)
	{
		loadedRewarded.Add(sceneIndex);
		Debug.Log("ConsoliAds: rewarded video loaded at place " + sceneIndex);
	}

	public void ShowRewardedVideo(int sceneIndex)
	{
		if (!loadedRewarded.Remove(sceneIndex))
		{
			Debug.Log("ConsoliAds: no rewarded video loaded at place " + sceneIndex);
			return;
		}
		Debug.Log("ConsoliAds: rewarded video shown at place " + sceneIndex);
		onRewardedVideoAdCompletedEvent?.Invoke();
	}
}
