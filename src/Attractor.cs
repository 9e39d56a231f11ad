/*
 * Holds a list of objects and, every frame, eases each one toward the point at distance radius
 * from center in its current direction. That point is shifted by a push away from close neighbours
 * and from a sphere around topRepelCenter. Objects join and leave through AddObject and
 * RemoveObject, and Update drops entries whose objects have been destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Attractor : MonoBehaviour {
	
	public Vector3 center;
	public float radius;
	public float strength;
	public List<GameObject> objects;
	public float repelRadius;
	public float repelStrength;
	public Vector3 topRepelCenter;
	public float topRepelRadius;
	public float topRepelStrength;

	public Attractor(){
		objects = new List<GameObject>();
	}
	public void Start () {
	
	}
	
	public void Update () {
		// Destroyed objects are collected here and removed after the loop, because removing from
		// the list while enumerating it would throw.
		List<GameObject> toRemove = new List<GameObject>();
		foreach(GameObject gameObject in objects){
			if(gameObject){
				// Example: center at the origin, an object at (3,4,0) and radius 10 give a target
				// of (6,8,0); with strength 0.1 the object covers a tenth of the gap this frame.
				Vector3 moveVector = gameObject.transform.position - center;
				moveVector.Normalize();
				moveVector *= this.radius;
				Vector3 repelVector = GetRepelVector(gameObject);
				Vector3 finalDestination = center + moveVector + repelVector;
				gameObject.transform.position = Vector3.Lerp(gameObject.transform.position,finalDestination,strength);
				Vector3 localPosition = gameObject.transform.localPosition;
				// Local z is set to zero after the move, keeping the object in its parent's plane.
				localPosition.z = 0;
				gameObject.transform.localPosition = localPosition;
			}
			else{
				toRemove.Add(gameObject);
			}
		}
		foreach(GameObject gameObject in toRemove){
			RemoveObject(gameObject);
		}
	}
	
	private Vector3 GetRepelVector(GameObject gameObject){

		Vector3 repelDirection = Vector3.zero;

		foreach (GameObject child in objects) {
			if (child == gameObject || gameObject == null || child == null)
				continue;

			if (Vector3.Distance (gameObject.transform.position, child.transform.position) >= repelRadius)
				continue;

			Vector3 dirToChild = child.transform.position - gameObject.transform.position;
			float lenToChild = dirToChild.magnitude;

			dirToChild.Normalize();
			// Push away from each close neighbour, weakened with distance: at lenToChild 0.5 and
			// repelStrength 1 the push is 2 units. Two objects at the same point have no
			// direction and push each other not at all.
			dirToChild *= lenToChild > 0 ? -repelStrength / lenToChild : 0;

			repelDirection += dirToChild;
		}

		// topRepelCenter is relative to this transform, unlike center. The push from it is full
		// topRepelStrength at its centre, half at half of topRepelRadius, and zero beyond it.
		Vector3 attractTop = topRepelCenter + transform.position - gameObject.transform.position;
		float topLen = attractTop.magnitude;

		attractTop.Normalize ();	
		attractTop *= -topRepelStrength * Mathf.Clamp (1 - topLen / topRepelRadius, 0, 1) ;
		repelDirection += attractTop;

		return repelDirection;
	}
	
	public void AddObject( Component component) => AddObject(component.gameObject);
	public void AddObject( GameObject go) {
		if(!objects.Contains(go))
			objects.Add(go);
	}
	public void RemoveObject( Component component) => RemoveObject(component.gameObject);
	public void RemoveObject( GameObject go) => objects.Remove(go);


	
	public void OnDrawGizmos(){
		Gizmos.DrawWireSphere(center,radius);
		Gizmos.color = Color.black;
		Gizmos.DrawWireSphere (topRepelCenter + transform.position, topRepelRadius);
	}
}
