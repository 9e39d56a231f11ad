/*
 * Switches between the player and editor HUDs. F1 toggles the mode only in the editor with
 * editorEnabled set. SetMode always records the mode, and when the simulation slide is showing in
 * the editor it also gives that slide the matching HUD and activates it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ModeManager : Manager
{
	public HudEditor editor;
	
	public HudPlayer player;
	
	GameMode currentMode = GameMode.PLAYER;

	/// enabling these should only occur from the editor.
	public bool editorEnabled = false;
	
	public override void Update()
	{
		if(editorEnabled && Input.GetKeyDown(KeyCode.F1) && Application.isEditor)
			ToggleMode();
	}

	public override void ToggleMode()
	{
		if(currentMode == GameMode.PLAYER)
			SetMode(GameMode.EDITOR);
		else
			SetMode(GameMode.PLAYER);
	}
	
	public override void SetMode(GameMode mode)
	{
		currentMode = mode;
		
		if(Splice.Slides.currentSlide == Splice.Slides.simulationSlide && Application.isEditor)
		{
			switch(mode)
			{
				case GameMode.PLAYER:
					Splice.Slides.simulationSlide.SetHud(player);
					break;
				case GameMode.EDITOR:
					Splice.Slides.simulationSlide.SetHud(editor);
					break;
				
			}

			StartCoroutine(ActivateHudForMode(mode));
		}
	}
	
	public override GameMode GetMode()
	{
		return currentMode;
	}

	/// <summary>
	/// With no yield this is not an iterator, so the body runs as soon as it is called and an empty
	/// enumerator is returned.
	/// </summary>
	public override IEnumerator ActivateHudForMode(GameMode mode)
	{
		switch(mode)
		{
			case GameMode.PLAYER:
				// The other HUD is deactivated before the chosen one is activated.
				editor.gameObject.SetActiveRecursively(false);
				editor.DoneEditing();
			
				player.gameObject.active = true;
				player.Activate();
				break;

			case GameMode.EDITOR:
				player.gameObject.SetActiveRecursively(false);
			
				editor.gameObject.active = true;
				editor.Activate();
				break;
		}
		
		return new object[0].GetEnumerator();
	}
}
