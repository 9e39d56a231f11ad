// Stand-in for the analytics plug-in: events are printed, nothing is sent and no tracking id is used.
using UnityEngine;

public static class Google
{
	public static Analytics analytics = new Analytics();

	public class Analytics
	{
		public virtual void logPageView(string page)
		{
			Debug.Log("Analytics page view: " + page);
		}

		public virtual void logEvent(string page, string category, string action, string label)
		{
			Debug.Log("Analytics event: " + page + " / " + category + " / " + action + " / " + label);
		}
	}
}
