using UnityEngine;

/// <summary>
/// Base of the drawn shapes. No mesh is built: the colour is passed to the renderer's material.
/// </summary>
[System.Serializable]
[ExecuteInEditMode]
public class GeometricPrimitive : MonoBehaviour
{
	[SerializeField]
	private Color _color = Color.white;

	public virtual Color color
	{
		get
		{
			return _color;
		}
		set
		{
			_color = value;
			if(renderer && renderer.sharedMaterial)
				renderer.material.color = value;
		}
	}
}
