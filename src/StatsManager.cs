/*
 * Wraps a platform stats back end chosen by component name at run time. Initialize adds that
 * component to the PlatformManager object and calls its Initialize. Only when that succeeds does
 * it also add StatHooks and store it in the static Hook. The achievement and reset methods check
 * the initialized flag first, and when it is false they log a warning instead of calling the back
 * end.
 */
using UnityEngine;

[System.Serializable]
public class StatsManager : MonoBehaviour
{
    IPlatformStats _stats;
    bool _isInitialized = false;
    public bool resetStats = true;
    [System.NonSerialized]
    public static StatHooks Hook;

    // Initialize the proper stats instance and setup the hooks
    public virtual void Initialize(System.String scriptName) {
        Debug.Log("Attempting to initialize support for Stats");
        // Adds the component by its string name. The "as" cast yields null if the added component
        // does not implement IPlatformStats.
        _stats = GameObject.Find("PlatformManager").AddComponent(scriptName) as IPlatformStats;

        if (_stats != null) {
            // The back end's own result decides whether later calls reach it. Hook is assigned
            // only on success.
            _isInitialized = _stats.Initialize();

            if (_isInitialized) {
                Debug.Log( scriptName + " is initialized and ready for use.");

                // Add game event observers
                Hook = GameObject.Find("PlatformManager").AddComponent("StatHooks") as StatHooks;
            } else {
                Debug.LogWarning("Failed to initialize " + scriptName + ". Stats will remain disabled.");
            }
        } else {
            Debug.LogWarning("Failed to add componenet " + scriptName + ". Stats will remain disabled.");
        }
    }

    public virtual bool AchievementUnlocked(System.String achvmnt) {
        bool unlocked;

        if (_isInitialized) {
            unlocked = _stats.GetAchievement(achvmnt);
        } else {
            Debug.LogWarning("Stats are not initialized. Unable to determine if achievement is unlocked.");
            // When stats are not initialized, every achievement reports as locked.
            unlocked = false;
        }
        return unlocked;
    }

    public virtual void UnlockAchievement(System.String achvmnt) {
        if (_isInitialized) {
            _stats.UnlockAchievement(achvmnt);
        } else {
            Debug.LogWarning("Stats are not initialized. Unable to unlock achievement.");
        }
    }

    public virtual void ResetAllStats() {
        if (_isInitialized) {
            _stats.ResetAllStats();
        } else {
            Debug.LogWarning("Stats are not initialized. Unable to reset stats.");
        }
    }

    public virtual bool isInitialized { get { return _isInitialized; } }
}
