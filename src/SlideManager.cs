using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps the two slide lists (main and epilogue helix), each [logo, ..., simulation slide], lays
/// them out along a helix, and moves the camera between them. New slides are instantiated from
/// slidePrefabs by name, as children of this object.
/// </summary>
[System.Serializable]
public class SlideManager : Manager
{
	public const int END_POSITION = -1;

	public List<Slide> slides = new List<Slide>();
	public List<Slide> epilogueSlides = new List<Slide>();
	public List<GameObject> slidePrefabs = new List<GameObject>();
	public Slide currentSlide;
	public SimulationSlide simulationSlide;
	public FitTreeOnScreenCamera mainCamera;
	public bool showEpilogue;
	public bool showEditor;
	public bool allowExit = true;

	public float slideSpacing = 60;
	public float helixRadius = 200;
	public float helixRise = 5;

	private Slide _pauseSlide;
	private ExitSlide _exitSlide;

	/// <summary>
	/// All of it runs before the first yield: the simulation slide ends both lists, every slide
	/// starts inactive, the other helix's logo is hidden and the first slide is viewed.
	/// </summary>
	public virtual IEnumerator LoadSlides()
	{
		foreach(List<Slide> list in new List<Slide>[] {slides, epilogueSlides})
		{
			InsertSlide(simulationSlide, END_POSITION, list);
			foreach(Slide slide in list)
				slide.SetActive(false);
		}
		List<Slide> other = (Splice.slidesList == slides) ? epilogueSlides : slides;
		other[0].gameObject.SetActiveRecursively(false);
		PositionSlides();
		ViewSlide(0, true);
		yield break;
	}

	public virtual void ShowLogoSlide(bool value)
	{
		if(Splice.slidesList.Count == 0)
			return;
		Slide logo = Splice.slidesList[0];
		logo.gameObject.SetActiveRecursively(value);
		if(value)
			logo.SetActive(true);
	}

	public virtual Slide GetSlide(int index)
	{
		return Splice.slidesList[index];
	}

	public virtual List<Slide> GetSlidesOfType(Type type)
	{
		return Splice.slidesList.FindAll(s => type.IsInstanceOfType(s));
	}

	public virtual LevelSelectSlide GetLevelSlideBySequenceId(int sequenceId, List<Slide> list)
	{
		foreach(Slide slide in list)
		{
			LevelSelectSlide levelSelect = slide as LevelSelectSlide;
			if(levelSelect && levelSelect.sequence != null && levelSelect.sequence.id == sequenceId)
				return levelSelect;
		}
		return null;
	}

	public virtual GameObject GetSlidePrefab(string name)
	{
		return slidePrefabs.Find(p => p.name == name);
	}

	/// <summary>
	/// Inserts a new slide at index of the active list (END_POSITION appends it) and renumbers.
	/// </summary>
	public virtual Slide NewSlide(string name, int index = END_POSITION)
	{
		GameObject go = (GameObject)Instantiate(GetSlidePrefab(name), transform.position, transform.rotation);
		go.transform.parent = transform;
		Slide slide = go.GetComponent(typeof(Slide)) as Slide;
		InsertSlide(slide, index);
		PositionSlides();
		return slide;
	}

	public virtual LevelSelectSlide NewLevelSelectSlide(Sequence sequence)
	{
		LevelSelectSlide slide = NewSlide("LevelSelect") as LevelSelectSlide;
		slide.Init(sequence, true, !Splice.isNormal);
		return slide;
	}

	public virtual TutorialSlide NewTutorialSlide(Level level)
	{
		TutorialSlide slide = NewSlide("Tutorial") as TutorialSlide;
		slide.Init(level);
		return slide;
	}

	/// <summary>
	/// Moves the slide to index, or to the end for END_POSITION or an index past the end.
	/// </summary>
	public virtual void InsertSlide(Slide slide, int index, List<Slide> list = null)
	{
		list = list ?? Splice.slidesList;
		list.Remove(slide);
		if(index == END_POSITION || index >= list.Count)
			list.Add(slide);
		else
			list.Insert(index, slide);
	}

	public virtual void PositionSlides()
	{
		List<Slide> list = Splice.slidesList;
		for(int i = 0; i < list.Count; i++)
		{
			list[i].id = i;
			list[i].helixPosition = i;
			SetSlidePosition(list[i], i);
		}
	}

	public virtual void SetSlidePosition(Slide slide, float helixPosition)
	{
		slide.normal = GetSlideNormal(helixPosition);
		slide.transform.position = GetPositionAlongSpiral(GetSlideDistanceAlongSpiral(helixPosition));
		slide.transform.rotation = Quaternion.LookRotation(slide.normal, Vector3.up);
	}

	public virtual float GetSlideDistanceAlongSpiral(float helixPosition)
	{
		return helixPosition * slideSpacing;
	}

	private float GetAngle(float distance)
	{
		return distance / Mathf.Sqrt(helixRadius * helixRadius + helixRise * helixRise);
	}

	public virtual Vector3 GetPositionAlongSpiral(float distance)
	{
		float angle = GetAngle(distance);
		return new Vector3(helixRadius * Mathf.Cos(angle), helixRise * angle, helixRadius * Mathf.Sin(angle));
	}

	/// <summary>
	/// Points from the slide toward the helix axis; the camera sits outside, looking along it.
	/// </summary>
	public virtual Vector3 GetSlideNormal(float helixPosition)
	{
		float angle = GetAngle(GetSlideDistanceAlongSpiral(helixPosition));
		return new Vector3(-Mathf.Cos(angle), 0, -Mathf.Sin(angle));
	}

	public virtual Slide ViewSlide(int index, bool activate, List<Slide> list = null)
	{
		return ViewSlide((list ?? Splice.slidesList)[index], activate, list);
	}

	public virtual Slide ViewSlide(Slide slide, bool activate, List<Slide> list = null)
	{
		Slide old = currentSlide;
		currentSlide = slide;
		if(old && old != slide)
			old.SetActive(false);
		slide.SetActive(true);
		mainCamera.MoveToSlide(slide);
		return slide;
	}

	/// <summary>
	/// Removes every slide past index n except the simulation slide, which stays last.
	/// </summary>
	public virtual void ClearSlidesAbove(int n, List<Slide> list = null)
	{
		list = list ?? Splice.slidesList;
		for(int i = list.Count - 1; i > n; i--)
		{
			if(list[i] == simulationSlide)
				continue;
			Destroy(list[i].gameObject);
			list.RemoveAt(i);
		}
		PositionSlides();
	}

	public virtual void DeleteSlide(Slide slide)
	{
		slides.Remove(slide);
		epilogueSlides.Remove(slide);
		Destroy(slide.gameObject);
	}

	public virtual void HideSlide(Slide slide)
	{
		foreach(Renderer r in slide.GetComponentsInChildren(typeof(Renderer)))
			r.enabled = false;
	}

	/// <summary>
	/// Leaves a copy of the simulation slide's tree on a new slide in its place (the credits).
	/// </summary>
	public virtual IEnumerator DupeSlide()
	{
		Simulation simulation = simulationSlide.workingSimulation;
		Node copy = simulation.DuplicateAction(simulation.mainNode);
		copy.Activate(false);
		GameObject container = new GameObject("Solved");
		container.transform.position = simulationSlide.transform.position;
		container.transform.rotation = simulationSlide.transform.rotation;
		Splice.Mode.player.AddNodeToParent(copy, container.transform);
		Slide slide = NewSlide("Slide", simulationSlide.id);
		container.transform.parent = slide.transform;
		yield break;
	}

	public virtual Slide CreatePauseSlide()
	{
		_pauseSlide = NewSlide("Pause");
		return _pauseSlide;
	}

	public virtual void DestroyPauseSlide()
	{
		DeleteSlide(_pauseSlide);
	}

	public virtual void CreateHelpSlide(Hud hud)
	{
		ClearSlidesAbove(simulationSlide.id);
		HelpSlide help = NewSlide("Help") as HelpSlide;
		help.Init(hud);
		hud.Deactivate();
		ViewSlide(help, true);
	}

	/// <summary>
	/// The exit slide stays off the lists, just before the logo. Each call makes a new one: a kept
	/// one would update in the same frame and take the Quit press that opened it as a cancel.
	/// </summary>
	public virtual void CreateExitSlide(Hud hud)
	{
		if(_exitSlide)
			Destroy(_exitSlide.gameObject);
		GameObject go = (GameObject)Instantiate(GetSlidePrefab("Exit"), transform.position, transform.rotation);
		go.transform.parent = transform;
		_exitSlide = go.GetComponent<ExitSlide>();
		_exitSlide.helixPosition = -1;
		SetSlidePosition(_exitSlide, -1);
		_exitSlide.Init(hud, currentSlide.id);
		ViewSlide(_exitSlide, true);
	}

	public virtual void AllowExit(bool value)
	{
		allowExit = value;
	}
}
