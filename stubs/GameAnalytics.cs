// Stand-in for the analytics SDK: a progression event is printed, not sent.
using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus
	{
		Complete,
		Fail
	}

	public static class GameAnalytics
	{
		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
		{
			Debug.Log("GameAnalytics: " + progressionStatus + " " + progression01 + " " + progression02 + " score " + score);
		}
	}
}
