/// <summary>
/// Level-complete sound kinds; MusicManager.PlayLevelComplete plays SequenceComplete for any value.
/// </summary>
public enum LevelCompleteSoundType
{
	SEQUENCE
}
