/// <summary>
/// A platform's achievements back-end, added by script name as a component (StatsManager).
/// </summary>
public interface IPlatformStats
{
	bool Initialize();
	bool GetAchievement(string id);
	void UnlockAchievement(string id);
	void ResetAllStats();
}
