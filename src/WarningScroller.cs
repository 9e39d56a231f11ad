using UnityEngine;

public class WarningScroller : MonoBehaviour {
	public Material material;
	public float scrollSpeed;

	public WarningScroller() {
		scrollSpeed = 0.5f;
	}
	// Use this for initialization
	public virtual void Start () {

	}
	
	// Update is called once per frame
	public virtual void Update () {
		// Skips the update when no material is assigned. The offset grows with time at scrollSpeed
		// per second.
		if(material) {
			material.mainTextureOffset = new Vector2( Time.time * scrollSpeed, 0 );
		}
	}

	public virtual void Main () {
		
	}
}
