using UnityEngine;
using System.Collections;

/// <summary>
/// Base of Splice. Awake wires the static manager fields on Splice from the components on this
/// object, and the platform manager from its own object, before any Start runs.
/// </summary>
[System.Serializable]
public class Managers : MonoBehaviour
{
	private static Managers _instance;

	/// <summary>
	/// Found on demand, so it also works during other objects' Awake.
	/// </summary>
	public static Managers GetInstance()
	{
		if(!_instance)
			_instance = FindObjectOfType(typeof(Managers)) as Managers;
		return _instance;
	}

	public virtual void Awake()
	{
		_instance = this;
		Splice.Sfx = GetComponent<SfxManager>();
		Splice.Colors = GetComponent<ColorManager>();
		Splice.Levels = GetComponent<LevelManager>();
		Splice.Slides = GetComponent<SlideManager>();
		Splice.Display = GetComponent<DisplayManager>();
		Splice.Mode = GetComponent<ModeManager>();
		Splice.Tracking = GetComponent<TrackingManager>();
		Splice.Textures = GetComponent<TextureManager>();
		Splice.Music = GetComponent<MusicManager>();
		Splice.Platform = GameObject.Find("PlatformManager").GetComponent<PlatformManager>();
	}

	public virtual IEnumerator Start() { yield break; }
	public virtual void ButtonClicked(HudButton button) {}
	public virtual void BackToLogo() {}
	public virtual IEnumerator RollCredits() { yield break; }
	public virtual void SwitchHelix() {}
	public virtual void ToggleSlides() {}
	public virtual void PreOrder() {}
	public virtual void LoadLevelSlide(Level level) {}
	public virtual IEnumerator SlideThroughTitleSlide(TitleSlide titleSlide, object lvlSelectSlide) { yield break; }
	public virtual void PauseGame(bool value) {}
	public virtual void FileBrowser(GameObject listener) {}
	public virtual IEnumerator DoFadePrimitives(GameObject go, float alpha, float time) { yield break; }
	public virtual IEnumerator DevShortcuts() { yield break; }
}
