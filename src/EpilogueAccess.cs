/*
 * An empty component: no fields, and Start does nothing.
 */
using UnityEngine;

[System.Serializable]
public class EpilogueAccess : MonoBehaviour {
	public EpilogueAccess () {
	}
	
	public void Start () {
	}
}
