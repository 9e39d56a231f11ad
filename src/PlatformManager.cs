using UnityEngine;

/// <summary>
/// On the "PlatformManager" object. Cloud and Stats exist from Awake; Initialize hands the
/// platform's stats script to Stats. The cloud keeps CloudManager's PlayerPrefs fallback.
/// </summary>
[System.Serializable]
public class PlatformManager : MonoBehaviour
{
	public static CloudManager Cloud;
	public static StatsManager Stats;

	public BuildType defaultBuildType = BuildType.src;
	public Distribution distribution = Distribution.Steam;
	public string statsScript = "SteamStats";

	public virtual void Awake()
	{
		Cloud = gameObject.AddComponent(typeof(CloudManager)) as CloudManager;
		Stats = gameObject.AddComponent(typeof(StatsManager)) as StatsManager;
	}

	public virtual void Initialize()
	{
		if(distribution == Distribution.Steam)
			Stats.Initialize(statsScript);
	}

	public virtual BuildType buildType
	{
		get
		{
			return defaultBuildType;
		}
	}

	public virtual void OpenURL(string url)
	{
		Application.OpenURL(url);
	}
}
