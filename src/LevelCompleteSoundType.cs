public enum LevelCompleteSoundType
{
	SEQUENCE,
	LEVEL
}
