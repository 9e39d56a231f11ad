using UnityEngine;

/// <summary>
/// Swells and shrinks its GameObject while enabled; Node enables it while the node is
/// highlighted. It must sit on a child of the node (e.g. the icon), since Node.Update drives the
/// node's own scale.
/// </summary>
[System.Serializable]
public class NodePulse : MonoBehaviour
{
	public float amount = 0.15f;
	public float speed = 6f;

	private Vector3 _scale;

	public virtual void Awake()
	{
		_scale = transform.localScale;
		enabled = false;
	}

	public virtual void Update()
	{
		transform.localScale = _scale * (1 + amount * Mathf.Sin(Time.time * speed));
	}

	public virtual void OnDisable()
	{
		transform.localScale = _scale;
	}
}
