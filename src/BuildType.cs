/// <summary>
/// Demo and DEMO name the same demo build: the ending and credits checks spell it one way, the
/// game-over check the other.
/// </summary>
[System.Serializable]
public enum BuildType
{
	src, NORMAL, STEAM, Internal, Beta, Demo, DEMO = Demo
}
