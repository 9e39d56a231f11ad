using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays one background track per sequence through bgm.source.
/// </summary>
[System.Serializable]
public class MusicManager : Manager
{
	public Bgm bgm = new Bgm();
	public List<AudioClip> tracks = new List<AudioClip>();

	private int _track = -1;

	/// <summary>
	/// Selecting the track already playing leaves it playing.
	/// </summary>
	public virtual void SelectTrack(int trackId)
	{
		if(trackId == _track)
			return;
		_track = trackId;
		bgm.source.clip = tracks[trackId];
		bgm.source.loop = true;
		bgm.source.Play();
	}

	/// <summary>
	/// Lowers the music to volume for time seconds.
	/// </summary>
	public virtual void DuckBgm(float time, float volume)
	{
		StartCoroutine(Duck(time, volume));
	}

	private IEnumerator Duck(float time, float volume)
	{
		bgm.source.volume = volume;
		yield return new WaitForSeconds(time);
		bgm.source.volume = 1;
	}

	public virtual void PlayLevelComplete(LevelCompleteSoundType type)
	{
		Splice.Sfx.PlaySound("SequenceComplete");
	}

	public virtual Bgm GetBgm()
	{
		return bgm;
	}
}
