/// <summary>
/// Whether the game is played or edited; the base Manager.GetMode answers PLAYER.
/// </summary>
[System.Serializable]
public enum GameMode
{
	PLAYER, EDITOR
}
