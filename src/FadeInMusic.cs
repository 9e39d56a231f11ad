/*
 * Awake mutes the AudioSource, and FadeIn raises it linearly back to its first volume over
 * fadeInTime seconds, restarting itself each frame. With fadeInTime 2, the volume is half after
 * one second.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FadeInMusic : MonoBehaviour {
	public float fadeInTime;

	private float _volume;
	private float _currentTime;

	public FadeInMusic() => fadeInTime = 2;

	public void Awake() {
		_volume = audio.volume;
		audio.volume = 0;
		StartCoroutine(FadeIn());
	}

	public IEnumerator FadeIn() {
		yield return null;
		_currentTime += Time.deltaTime;
		audio.volume = Mathf.Lerp(0, _volume, _currentTime / fadeInTime);
		if (_currentTime < fadeInTime)
			StartCoroutine(FadeIn());
	}
}
