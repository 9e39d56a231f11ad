/// <summary>
/// The kind of a cell. NORMAL comes first: it is the default of a fresh node. The names are used
/// by Node.hash, the level XML and the icons, so they must not change.
/// </summary>
public enum NodeType
{
	NORMAL,
	SPLIT,
	GROW,
	KILL,
	SPLICE
}
