/*
 * Start runs as a coroutine that waits for the length of the Animation's default clip and then
 * destroys this GameObject.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof(Animation))]
public class DestroyAfterAnimation : MonoBehaviour {

	public DestroyAfterAnimation () {
	}
	
	public IEnumerator Start () {
		yield return new WaitForSeconds(animation.clip.length);
		Destroy(gameObject);
	}
	
	public void Update () {
	}
}
