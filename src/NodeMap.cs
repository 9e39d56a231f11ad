using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lays out the subtree of its node: it gives every node below a target (SetNodePosition) that the
/// node springs toward. Every node carries one, but only a simulation's root (each frame, from
/// Simulation.Update) and cursor and floater roots (Node.Update's "UpdatePositions") drive a
/// layout. The tree lies in the Simulation's local X/Y plane around this node.
/// RADIAL: depth d sits on the circle of radius d*radius, each subtree owning a share of the
/// circle in proportion to its leaves, the left child on the left and a lone child straight below.
/// LINEAR: depth d sits on a row d*radius below, in the same left-to-right order.
/// </summary>
[System.Serializable]
public class NodeMap : MonoBehaviour
{
	public float radius = 2.2f;
	/// <summary>Spring values given to the node on Awake and by Restore.</summary>
	public float springForce = 7f;
	public float springDamping = 0.15f;
	/// <summary>Set by the Simulation that created the node; its transform gives the plane.</summary>
	public Simulation simulation;

	private Node _node;
	private NodeLayout _layout = NodeLayout.RADIAL;
	private bool _alive;
	/// <summary>Turn of the layout per depth level, in turns; only Randomize changes it.</summary>
	private float _twist;

	public virtual void Awake()
	{
		_node = (Node)GetComponent(typeof(Node));
		_node.springForceMultiplier = springForce;
		_node.springDampingMultiplier = springDamping;
	}

	/// <summary>
	/// True while Randomize animates the tree (the win screen); mutating waits for it to end.
	/// </summary>
	public virtual bool isAlive
	{
		get { return _alive; }
	}

	public virtual void SetLayout(NodeLayout layout)
	{
		_layout = layout;
	}

	/// <summary>
	/// The point of slot index among the 2^depth slots of the circle at depth; a negative depth
	/// gives the point opposite.
	/// </summary>
	public virtual Vector3 GetPositionRadial(int depth, int index)
	{
		return Radial(depth, (index + 0.5f) / (1 << (depth > 0 ? depth : 0)));
	}

	public virtual void UpdatePositions()
	{
		Layout(false);
	}

	/// <summary>
	/// Lays out and moves every node straight to its place (a freshly loaded tree).
	/// </summary>
	public virtual void SnapPositions()
	{
		Layout(true);
	}

	public virtual void SetSpring(float force, float damping)
	{
		foreach (Node node in _node)
		{
			node.springForceMultiplier = force;
			node.springDampingMultiplier = damping;
		}
	}

	/// <summary>
	/// Undoes the win effects: stops Randomize and puts back the springs and the layout.
	/// </summary>
	public virtual void Restore()
	{
		StopCoroutine("Randomize");
		_alive = false;
		_twist = 0;
		SetSpring(springForce, springDamping);
		UpdatePositions();
	}

	/// <summary>
	/// Started by name on the win screen: the tree twists to a new random shape every 0.75 s
	/// until Restore.
	/// </summary>
	public virtual IEnumerator Randomize()
	{
		_alive = true;
		while (_alive)
		{
			_twist = Random.Range(-0.1f, 0.1f);
			UpdatePositions();
			yield return new WaitForSeconds(0.75f);
		}
	}

	private void Layout(bool snap)
	{
		Vector3 normal = simulation.slide ? simulation.slide.normal : -simulation.transform.forward;
		Place(_node, 0, 0, 1, Leaves(_node), normal, snap);
	}

	/// <summary>
	/// Places node in the middle of its share [from, to] of the layout, then shares that out among
	/// its children by their leaves. Roots hide their connector.
	/// </summary>
	private void Place(Node node, int depth, float from, float to, int leaves, Vector3 normal, bool snap)
	{
		float middle = (from + to) / 2;
		Transform plane = simulation.transform;
		Vector3 position = _layout == NodeLayout.RADIAL ? Radial(depth, middle) :
			transform.position + (plane.right * (middle - 0.5f) * leaves - plane.up * depth) * radius;
		node.SetNodePosition(position, normal);
		node.rotationCenter = transform.position;
		node.connector.gameObject.active = node.parentNode;
		if (snap && depth > 0)
			node.transform.position = position;

		List<Node> children = Children(node);
		float total = 0;
		foreach (Node child in children)
			total += Leaves(child);
		float span = to - from;
		foreach (Node child in children)
		{
			float share = span * Leaves(child) / total;
			Place(child, depth + 1, from, from + share, leaves, normal, snap);
			from += share;
		}
	}

	private Vector3 Radial(int depth, float share)
	{
		Transform plane = simulation.transform;
		float angle = (share + depth * _twist) * 2 * Mathf.PI;
		return transform.position + (Mathf.Cos(angle) * plane.up - Mathf.Sin(angle) * plane.right) * depth * radius;
	}

	/// <summary>
	/// The children left to right. A drop target held as extraSpliceNode goes on the outer side of
	/// the lone child whose side it takes.
	/// </summary>
	private static List<Node> Children(Node node)
	{
		List<Node> children = new List<Node>();
		foreach (Node child in node.children)
			if (child)
				children.Add(child);
		Node extra = node.extraSpliceNode;
		if (extra)
			children.Insert(extra.orientation == NodeOrientation.LEFT ? 0 : children.Count, extra);
		return children;
	}

	private static int Leaves(Node node)
	{
		int leaves = 0;
		foreach (Node child in Children(node))
			leaves += Leaves(child);
		return leaves > 0 ? leaves : 1;
	}
}
