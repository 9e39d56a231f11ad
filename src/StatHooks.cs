/*
 * Unlocks platform achievements from gameplay hooks. Start counts angelic levels across the
 * regular and epilogue sequences. LevelComplete compares the player's splice count with the
 * level's targets. SequenceComplete looks ahead one level id to tell whether a sequence, or every
 * sequence, has just ended. The other hooks do nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class StatHooks : MonoBehaviour
{
	private HudPlayer _hudplayer;
	private Level _currentLevel;
	private Level _nextLevel;
	private int _numOfAngelics = 0;
	private int _unsolvedAngelics = 0;
	
	public virtual void Start()
	{
		this._hudplayer = (HudPlayer )GameObject.Find("Hud Player").GetComponent("HudPlayer");
		Debug.Log("Attempting to find all Angelic strands");
		List<Sequence> _regularSequences = Splice.Levels.sequences;
		List<Sequence> _epilogueSequences = Splice.Levels.epilogueSequences;
		this._numOfAngelics = this.CountAngelics(_regularSequences) + this.CountAngelics(_epilogueSequences);
	}

	/// <summary>
	/// Returns the number of angelic levels. As a side effect it adds to _unsolvedAngelics each
	/// angelic level whose saved splices are zero or exactly par plus perfectOverride, so callers
	/// reset that field first to get a fresh tally.
	/// </summary>
	private int CountAngelics(List<Sequence> sequences)
	{
		int _numAngelics = 0;
		int _numToSolve = 0;
		foreach (Sequence item in sequences)
		{
			foreach (Level level in item.levels)
			{
				if (level.isAngelic)
				{
					_numAngelics++;
					int _numGoal = level.par + level.perfectOverride;
					_numToSolve = level.GetSplices();
					if (_numToSolve == 0 || _numToSolve == _numGoal)
					this._unsolvedAngelics++;
				}
			}
		}
		return _numAngelics;
	}

	private void UpdateLevelValues()
	{
		this._currentLevel = Splice.Levels.currentLevel;
		// The next level is looked up by id + 1; SequenceComplete treats a null result as the end
		// of the game.
		this._nextLevel = Splice.Levels.GetLevel(this._currentLevel.id + 1);
	}

	public virtual void GameplayStart()
	{
	}
    
    public virtual void LevelStart()
    {
    }
		
	public virtual void NodeOperation()
	{
	}
    
    public virtual void Timer()
    {
    }
	
	public virtual void LevelComplete()
	{
		this.UpdateLevelValues();
		if (Splice.Levels.currentLevelId == 0)
			PlatformManager.Stats.UnlockAchievement("ACH_FIRST_SPLICE");
		
		// With par 5 and perfectOverride 1, 5 splices unlocks the angelic achievement, and 4
		// splices also unlocks the bonus one.
		if (this._hudplayer.simulation.spliceCount < this._currentLevel.par + this._currentLevel.perfectOverride)
		{
			PlatformManager.Stats.UnlockAchievement("ACH_FIRST_ANGELIC");
			if (this._hudplayer.simulation.spliceCount < this._currentLevel.par)
				PlatformManager.Stats.UnlockAchievement("ACH_BONUS_ANGELIC");
			
			if (this._currentLevel.isAngelic)
			{
				// Recounted from the saved splice counts, so replaying a solved angelic level leaves
				// the count as it was.
				this._unsolvedAngelics = 0;
				this.CountAngelics(Splice.Levels.sequences);
				this.CountAngelics(Splice.Levels.epilogueSequences);
				if (this._unsolvedAngelics <= 0)
					PlatformManager.Stats.UnlockAchievement("ACH_ALL_ANGELIC");
				else
					Debug.Log(this._unsolvedAngelics + " of " + this._numOfAngelics + 
					          " Potential Angelic strands remain to be solved.");
			}
		}
	}
    
    public virtual void SequenceComplete()
    {
		this.UpdateLevelValues();
		// The sequence number in the key is one-based: sequenceId 0 gives ACH_SEQ1_COMPLETE.
		if (this._nextLevel == null || this._nextLevel.sequenceId != this._currentLevel.sequenceId)
			PlatformManager.Stats.UnlockAchievement("ACH_SEQ" + (this._currentLevel.sequenceId + 1) + "_COMPLETE");
		
		if (this._nextLevel == null)
			PlatformManager.Stats.UnlockAchievement("ACH_ALL_SEQ_COMPLETE");
    }
    
    public virtual void EpilogueComplete()
    {
		this.UpdateLevelValues();
    }
}
