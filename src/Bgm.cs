using UnityEngine;

/// <summary>
/// The background music player.
/// </summary>
[System.Serializable]
public class Bgm
{
	public AudioSource source;
}
