using UnityEngine;
using System;

/// <summary>
/// Logs the start page view and level completion events through Google Analytics.
/// </summary> 
public class TrackingManager : Manager {
    public string trackingTag;
    public TrackingManager() {
    }

    public override void Start () {
        Google.analytics.logPageView("Start");
    }

    /// <summary>
    /// Level ids start at 0 and the label starts at 1, padded to three digits. For example, id 4
    /// gives "Level 005".
    /// </summary>
    public override void LevelComplete(Level level){
        Google.analytics.logEvent(trackingTag,
                                "Levels",
                                String.Format("Level {0:000}", level.id + 1),
                                "Complete");
    }




}
