/// <summary>
/// What the cursor hovers: either nothing or a HUD button.
/// </summary>
[System.Serializable]
public enum CursorHoverType
{
	None, HudButton
}
