using UnityEngine;

/// <summary>
/// The slide where levels are played: the working tree, the target tree and the HUD that drives
/// them. It is the last slide of both slide lists.
/// </summary>
[System.Serializable]
public class SimulationSlide : Slide
{
	public Simulation workingSimulation;
	public Simulation targetSimulation;
	public Hud hud;
	public bool winState;
	public GameObject winSlide;

	private Level _level = new Level();

	public virtual void Awake()
	{
		workingSimulation.slide = targetSimulation.slide = this;
	}

	public virtual void SetHud(Hud value)
	{
		hud = value;
		hud.simulation = workingSimulation;
		hud.targetSimulation = targetSimulation;
	}

	public virtual void LoadLevel(Level level)
	{
		LoadLevel(level, false);
	}

	/// <summary>
	/// editor marks a level opened in the editor: its saved commands are loaded with it, so a
	/// history the editor loaded first survives.
	/// </summary>
	public virtual void LoadLevel(Level level, bool editor)
	{
		if(level.start == null)
			level.Load();
		_level = level;
		ClearWinSlide(true);
		workingSimulation.editorMode = editor;
		workingSimulation.LoadSequence(level.id, level.start);
		workingSimulation.LoadFloaters(level.floaters);
		if(editor && level.commands != null)
			workingSimulation.LoadCommands(level.commands);
		targetSimulation.LoadSequence(level.id, level.solution);
		targetSimulation.mainNode.SetHoverable(false);
		targetSimulation.mainNode.SetChildrenSelectable(false);
	}

	/// <summary>
	/// Shows a level already solved, with no HUD (the credits).
	/// </summary>
	public virtual void LoadFinishedLevel(Level level)
	{
		if(level.solution == null)
			level.Load();
		_level = level;
		ClearWinSlide(true);
		workingSimulation.LoadSequence(level.id, level.solution);
		targetSimulation.Reset();
	}

	public virtual void EnableHud(bool value)
	{
		if(value)
		{
			hud.simulation = workingSimulation;
			hud.targetSimulation = targetSimulation;
			hud.hudActive = true;
		}
		else
		{
			hud.Deactivate();
			hud.hudActive = false;
			hud.simulation = null;
		}
	}

	public virtual void ShowHud(bool value)
	{
		if(value)
			hud.Activate();
		else
			hud.Deactivate();
	}

	public virtual void Clear()
	{
		ClearWinSlide(true);
		workingSimulation.Reset();
		targetSimulation.Reset();
	}

	public virtual void Restart()
	{
		LoadLevel(_level, workingSimulation.editorMode);
	}

	public virtual Level GetCurrentLevel()
	{
		return _level;
	}

	public virtual void NewSequence()
	{
		_level = new Level();
		workingSimulation.NewSequence();
		targetSimulation.Reset();
	}

	public virtual void ClearWinSlide(bool destroy)
	{
		winState = false;
		if(destroy && winSlide)
			Destroy(winSlide);
		winSlide = null;
	}

	public override Bounds GetBounds()
	{
		Bounds bounds = workingSimulation.GetBounds();
		return new Bounds(transform.InverseTransformPoint(bounds.center), bounds.size);
	}
}
