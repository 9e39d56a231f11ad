using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A binary tree node that is also a scene object: it holds at most a left and a right child plus a
/// parent link, springs toward a target pose each frame, and swaps materials for hover and
/// highlight. Enumerating a node yields its whole subtree in post-order: the left subtree, then the
/// right, then the node itself. So every foreach over a node here reaches that node last.
/// </summary>
[Serializable()]
public class Node : MonoBehaviour, IEnumerable
{
	/// <summary>
	/// Copied from nodeType in Awake so that RestoreType can put the original type back later.
	/// </summary>
	public NodeType birthType;
	[SerializeField()]
	private NodeType _nodeType;
	[SerializeField()]
	private Node _parentNode;
	[SerializeField()]
	private Node _leftNode;
	[SerializeField()]
	private Node _rightNode;
	public NodeIcon icon;
	public GameObject destroyPrefab;
	public Rigidbody anchor;
	public int weight;
	public NodeConnector connector;

	private bool _selectable;
	public bool wasOccupiedHack;
	public Node extraSpliceNode;
	public NodePulse pulse;

	private bool _isCursor;
	private bool _isFloater;

	/// <summary>
	/// When false, Update skips the spring motion; Activate sets this across a whole subtree.
	/// </summary>
	private bool _active;

	/// <summary>
	/// Targets written by SetNodePosition; PositionUpdate eases the transform toward them instead
	/// of snapping.
	/// </summary>
	private Vector3 targetPosition;
	private Vector3 targetNormal;
	private Quaternion targetRotation;
	private Vector3 targetScale;
	public Vector3 rotationCenter;

	public CursorHoverCallback cursorCallback;

	private Vector3 updatedPosition;
	private Vector3 velocity;
	public float springForceMultiplier;
	public float springDampingMultiplier;

	public bool isHighlighted;
	public Material normalMaterial;
	public Material highlightMaterial;
	public Material hoverMaterial;

	private bool _isHighlighted;
	private bool _isHovered;
	private bool _isScaled;

	public GameObject splicesAvailableHolder;

	/// <summary>
	/// These defaults apply before Awake: nodes start selectable, active and at unit scale.
	/// </summary>
	public Node ()
	{
		_selectable = true;
		_active = true;
		targetScale = Vector3.one;
	}

	public void Awake ()
	{
		birthType = nodeType;
		targetPosition = transform.position;
		targetRotation = transform.rotation;
		targetNormal = Vector3.one;
		// May be null when no such component is attached; every later use checks it first.
		cursorCallback = (CursorHoverCallback)GetComponent (typeof(CursorHoverCallback));
	}

	public void Start ()
	{
		if (icon != null) {
			icon.SendMessage ("SetType", _nodeType);
		}
	}

	public void OnMouseDown ()
	{
		// SPLICE nodes and unselectable nodes never report a click; they send "Jerk" up the
		// hierarchy instead. DontRequireReceiver avoids an error when no ancestor handles either
		// message.
		if (selectable && nodeType != NodeType.SPLICE) {
			SendMessageUpwards ("OnNodeClicked", this, SendMessageOptions.DontRequireReceiver);
		} else {
			SendMessageUpwards ("Jerk", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void Update ()
	{
		// Cursor and floater nodes skip the spring and only face away from targetNormal, then send
		// UpdatePositions, which requires a receiver on this object.
		if (_isCursor || _isFloater) {
			transform.LookAt (transform.position - targetNormal, transform.up);
			SendMessage ("UpdatePositions");
		} else if (_active) {
			PositionUpdate ();
		}

		// While ScaleNode(true) holds, scale eases toward 1.2 by 0.1 per frame, otherwise back
		// toward 1; going from 1 to 1.2 takes two frames.
		targetScale = !_isScaled ? Vector3.one : Vector3.one * 1.2f;
		transform.localScale = Vector3.MoveTowards (transform.localScale, targetScale, 0.1f);
	}

	public void PositionUpdate ()
	{
		// A node without a parent is never moved by the spring.
		if (parentNode) {
			Vector3 directionOfStrand = parentNode.transform.position - transform.position;
			// The offset from rotationCenter is turned toward the target offset, limited per call
			// by the shared Splice.Display angle and magnitude, so nodes swing around the center.
			updatedPosition = Vector3.RotateTowards (
				transform.position - rotationCenter, targetPosition - rotationCenter,
				(Splice.Display.currentNodeMaxRadians), Splice.Display.currentNodeMaxMagnitude
			);
			updatedPosition += rotationCenter;
			// Spring step: velocity gains the gap times springForceMultiplier, then loses
			// springDampingMultiplier of itself. With force 0.5, damping 0.2 and a gap of 2 from
			// rest, velocity becomes 1, then 0.8, and the node moves 0.8 times deltaTime.
			Vector3 normalVelocity = updatedPosition - transform.position;
			velocity += normalVelocity * springForceMultiplier;
			normalVelocity.Normalize ();
			velocity -= velocity * springDampingMultiplier;
			transform.position += velocity * Time.deltaTime;
			transform.rotation = Quaternion.RotateTowards (transform.rotation, targetRotation, 10);
			
			// The node faces away from targetNormal with the strand toward the parent as up, then
			// tilts by the angle between the strand and its local up.
			transform.LookAt (transform.position - targetNormal, directionOfStrand);
			float directionVariance = Vector3.Angle (directionOfStrand, transform.up);
			transform.Rotate (directionVariance, 0, 0);
			if (connector) {
				float padding = 1.25f;
				Vector3 start = transform.TransformPoint (Vector3.up * padding);
				Vector3 end = parentNode.transform.TransformPoint (Vector3.down * padding);
				// The connector spans this node's center and the parent's center, oriented by this
				// node's back direction.
				connector.SetPositions (transform.position, parentNode.transform.position, -transform.forward);
			}
		}
	}

	public void OnDrawGizmos ()
	{
		Splice.ShowOrientations (this);
	}

	/// <summary>
	/// Covers the whole subtree, this node included.
	/// </summary>
	public void SetHoverable (bool value)
	{
		foreach (Node node in this) {
			if (node.cursorCallback) {
				node.cursorCallback.enabled = value;
			}
		}
	}

	/// <summary>
	/// Passing leftNode returns rightNode; any other argument, null included, returns leftNode.
	/// </summary>
	public Node Other (Node node)
	{
		return (node != leftNode) ? (leftNode) : (rightNode);
	}

	/// <summary>
	/// Checks depths 0, 1, 2 and so on, returning the first depth that holds a non-NORMAL node, or
	/// -1 when every node is NORMAL. A NORMAL root with one SPLICE child returns 1. Each level is
	/// rebuilt from this node, so the cost grows with depth.
	/// </summary>
	public int GetShallowestUnactivatedDepth ()
	{
		int depth = 0;
		List<Node> nodes = GetNodesAtRelativeDepth (depth);
		while (nodes.Count > 0) {
			foreach (Node node in nodes) {
				if (node.nodeType != NodeType.NORMAL) {
					return depth;
				}
			}
			nodes = GetNodesAtRelativeDepth (depth += 1);
		}
		return -1;
	}

	/// <summary>
	/// Depth 0 is this node; deeper levels list the left subtree before the right. Past the deepest
	/// level the list is empty, which ends the loop above.
	/// </summary>
	public List<Node> GetNodesAtRelativeDepth (int depth)
	{
		List<Node> _nodes = new List<Node> ();
		if (depth == 0) {
			_nodes.Add (this);
		} else {
			if (_leftNode) {
				_nodes.AddRange (_leftNode.GetNodesAtRelativeDepth (depth - 1));
			}
			if (_rightNode) {
				_nodes.AddRange (_rightNode.GetNodesAtRelativeDepth (depth - 1));
			}
		}
		return _nodes;
	}

	public Node GetLeftmostNode ()
	{
		Node result = this;
		Node node;
		for (node = result.leftNode; node; node = result.leftNode) {
			result = node;
		}
		return result;
	}

	public Node GetNodeByCoordinate (NodeCoordinate coordinate)
	{
		Node result = this;
		return result.GetNodeByCoordinateString (coordinate.value);
	}
	
	/// <summary>
	/// Consumes one letter per level. A node with exactly one child descends into it whatever the
	/// letter is, so letters only matter at two-child nodes. A letter other than L or R at a
	/// two-child node logs a warning and yields null.
	/// </summary>
	private Node GetNodeByCoordinateString (string value)
	{
		Node result;
		if (value.Length == 0) {
			result = this;
		} else {
			string direction = value.Substring (0, 1);
			string remainder = value.Substring (1);
			int N = (!(leftNode) ? 0 : 1) +
				(!(rightNode) ? 0 : 1);
			if (N == 1) {
				result = !(leftNode) ? rightNode.GetNodeByCoordinateString (remainder) : leftNode.GetNodeByCoordinateString (remainder);
			} else if (Equals (direction, "L")) {
				result = leftNode.GetNodeByCoordinateString (remainder);
			} else if (Equals (direction, "R")) {
				result = rightNode.GetNodeByCoordinateString (remainder);
			} else {
				Debug.LogWarning ("Bad Coordinate. Remainder: " + remainder);
				result = null;
			}
		}
		return result;
	}

	/// <summary>
	/// Counts this node plus all descendants, so a leaf returns 1.
	/// </summary>
	public int GetChildCount ()
	{
		int c = 0;
		if (leftNode) {
			c += leftNode.GetChildCount ();
		}
		if (rightNode) {
			c += rightNode.GetChildCount ();
		}
		return c + 1;
	}

	public void Activate (bool value)
	{
		_active = value;
		if (leftNode) {
			leftNode.Activate (value);
		}
		if (rightNode) {
			rightNode.Activate (value);
		}
	}

	/// <summary>
	/// The node is first detached from its old parent, then fills the first empty slot, left before
	/// right.
	/// </summary>
	public void Append (Node node)
	{
		if (!(node)) {
			return;
		}
		node.Detach ();
		if (!(_leftNode)) {
			_leftNode = node;
		} else if (!(_rightNode)) {
			_rightNode = node;
		} else {
			Debug.LogError ("Unable to append " + node + " to " + this + "; full.");
		}
		node.parentNode = this;
	}

	public void Append (Node node, NodeOrientation orientation)
	{
		if (orientation == NodeOrientation.LEFT) {
			AppendLeft (node);
		} else if (orientation == NodeOrientation.RIGHT) {
			AppendRight (node);
		} else {
			Debug.LogWarning ("Unable to determine Splice Target Orientation. Attempting to append any old place.");
			Append (node);
		}
	}

	/// <summary>
	/// An existing left child moves to the right slot so the new node can take the left. If the
	/// right slot holds a different node, an error is logged and no shift is made. Because Detach
	/// runs first, moving this node's own right child to the left swaps the two children.
	/// </summary>
	public void AppendLeft (Node node)
	{
		if (!(node)) {
			return;
		}
		node.Detach ();
		if (_leftNode) {
			if (_rightNode && _rightNode != node) {
				Debug.LogError ("Unable to appendLeft " + node + " to " + this);
			} else {
				_rightNode = _leftNode;
			}
		}
		_leftNode = node;
		node.parentNode = this;
	}

	public void AppendRight (Node node)
	{
		if (!(node)) {
			return;
		}
		node.Detach ();
		if (_rightNode) {
			if (_leftNode && _leftNode != node) {
				Debug.LogError ("Unable to appendRight " + node + " to " + this);
			} else {
				_leftNode = _rightNode;
			}
		}
		_rightNode = node;
		node.parentNode = this;
	}

	/// <summary>
	/// Returns the former parent; Append does the detaching.
	/// </summary>
	public Node AttachTo (Node newParentNode)
	{
		Node oldParent = parentNode;
		newParentNode.Append (this);
		return oldParent;
	}

	/// <summary>
	/// Skips this node itself, which the enumeration yields last.
	/// </summary>
	public void SetChildrenSelectable (bool value)
	{
		foreach (Node child in this) {
			if (child != this) {
				child.selectable = value;
			}
		}
	}

	/// <summary>
	/// Clears the backing link directly, because the property setter given null only removes this
	/// node from the parent's slots.
	/// </summary>
	public void Detach ()
	{
		if (parentNode) {
			parentNode.RemoveNode (this);
		}
		_parentNode = null;
	}

	public void RemoveNode (Node node)
	{
		if (_leftNode == node) {
			_leftNode = null;
		} else if (_rightNode == node) {
			_rightNode = null;
		}
	}

	/// <summary>
	/// Unlinks from the parent and destroys the connector and this object; the children's links are
	/// left as they are.
	/// </summary>
	public void Dispose ()
	{
		if (parentNode) {
			parentNode.RemoveNode (this);
		}
		if (connector) {
			GameObject.Destroy (connector.gameObject);
		}
		if (gameObject) {
			GameObject.Destroy (gameObject);
		}
	}

	/// <summary>
	/// In post-order each child is unlinked before its parent is visited. The parent's right slot
	/// is read only after its left subtree finishes, and that only clears the left slot.
	/// </summary>
	public void DisposeRecursively ()
	{
		foreach (Node child in this) {
			child.Dispose ();
		}
	}

	private void DisposeWithEffect ()
	{
		PlayDisposeEffect ();
		Dispose ();
	}

	/// <summary>
	/// Same order as DisposeRecursively, but each node first spawns destroyPrefab at its own pose.
	/// </summary>
	public void DisposeWithEffectRecursively ()
	{
		foreach (Node child in this) {
			child.DisposeWithEffect ();
		}
	}

	public void PlayDisposeEffect ()
	{
		if (destroyPrefab) {
			Instantiate (destroyPrefab, transform.position, transform.rotation);
		}
	}

	public void PlayDisposeEffectRecursively ()
	{
		foreach (Node child in this) {
			child.PlayDisposeEffect ();
		}
	}

	/// <summary>
	/// Goes through the property so that the icon updates too.
	/// </summary>
	public void RestoreType ()
	{
		nodeType = birthType;
	}

	public void SetCursorMode (bool value)
	{
		_isCursor = value;
	}

	public void SetFloaterMode (bool value)
	{
		_isFloater = value;
	}

	public void SetNames ()
	{
		Node result = this;
		// The node this is called on gets its parent's name plus "M". Each child gets its parent's
		// name plus L or R, so a root's left child's right child becomes "MLR".
		result.SetNames ("M");
	}
	
	private void SetNames (string direction)
	{
		string parentName = !(parentNode) ? string.Empty : parentNode.name;
		name = parentName + direction;
		if (_leftNode) {
			_leftNode.SetNames ("L");
		}
		if (_rightNode) {
			_rightNode.SetNames ("R");
		}
	}

	public void SetNodePosition (Vector3 position, Vector3 normal)
	{
		targetPosition = position;
		targetNormal = normal;
		if (_parentNode) {
			// Points local up from this target toward the parent's target; a root keeps its
			// previous targetRotation.
			targetRotation = Quaternion.FromToRotation (Vector3.up, _parentNode.targetPosition - targetPosition);
		}
	}

	public void UpdateOrientation (Vector3 targetNormal, Vector3 targetUp)
	{
		// Cursor nodes keep their own rotation. For other nodes LookAt runs last and fixes the
		// final rotation.
		if (!_isCursor) {
			transform.rotation = Quaternion.FromToRotation (Vector3.up, targetUp);
			transform.LookAt (transform.position - targetNormal, targetUp);
		}
	}

	public void LookAtNode (Node node, Node rootNode)
	{
		LookAtPosition (node.transform.position, rootNode);
	}

	public void LookAtPosition (Vector3 position, Node rootNode)
	{
		Vector3 screenPointDiff = Camera.main.WorldToScreenPoint (position) -
			Camera.main.WorldToScreenPoint (transform.position);
		// The angle comes from Atan2 in radians, with screen y negated and a quarter turn added. A
		// target directly to the right on screen gives pi/2. The result is then composed with the
		// root's rotation.
		transform.rotation = QuaternionExtensions.FromAxisAngle (new Quaternion (), transform.forward, Mathf.Atan2 (-screenPointDiff.y, screenPointDiff.x) + Mathf.PI / 2);
		transform.rotation = transform.rotation * rootNode.transform.rotation;
	}

	public void HighlightNode (bool value)
	{
		Node result = this;
		_isHighlighted = value;
		result.UpdateMaterials ();
	}
	
	public void HoverNode (bool value)
	{
		Node result = this;
		_isHovered = value;
		result.UpdateMaterials ();
	}

	public void ScaleNode (bool value)
	{
		_isScaled = value;
	}

	/// <summary>
	/// Hover wins over highlight: a hovered node shows hoverMaterial and a black icon whatever its
	/// highlight state. Otherwise highlight selects highlightMaterial with the pulse on, and no
	/// highlight selects normalMaterial with the pulse off.
	/// </summary>
	private void UpdateMaterials ()
	{
		if (_isHovered) {
			renderer.sharedMaterial = hoverMaterial;
			if (icon) {
				icon.color = Color.black;
			}
		} else {
			if (icon) {
				icon.color = Color.white;
			}
			if (_isHighlighted) {
				renderer.sharedMaterial = highlightMaterial;
				if (pulse) {
					pulse.enabled = true;
				}
			} else {
				renderer.sharedMaterial = normalMaterial;
				if (pulse) {
					pulse.enabled = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Post-order, recursing through nested foreach loops.
	/// </summary>
	public IEnumerator GetEnumerator ()
	{
		if (leftNode) {
			foreach (Node lNode in leftNode) {
				yield return lNode;
			}
		}
		if (rightNode) {
			foreach (Node rNode in rightNode) {
				yield return rNode;
			}
		}
		yield return this;
	}

	public bool isLeaf {
		get {
			// Children of type SPLICE count as absent, so a node whose only children are SPLICE is
			// a leaf.
			return (_leftNode == null ||
				_leftNode.nodeType == NodeType.SPLICE) &&
				(_rightNode == null ||
				_rightNode.nodeType == NodeType.SPLICE);
		}
	}

	public bool isLeftNode {
		get {
			// A node with no parent counts as a left node, so its orientation is LEFT.
			return parentNode == null ||
				parentNode != null &&
				parentNode.leftNode == this;
		}
	}

	public bool isRightNode {
		get {
			return parentNode != null &&
				parentNode.rightNode == this;
		}
	}

	public bool isExtraNode {
		get {
			return parentNode != null &&
				parentNode.extraSpliceNode == this;
		}
	}

	public NodeType nodeType {
		get {
			return _nodeType;
		}
		set {
			_nodeType = value;
			if ((icon) != null) {
				icon.SetType (_nodeType);
			}
		}
	}
	
	public bool isHovered {
		get {
			return _isHovered;
		}
	}
	
	public bool isCursor {
		get {
			return _isCursor;
		}
	}
	
	public Node parentNode {
		get {
			return _parentNode;
		}
		set {
			// Assigning null while a parent is set only removes this node from the parent's slots
			// and leaves _parentNode unchanged.
			if (_parentNode && value == null) {
				_parentNode.RemoveNode (this);
			} else {
				_parentNode = value;
			}
		}
	}

	public Node leftNode {
		get {
			return _leftNode;
		}
	}

	public Node rightNode {
		get {
			return _rightNode;
		}
	}

	public NodeCoordinate coordinate {
		get {
			return new NodeCoordinate (this);
		}
	}

	public Node[] children {
		get {
			// Always two entries, either of which may be null.
			return new Node[] {_leftNode, _rightNode};
		}
	}

	public NodeOrientation orientation {
		get {
			// A node held only as the parent's extraSpliceNode is RIGHT when the parent's left
			// child is a SPLICE, otherwise LEFT. A node its parent does not link in any way is
			// NONE.
			return isLeftNode ? NodeOrientation.LEFT :
				isRightNode ? NodeOrientation.RIGHT :
				isExtraNode ? ((parentNode.leftNode && parentNode.leftNode.nodeType == NodeType.SPLICE) ? NodeOrientation.RIGHT : NodeOrientation.LEFT) :
				NodeOrientation.NONE;
		}
	}

	public Node neighbor {
		get {
			return !(parentNode) ? null : parentNode.Other (this);
		}
	}

	public bool selectable {
		get {
			return _selectable;
		}
		set {
			_selectable = value;
			// Enables or disables hover feedback along with selection.
			if ((cursorCallback)) {
				cursorCallback.enabled = _selectable;
			}
		}
	}

	public bool isScaled {
		get {
			return _isScaled;
		}
	}

	public string hash ()
	{
		// Encodes shape and types: present children become "Child1{...}" and "Child2{...}" in
		// left-then-right order, followed by "This:" and the child count and type. A leaf gives
		// "This:0" plus its type. A lone child encodes the same on either side.
		int c = 0;
		string result = string.Empty;
		if (leftNode != null) {
			c += 1;
			result += "Child" + c + "{" + leftNode.hash () + "}";
		}
		if (rightNode != null) {
			c += 1;
			result += "Child" + c + "{" + rightNode.hash () + "}";
		}
		result += "This:" + c + nodeType.ToString ();
		return result;
	}
	
	public bool equals (Node other)
	{
		// Trees count as equal when their type layouts match, even with a lone child on different
		// sides.
		return Equals (hash (), other.hash ());
	}

}

[Serializable()]
public class NodeCoordinate
{
	public string value;

	public NodeCoordinate (string val)
	{
		value = val;
	}

	public NodeCoordinate (Node node)
	{
		value = Calculate (node, string.Empty);
	}

	/// <summary>
	/// Climbs toward the root, prepending L or R at each step; the root's left child's right child
	/// gives "LR". A node its parent does not hold as left or right stops the climb, so the path is
	/// relative to that node.
	/// </summary>
	public virtual string Calculate (Node node, string val)
	{
		if (node.parentNode) {
			if (node == node.parentNode.leftNode) {
				val = Calculate (node.parentNode, "L" + val);
			} else if (node == node.parentNode.rightNode) {
				val = Calculate (node.parentNode, "R" + val);
			}
		}
		return val;
	}

	public override string ToString ()
	{
		return value;
	}
}

[Serializable()]
public class NodeData
{
	private NodeType birthType;
	private NodeType nodeType;
	private NodeOrientation orientation;
	
	public NodeData ()
	{
	}
}
