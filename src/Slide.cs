using UnityEngine;
using System.Collections;

/// <summary>
/// A slide on the helix. id is its index in the active slide list and helixPosition its place on
/// the helix; SlideManager keeps both. An active slide sits on the Default layer, an inactive one on
/// DepthOfField, which the main camera does not draw.
/// </summary>
[System.Serializable]
public class Slide : MonoBehaviour
{
	public int id;
	public float helixPosition;
	public Vector3 normal = Vector3.forward;

	public virtual int activeLayer
	{
		get
		{
			return LayerMask.NameToLayer("Default");
		}
	}

	public virtual int inactiveLayer
	{
		get
		{
			return LayerMask.NameToLayer("DepthOfField");
		}
	}

	public virtual void SetLayerRecursively(GameObject go, int layer)
	{
		go.layer = layer;
		foreach(Transform child in go.transform)
			SetLayerRecursively(child.gameObject, layer);
	}

	/// <summary>
	/// Only objects on the other of the two slide layers move, so drop targets and HUD pieces keep
	/// their own layers.
	/// </summary>
	private void SwapLayer(GameObject go, int from, int to)
	{
		if(go.layer == from)
			go.layer = to;
		foreach(Transform child in go.transform)
			SwapLayer(child.gameObject, from, to);
	}

	public virtual void SetActive(bool value)
	{
		SwapLayer(gameObject, value ? inactiveLayer : activeLayer, value ? activeLayer : inactiveLayer);
		BroadcastMessage(value ? "OnSlideActivate" : "OnSlideDeactivate", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Local to the slide: its BoxCollider when it has one, else its renderers.
	/// </summary>
	public virtual Bounds GetBounds()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if(box)
			return new Bounds(box.center, box.size);
		Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
		foreach(Renderer r in GetComponentsInChildren(typeof(Renderer)))
			bounds.Encapsulate(new Bounds(transform.InverseTransformPoint(r.bounds.center), r.bounds.size));
		return bounds;
	}

	public virtual void Start() {}
	public virtual void Update() {}
	public virtual void OnDestroy() {}
	public virtual void OnSlideActivate() {}
	public virtual void OnSlideDeactivate() {}
	public virtual void ButtonClicked(HudButton button) {}
	public virtual void OnPaletteChanged(Palette palette) {}
	public virtual IEnumerator Animate() { yield break; }
	public virtual IEnumerator Deanimate() { yield break; }
	public virtual IEnumerator Init(Hud hud) { yield break; }
	public virtual void Init(Sequence sequence) {}
	public virtual void Init(Sequence sequence, bool setColors, bool isEpilogue) {}
	public virtual IEnumerator MusicTimeout() { yield break; }
	public virtual IEnumerator SequenceComplete(Sequence nextSequence, float wait) { yield break; }
	public virtual IEnumerator GlitchText(string destination, float frequency, float duration) { yield break; }
	public virtual void ExitHelpSlide() {}
	public virtual IEnumerator Rotate(float degrees) { yield break; }
}
