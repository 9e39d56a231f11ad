/*
 * A Completable group of levels with its palette and track ids, keyed like "Sequence0003Available"
 * for id 3.
 */
using UnityEngine;
using System.Collections.Generic;
using PlatformServices;

[System.Serializable]
public class Sequence : Completable
{
	public string title;
	
	public List<Level> levels = new List<Level>();

	public int paletteId;

	public int trackId;

	public Sequence()
	{
		_completeKeyFormat = "Sequence{0:0000}Complete";
		_availableKeyFormat = "Sequence{0:0000}Available";	
	}

	public virtual string hash()
	{
		return "SEQUENCE" + id;
	}

	public virtual bool equals(Sequence other)
	{
		// Compares ids through hash; other must not be null.
		return hash() == other.hash();
	}
}
