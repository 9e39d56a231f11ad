/*
 * Indexes sequences and levels by id, restores their progress flags from the cloud store, and
 * unlocks content as levels finish. LoadLevels fills both maps and must run before any lookup.
 * CompleteLevel then marks progress, unlocks the level with the next id and its sequence, and
 * completes a sequence once all its levels are done. currentLevelId drives NextLevel, GetNextLevel
 * and the current properties.
 */
using UnityEngine;
using System.Collections.Generic;
using PlatformServices;

[System.Serializable]
public class LevelManager : Manager
{
	public List<Sequence> sequences = new List<Sequence>();

	public int currentSequenceId;

	public int currentLevelId;

	public int epilogueStartSequence;

	public List<Sequence> epilogueSequences = new List<Sequence>();

	public bool loadCompleteDataFromUser = true;

	Dictionary<int, Level> _levelIdToLevel = new Dictionary<int, Level>();

	Dictionary<int, Sequence> _sequenceIdToSequence = new Dictionary<int, Sequence>();

	public int epilogueStart;

	public bool isTestingMode = false;
	
	public override void LoadLevels(List<Sequence> sequences, bool setAllTrue)
	{
		if(!Application.isEditor && Splice.Platform.buildType == BuildType.STEAM)
		{
			// On non-editor Steam builds, stored progress is wiped before loading.
			PlatformManager.Cloud.DeleteAll();
		}

		foreach(Sequence sequence in sequences)
		{
			// the hack is here!!!
			// -----------------------------------------------------
			if(sequence.id >=7 )
			{
				sequence.SetAvailable(true);
			}
			sequence.GetAvailable();
			// -----------------------------------------------------

			_sequenceIdToSequence[sequence.id] = sequence;

			// Reset for each sequence, so each sequence's first level is made available;
			// setAllTrue keeps it set and unlocks every level.
			bool unlocked = true;
			foreach(Level level in sequence.levels)
			{
				// load from datastore
				level.GetComplete();
				level.GetAvailable();

				if(unlocked)
				{
					level.SetAvailable(true);
					if(!setAllTrue)
						unlocked = false;
				}

				// A duplicate id overwrites the earlier entry.
				_levelIdToLevel[level.id] = level;
			}
		}

		// Both maps need an entry with id 0 at this point.
		GetSequence(0).SetAvailable(true);
		GetLevel(0).SetAvailable(true);
	}

	public override Sequence GetSequence(int id)
	{
		Sequence s = null;
		return _sequenceIdToSequence.TryGetValue(id, out s) ? s : null;
	}

	public override Level GetLevel(int id)
	{
		Level l = null;
		return _levelIdToLevel.TryGetValue(id, out l) ? l : null;
	}

	public override Level NextLevel()
	{
		currentLevelId++;
		
		// Returns null at the epilogue boundary or for an unknown id, but the counter still
		// advances.
		return currentLevelId != epilogueStart ? GetLevel(currentLevelId) : null;
	}

	public override Level GetNextLevel()
	{
		return currentLevelId + 1 != epilogueStart ? GetLevel(currentLevelId + 1) : null;
	}

	public override void SetLastSequenceLoaded(int id)
	{
		PlatformManager.Cloud.SetInt("LastSequenceLoaded", id);
	}

	public override int GetLastSequenceLoaded()
	{
		int seqId = PlatformManager.Cloud.GetInt("LastSequenceLoaded");
		Sequence s = GetSequence(seqId);

		// Falls back to sequence 0 when the stored one is not available; the stored id must exist
		// in the map.
		return s.GetAvailable() ? seqId : 0;
	}

	public override void CompleteLevel(Level level, int spliceCount)
	{
		level.SetComplete(true);
		level.SetSplices(spliceCount);

		Level nextLevel = GetLevel(level.id + 1);
		if(nextLevel != null)
		{
			if(!nextLevel.empty)
				nextLevel.SetAvailable(true);

			Sequence nextLevelSequence = GetSequence(nextLevel.sequenceId);
			nextLevelSequence.SetAvailable(true);

			SetLastSequenceLoaded(nextLevel.sequenceId);
		}

		Sequence sequence = GetSequence(level.sequenceId);
		bool allCompleted = true;
		foreach(Level l in sequence.levels)
		{
			// Once one level is found incomplete, the remaining levels are not read.
			if(allCompleted)
			{
				allCompleted = l.GetComplete();
			}
		}
		if(allCompleted)
			sequence.SetComplete(true);

		// Reaches this object and its children; no receiver is required.
		BroadcastMessage("UpdateDisplay", null, SendMessageOptions.DontRequireReceiver);
	}

	public override Level currentLevel
	{
		get
		{
			return GetLevel(currentLevelId);
		}
	}

	public override Sequence currentSequence
	{
		get
		{
			return GetSequence(GetLevel(currentLevelId).sequenceId);
		}
	}
}
