/// <summary>
/// How NodeMap lays a tree out: RADIAL puts depth d on the circle of radius d*radius around the
/// root (the default, which the depth ring assumes); LINEAR puts depth d on a row below the root.
/// </summary>
public enum NodeLayout
{
	RADIAL,
	LINEAR
}
