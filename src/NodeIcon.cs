using UnityEngine;

/// <summary>
/// The symbol on a cell. It sits on a child of the node with a renderer, and shows the cell's type
/// through one material per NodeType, named after the type.
/// </summary>
[System.Serializable]
public class NodeIcon : MonoBehaviour
{
	/// <summary>One per NodeType in enum order: NORMAL, SPLIT, GROW, KILL, SPLICE.</summary>
	public Material[] materials;

	private Color _color = Color.white;

	public virtual void SetType(NodeType type)
	{
		renderer.sharedMaterial = materials[(int)type];
		renderer.material.color = _color;
	}

	/// <summary>
	/// Tint of this icon only: Node makes it black while the node is hovered, white otherwise.
	/// </summary>
	public virtual Color color
	{
		get { return _color; }
		set
		{
			_color = value;
			renderer.material.color = value;
		}
	}
}
