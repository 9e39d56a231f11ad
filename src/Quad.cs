using UnityEngine;

[System.Serializable]
public class Quad : GeometricPrimitive
{
	public Vector2 size = Vector2.one;
	public Vector2 uvTiling = Vector2.one;
	public Vector2 uvOffset = Vector2.zero;

	/// <summary>
	/// Also the target of iTween's onupdate with a colour.
	/// </summary>
	public virtual void SetColor(Color value)
	{
		color = value;
	}
}
