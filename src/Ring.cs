/*
 * A ring shape described by radius and thickness, tinted through the inherited colour.
 */
using UnityEngine;

[System.Serializable]
public class Ring : GeometricPrimitive
{
	public float radius = 1;
	public float thickness = 1;
}
