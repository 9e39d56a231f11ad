using UnityEngine;

[System.Serializable]
public class TutorialHudButton:HudButtonHover {

    public Level level;
	// Use this for initialization
	public TutorialHudButton () {
		
	}
	

}
