/*
 * Stretches a quad between two points and scrolls its texture over time, in edit mode as well as
 * play mode.
 */
using UnityEngine;

[ ExecuteInEditMode ]
public class NodeConnector : MonoBehaviour
{
	Vector3 _startScale;

	public float scrollSpeed = 0;
	
	public virtual void Start()
	{
		_startScale = transform.localScale;
	}

	public virtual void SetPositions(Vector3 start, Vector3 end, Vector3 normal)
	{
		Quad quad = GetComponent(typeof(Quad)) as Quad;
		
		float distance = Vector3.Distance(start, end);
		quad.size.y = distance;
		// Example: points 4 apart give size.y 4 and tiling 2, centered 2 from each end.
		quad.uvTiling.y = 0.5f*quad.size.y;

		Vector3 position = 0.5f*(end - start) + start;
		transform.position = position;

		Vector3 relativeEnd = end - position;
		// Faces along normal, with the quad's up axis aimed at the end point.
		transform.rotation = Quaternion.LookRotation(normal, relativeEnd);
	}

	public virtual void Update()
	{
		float offset = Time.time * scrollSpeed;
		
		// Changing the shared material affects every renderer that uses it.
		renderer.sharedMaterial.mainTextureOffset = new Vector2(0, offset);
	    
	}
}
