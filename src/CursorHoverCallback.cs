/*
 * Marks a collider for the cursor ring: hover type and ring size.
 */
using System;
using UnityEngine;
[Serializable]
public class CursorHoverCallback : MonoBehaviour
{
	public CursorHoverType CursorType = CursorHoverType.None;

	public float CursorSize = 1;

	public virtual void Main()
	{
	}
}
