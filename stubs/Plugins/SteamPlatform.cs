// Stand-in for the Steam achievements back-end: achievements are recorded in memory and printed when new;
// no Steam client and no network.
using UnityEngine;
using System.Collections.Generic;

namespace SteamPlatform
{
	public class SteamStats : MonoBehaviour, IPlatformStats
	{
		private List<string> achievements = new List<string>();

		public virtual bool Initialize()
		{
			return true;
		}

		public virtual bool GetAchievement(string id)
		{
			return achievements.Contains(id);
		}

		public virtual void UnlockAchievement(string id)
		{
			if(achievements.Contains(id))
				return;
			achievements.Add(id);
			Debug.Log("Achievement unlocked: " + id);
		}

		public virtual void ResetAllStats()
		{
			achievements.Clear();
		}
	}
}
