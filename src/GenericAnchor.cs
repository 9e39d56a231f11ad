/*
 * Draws a cyan wire sphere gizmo of diameter size at the object's origin, scaled and rotated by
 * its transform.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode()] 
public class GenericAnchor : MonoBehaviour
{
	public float size = 0.5f;

	public virtual void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawWireSphere(Vector3.zero, size / 2);
	}
	
	public virtual void Main(){}
}
