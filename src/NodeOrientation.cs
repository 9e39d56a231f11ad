/// <summary>
/// The slot a node holds under its parent. NONE is for a node that holds no slot.
/// </summary>
public enum NodeOrientation
{
	LEFT,
	RIGHT,
	NONE
}
