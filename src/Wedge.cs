using UnityEngine;

/// <summary>
/// A ring segment from fromAngle to toAngle degrees, between innerRadius and radius.
/// </summary>
[System.Serializable]
public class Wedge : GeometricPrimitive
{
	public float fromAngle = 0;
	public float toAngle = 90;
	public float radius = 1;
	public float innerRadius = 0.5f;
}
