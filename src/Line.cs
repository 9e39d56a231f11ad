using UnityEngine;

/// <summary>
/// A textured line from start to end in local space.
/// </summary>
[System.Serializable]
public class Line : GeometricPrimitive
{
	public Vector2 start = Vector2.zero;
	public Vector2 end = Vector2.right;
	public Vector2 uvTiling = Vector2.one;
}
