/*
 * Every member is virtual with an empty body. The coroutines end on their first step through yield
 * break. Each getter returns a fixed 0, false, null or PLAYER. A subclass such as MusicManager
 * replaces only the members it needs. A call made through a Manager reference therefore does
 * nothing, or yields the fixed default, unless the concrete manager on the object overrides that
 * member.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the managers on the Splice object. Each member is overridden by the one manager that
/// uses it; the bodies here are empty.
/// </summary>
[System.Serializable]
public class Manager : MonoBehaviour
{
	public virtual void Start() {}
	public virtual void Update() {}

	public virtual void Register(IColorizable colorizable) {}
	public virtual void Unregister(IColorizable colorizable) {}
	public virtual void FadeToPalette(int id) {}
	public virtual int GetPaletteId() { return 0; }
	/// <summary>
	/// Started with StartCoroutine, this base version finishes at once, so a caller waiting on it
	/// does not wait.
	/// </summary>
	public virtual IEnumerator FadeColors() { yield break; }
	public virtual void SetColors(Palette colors) {}
	public virtual void RefreshColors() {}
	public virtual void RefreshColors(int paletteId) {}

	public virtual IEnumerator GlitchScreen(float glitchTime) { yield break; }
	public virtual void HitHud() {}
	public virtual void Seek(bool forward) {}
	public virtual void UpdateFrameRate() {}
	public virtual IEnumerator HitHudAnimation() { yield break; }
	public virtual IEnumerator Aberrate(float aberrationTime) { yield break; }
	public virtual IEnumerator SetCameraSpeed(float speed, float duration) { yield break; }
	public virtual float currentNodeMaxRadians { get { return 0; } }
	public virtual float currentNodeMaxMagnitude { get { return 0; } }
	public virtual bool isSeeking { get { return false; } }

	public virtual void LoadLevels(List<Sequence> sequences, bool setAllTrue) {}
	public virtual Sequence GetSequence(int id) { return null; }
	public virtual Level GetLevel(int id) { return null; }
	public virtual Level NextLevel() { return null; }
	public virtual Level GetNextLevel() { return null; }
	public virtual void SetLastSequenceLoaded(int id) {}
	public virtual int GetLastSequenceLoaded() { return 0; }
	/// <summary>
	/// Not the same member as LevelComplete below, which takes no splice count.
	/// </summary>
	public virtual void CompleteLevel(Level level, int spliceCount) {}
	public virtual Level currentLevel { get { return null; } }
	public virtual Sequence currentSequence { get { return null; } }

	public virtual void ToggleMode() {}
	public virtual void SetMode(GameMode mode) {}
	/// <summary>
	/// PLAYER is also the first GameMode value.
	/// </summary>
	public virtual GameMode GetMode() { return GameMode.PLAYER; }
	public virtual IEnumerator ActivateHudForMode(GameMode mode) { yield break; }

	public virtual void LevelComplete(Level level) {}
}
