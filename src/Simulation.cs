using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

// What the scene must give a Simulation:
// - It is a child of its Slide with the slide's rotation: trees lie in its local X/Y plane, the
//   root at its origin. `slide` is set by SimulationSlide (working and target) or FileBrowserSlide.
// - nodePrefab: tag "Node", layer Default; a Node (icon, pulse, connector, normal/highlight/hover
//   materials), a NodeMap, a CursorHoverCallback, a collider and a renderer; a child with NodeIcon
//   (materials) and a renderer, a child with NodePulse (may be the icon), and a child with
//   NodeConnector and Quad.
// - nodesSelectable: false for the target tree and the file-browser preview.
// - Working simulation only: attractor (moves floaters), floaterTooltipPrefab (a FloaterTooltip),
//   and mutateControl (a MutateControl with a collider enclosing the root node's collider and a
//   renderer; it is parented to the root node when the root is made).
// - The layer "SpliceTarget" (drop targets), rendered by the main camera.
// The Simulation makes its child "Nodes" itself (do not add one): every node GameObject sits flat
// under it and the tree exists only in the Node links. The root node "M" is made on first use and
// kept for the Simulation's life.
[System.Serializable]
public class Simulation : MonoBehaviour
{
	public GameObject nodePrefab;
	public GameObject floaterTooltipPrefab;
	public Attractor attractor;
	public GameObject mutateControl;
	public bool nodesSelectable = true;
	public Slide slide;
	public bool winnableHack = true;
	public bool editorMode;

	private Transform _nodes;
	private Node _mainNode;
	private Node _cursorNode;
	private bool _nodesLifted;
	private int _currentSequenceId;
	private int _currentStep;
	private List<CommandSet> _commandSets = new List<CommandSet> { new CommandSet() };
	private List<Node> _floaters = new List<Node>();
	private List<FloaterTooltip> _tooltips = new List<FloaterTooltip>();
	/// <summary>Nodes from GetNewNode/SpawnAddNode that have not been picked up yet.</summary>
	private List<Node> _spawned = new List<Node>();
	private List<Node> _targets = new List<Node>();
	private XmlDocument _scratch = new XmlDocument();
	private int _stepRun;

	// Where the lifted node came from: a parent and side, a floater index, or a new node.
	private Node _originParent;
	private NodeOrientation _originSide;
	private string _originPath;
	private int _originFloater;
	private bool _originNew;

	public virtual void Update()
	{
		mainNodeMap.UpdatePositions();
	}

	public virtual Node mainNode
	{
		get
		{
			// Made on first use rather than in Awake, so a scene built in code can wire nodePrefab
			// after adding the component.
			if (!_mainNode)
			{
				_mainNode = CreateNode(NodeType.NORMAL, transform.position);
				_mainNode.selectable = false;
				_mainNode.SetNames();
				if (mutateControl)
				{
					mutateControl.transform.parent = _mainNode.transform;
					mutateControl.transform.localPosition = Vector3.zero;
					mutateControl.SetActiveRecursively(false);
				}
			}
			return _mainNode;
		}
	}

	public virtual NodeMap mainNodeMap
	{
		get { return (NodeMap)mainNode.GetComponent(typeof(NodeMap)); }
	}

	public virtual Node cursorNode
	{
		get { return _cursorNode; }
	}

	public virtual bool nodesLifted
	{
		get { return _nodesLifted; }
	}

	public virtual bool hasFloaters
	{
		get { return _floaters.Count > 0; }
	}

	public virtual int currentSequenceId
	{
		get { return _currentSequenceId; }
	}

	public virtual int currentStep
	{
		get { return _currentStep; }
	}

	public virtual List<CommandSet> commandSets
	{
		get { return _commandSets; }
	}

	/// <summary>Splices up to the current step: rewinding gives them back.</summary>
	public virtual int spliceCount
	{
		get { return CountSplices(_currentStep); }
	}

	public virtual int totalSpliceCount
	{
		get { return CountSplices(_commandSets.Count - 1); }
	}

	/// <summary>
	/// The shallowest depth below the root holding a GROW, SPLIT or KILL cell, or -1. The root never
	/// counts and drop targets are ignored.
	/// </summary>
	public virtual int currentDepth
	{
		get
		{
			for (int depth = 1; ; depth++)
			{
				List<Node> nodes = mainNode.GetNodesAtRelativeDepth(depth);
				if (nodes.Count == 0)
					return -1;
				if (nodes.Exists(IsSpecial))
					return depth;
			}
		}
	}

	/// <summary>
	/// Lifts node with its subtree and puts drop targets on every free place of the main tree:
	/// one under a leaf (on the node's old side under its old parent, so that putting it back
	/// changes nothing), and under a node with one child one in the free slot plus one as
	/// extraSpliceNode, which takes the child's side and shifts the child over.
	/// </summary>
	public virtual void SpliceStart(Node node)
	{
		if (_nodesLifted || !node || node == mainNode || node.nodeType == NodeType.SPLICE)
			return;
		Node root = node;
		while (root.parentNode)
			root = root.parentNode;
		_originFloater = _floaters.IndexOf(node);
		_originNew = _spawned.Remove(node);
		if (root != mainNode && _originFloater < 0 && !_originNew)
			return;

		_originParent = node.parentNode;
		_originSide = node.orientation;
		_originPath = _originParent ? node.coordinate.value : null;
		if (_originFloater >= 0)
			UnFloat(_originFloater);
		node.Detach();
		node.SetCursorMode(true);

		List<Node> nodes = new List<Node>();
		foreach (Node n in mainNode)
			nodes.Add(n);
		foreach (Node n in nodes)
		{
			if (!n.leftNode && !n.rightNode)
				n.Append(CreateTarget(n), n == _originParent ? _originSide : NodeOrientation.LEFT);
			else if (!n.leftNode || !n.rightNode)
			{
				n.Append(CreateTarget(n), n.leftNode ? NodeOrientation.RIGHT : NodeOrientation.LEFT);
				n.extraSpliceNode = CreateTarget(n);
				n.extraSpliceNode.parentNode = n;
			}
		}

		_cursorNode = node;
		_nodesLifted = true;
		mainNodeMap.UpdatePositions();
	}

	/// <summary>
	/// Drops the lifted node on the target PlayInputHandler scaled. Returns true when a step was
	/// recorded.
	/// </summary>
	public virtual bool SpliceComplete(Node node)
	{
		if (!_nodesLifted || !node || node != _cursorNode)
			return false;
		return Drop(node, _targets.Find(target => target.isScaled));
	}

	public virtual bool SpliceFastComplete(Node node, Node spliceNode)
	{
		if (!_nodesLifted || node != _cursorNode)
			return false;
		return Drop(node, spliceNode);
	}

	/// <summary>
	/// Editor: throws the lifted node away. Removing a node of the level changes its start, so the
	/// history is cleared.
	/// </summary>
	public virtual void DeleteCursor()
	{
		if (!_nodesLifted)
			return;
		RemoveTargets();
		_cursorNode.DisposeWithEffectRecursively();
		_cursorNode = null;
		_nodesLifted = false;
		if (!_originNew)
			ClearCommands();
		Changed();
	}

	/// <summary>
	/// Hovers node and highlights the strand below it (the whole tree for the root, when the mutate
	/// control is hovered). Repeated calls with the same value do nothing.
	/// </summary>
	public virtual void HoverNode(Node node, bool value)
	{
		if (!node || node.isHovered == value)
			return;
		node.HoverNode(value);
		foreach (Node n in node)
			if (n != node)
				n.HighlightNode(value);
	}

	/// <summary>
	/// With a target the node is attached there; a new node (editor) changes the start. Without
	/// one, a floater stays a floater, a tree node becomes one where the level allows floaters and
	/// goes back otherwise, and a new node is deleted.
	/// </summary>
	private bool Drop(Node node, Node target)
	{
		Node parent = target ? target.parentNode : null;
		NodeOrientation side = target ? target.orientation : NodeOrientation.NONE;
		RemoveTargets();
		node.SetCursorMode(false);
		foreach (Node n in node)
			n.ScaleNode(false);
		_cursorNode = null;
		_nodesLifted = false;

		Command command = new Command(null, _originPath);
		command.oldParent = _originParent ? _originParent.coordinate.value : null;
		command.oldOrientation = _originSide;
		bool record = false;
		if (parent && _originNew)
		{
			parent.Append(node, side);
			ClearCommands();
		}
		else if (parent)
		{
			command.type = _originFloater < 0 ? "SPLICE" : "ATTACH";
			command.floater = _originFloater;
			command.parent = parent.coordinate.value;
			command.orientation = side;
			Attach(node, parent, command);
			record = _originFloater >= 0 || parent != _originParent || side != _originSide || command.shifted;
		}
		else if (_originNew)
			node.DisposeWithEffectRecursively();
		else if (_originFloater >= 0 || Splice.Slides.simulationSlide.GetCurrentLevel().allowFloaters)
		{
			command.type = "DETACH";
			MakeFloater(node, _originFloater >= 0 ? _originFloater : _floaters.Count);
			record = _originFloater < 0;
		}
		else
			_originParent.Append(node, _originSide);

		if (record)
		{
			CommandSet set = new CommandSet();
			set.commands.Add(command);
			AddStep(set);
		}
		Changed();
		return record;
	}

	private Node CreateTarget(Node parent)
	{
		Node target = CreateNode(NodeType.SPLICE, parent.transform.position);
		target.gameObject.layer = LayerMask.NameToLayer("SpliceTarget");
		_targets.Add(target);
		return target;
	}

	private void RemoveTargets()
	{
		foreach (Node target in _targets)
		{
			if (target.parentNode.extraSpliceNode == target)
				target.parentNode.extraSpliceNode = null;
			target.Dispose();
		}
		_targets.Clear();
	}

	/// <summary>
	/// Appends node on command's side and notes whether that moved the other child across.
	/// </summary>
	private void Attach(Node node, Node parent, Command command)
	{
		command.shifted = Child(parent, command.orientation) != null;
		parent.Append(node, command.orientation);
	}

	/// <summary>
	/// Acts on every GROW, SPLIT and KILL cell at currentDepth as one free step (a MUTATE frame):
	/// - GROW: one new NORMAL cell is inserted between the cell and its children (it takes them
	///   over on their sides and becomes the cell's lone left child), so the strand grows by one.
	/// - SPLIT: a cell with exactly one child gets a copy of that child's subtree in its free slot.
	///   With no child or two children there is nothing to copy or no room: only the type changes.
	/// - KILL: the cell and its subtree are removed.
	/// Acted cells become NORMAL; copies keep their types. The paths are taken before any acts.
	/// </summary>
	public virtual void MutateCurrentDepth()
	{
		int depth = currentDepth;
		if (depth < 0 || _nodesLifted)
			return;
		CommandSet set = new CommandSet();
		foreach (Node node in mainNode.GetNodesAtRelativeDepth(depth))
			if (IsSpecial(node))
				set.commands.Add(new Command(node.nodeType.ToString(), node.coordinate.value));
		foreach (Command command in set.commands)
			Execute(command);
		AddStep(set);
		Changed();
	}

	public virtual void ShowMutate()
	{
		if (!mutateControl.active)
			mutateControl.SetActiveRecursively(true);
	}

	/// <summary>
	/// A hidden control gets no mouse exit, so the root is unhovered here.
	/// </summary>
	public virtual void HideMutate()
	{
		if (mutateControl.active)
		{
			mutateControl.SetActiveRecursively(false);
			HoverNode(mainNode, false);
		}
	}

	private static bool IsSpecial(Node node)
	{
		return node.nodeType != NodeType.NORMAL && node.nodeType != NodeType.SPLICE;
	}

	public virtual bool StepForward()
	{
		if (_nodesLifted || _currentStep >= _commandSets.Count - 1)
			return false;
		_currentStep++;
		foreach (Command command in _commandSets[_currentStep].commands)
			Execute(command);
		Changed();
		Splice.Display.Seek(true);
		return true;
	}

	public virtual bool StepBackward()
	{
		if (_nodesLifted || _currentStep <= 0)
			return false;
		List<Command> commands = _commandSets[_currentStep].commands;
		for (int i = commands.Count - 1; i >= 0; i--)
			Undo(commands[i]);
		_currentStep--;
		Changed();
		Splice.Display.Seek(false);
		return true;
	}

	public virtual void StepToStart()
	{
		while (StepBackward())
		{
		}
	}

	public virtual void StepToEnd()
	{
		while (StepForward())
		{
		}
	}

	/// <summary>
	/// Steps one at a time toward step, waiting between steps when animate. A later StepToStep
	/// takes over from a running one.
	/// </summary>
	public virtual IEnumerator StepToStep(int step, bool animate)
	{
		int run = ++_stepRun;
		step = Mathf.Clamp(step, 0, _commandSets.Count - 1);
		while (run == _stepRun && _currentStep != step && (step > _currentStep ? StepForward() : StepBackward()))
		{
			if (animate)
				yield return new WaitForSeconds(0.2f);
		}
	}

	/// <summary>
	/// The current tree becomes the start.
	/// </summary>
	public virtual void ClearCommands()
	{
		_commandSets = new List<CommandSet> { new CommandSet() };
		_currentStep = 0;
	}

	public virtual void ClearCommandsAbove(int step)
	{
		if (step + 1 < _commandSets.Count)
			_commandSets.RemoveRange(step + 1, _commandSets.Count - step - 1);
	}

	/// <summary>
	/// A new step drops the steps above the current one first.
	/// </summary>
	private void AddStep(CommandSet set)
	{
		ClearCommandsAbove(_currentStep);
		_commandSets.Add(set);
		_currentStep++;
	}

	private int CountSplices(int lastStep)
	{
		int count = 0;
		for (int i = 1; i <= lastStep; i++)
			count += _commandSets[i].spliceCount;
		return count;
	}

	/// <summary>
	/// Runs command forward on the tree it was recorded on, filling in what Undo needs.
	/// </summary>
	private void Execute(Command command)
	{
		Node node = command.node != null ? Find(command.node) : _floaters[command.floater];
		switch (command.type)
		{
		case "GROW":
			Node grown = CreateNode(NodeType.NORMAL, node.transform.position);
			if (node.leftNode)
				grown.Append(node.leftNode, NodeOrientation.LEFT);
			if (node.rightNode)
				grown.Append(node.rightNode, NodeOrientation.RIGHT);
			node.Append(grown, NodeOrientation.LEFT);
			node.nodeType = NodeType.NORMAL;
			break;
		case "SPLIT":
			command.orientation = NodeOrientation.NONE;
			if (!node.leftNode != !node.rightNode)
			{
				command.orientation = node.leftNode ? NodeOrientation.RIGHT : NodeOrientation.LEFT;
				node.Append(DuplicateAction(node.leftNode ? node.leftNode : node.rightNode), command.orientation);
			}
			node.nodeType = NodeType.NORMAL;
			break;
		case "KILL":
			command.orientation = node.orientation;
			command.tree = WriteNode(_scratch, node);
			node.DisposeWithEffectRecursively();
			break;
		case "ATTACH":
			UnFloat(command.floater);
			Attach(node, Find(command.parent), command);
			break;
		default: // SPLICE, DETACH
			command.oldOrientation = node.orientation;
			Node oldParent = node.parentNode;
			node.Detach();
			command.oldParent = oldParent.coordinate.value;
			if (command.type == "DETACH")
				MakeFloater(node, _floaters.Count);
			else
				Attach(node, Find(command.parent), command);
			break;
		}
	}

	/// <summary>
	/// Runs command backward on the tree it produced. The commands of a step are undone in reverse.
	/// </summary>
	private void Undo(Command command)
	{
		Node node;
		switch (command.type)
		{
		case "GROW":
			node = Find(command.node);
			Node grown = node.leftNode;
			grown.Detach();
			if (grown.leftNode)
				node.Append(grown.leftNode, NodeOrientation.LEFT);
			if (grown.rightNode)
				node.Append(grown.rightNode, NodeOrientation.RIGHT);
			grown.Dispose();
			node.nodeType = NodeType.GROW;
			break;
		case "SPLIT":
			node = Find(command.node);
			if (command.orientation != NodeOrientation.NONE)
				Child(node, command.orientation).DisposeRecursively();
			node.nodeType = NodeType.SPLIT;
			break;
		case "KILL":
			Node parent = Find(command.node.Substring(0, command.node.Length - 1));
			parent.Append(ReadNode(command.tree, null, parent.transform.position), command.orientation);
			break;
		case "DETACH":
			node = _floaters[_floaters.Count - 1];
			UnFloat(_floaters.Count - 1);
			Find(command.oldParent).Append(node, command.oldOrientation);
			break;
		default: // SPLICE, ATTACH
			Node newParent = Find(command.parent);
			node = Child(newParent, command.orientation);
			node.Detach();
			if (command.shifted)
				newParent.Append(newParent.leftNode ? newParent.leftNode : newParent.rightNode, command.orientation);
			if (command.type == "ATTACH")
				MakeFloater(node, command.floater);
			else
				Find(command.oldParent).Append(node, command.oldOrientation);
			break;
		}
	}

	private Node Find(string path)
	{
		return mainNode.GetNodeByCoordinate(new NodeCoordinate(path));
	}

	private static Node Child(Node parent, NodeOrientation side)
	{
		return side == NodeOrientation.LEFT ? parent.leftNode : parent.rightNode;
	}

	/// <summary>
	/// Loads a level's &lt;floaters&gt; (one root &lt;node&gt; per floater) after LoadSequence.
	/// </summary>
	public virtual void LoadFloaters(XmlNode floaters)
	{
		if (floaters == null)
			return;
		foreach (XmlNode xml in floaters.SelectNodes("node"))
		{
			Node floater = ReadNode(xml, null, transform.position + transform.right * mainNodeMap.radius * (3 + _floaters.Count));
			MakeFloater(floater, _floaters.Count);
			((NodeMap)floater.GetComponent(typeof(NodeMap))).SnapPositions();
		}
	}

	/// <summary>
	/// On a win the floaters vanish with their effect; Reset removes them without. Nothing is
	/// recorded.
	/// </summary>
	public virtual void SoftKillFloaters(bool effect = true)
	{
		while (_floaters.Count > 0)
		{
			Node floater = _floaters[0];
			UnFloat(0);
			if (effect)
				floater.DisposeWithEffectRecursively();
			else
				floater.DisposeRecursively();
		}
	}

	/// <summary>
	/// Only a floater's root can be picked up. Its nodes are named "Floater", "FloaterL"...:
	/// SetNames calls a parentless node "M", which is never hovered.
	/// </summary>
	private void MakeFloater(Node floater, int index)
	{
		floater.SetFloaterMode(true);
		floater.SetChildrenSelectable(false);
		floater.SetNames();
		foreach (Node node in floater)
			node.name = "Floater" + node.name.Substring(1);
		attractor.AddObject(floater);
		GameObject go = (GameObject)Instantiate(floaterTooltipPrefab, floater.transform.position, floater.transform.rotation);
		go.transform.parent = floater.transform;
		FloaterTooltip tooltip = (FloaterTooltip)go.GetComponent(typeof(FloaterTooltip));
		tooltip.slide = slide;
		tooltip.SetLabel(floater);
		_floaters.Insert(index, floater);
		_tooltips.Insert(index, tooltip);
	}

	private void UnFloat(int index)
	{
		Node floater = _floaters[index];
		floater.SetFloaterMode(false);
		floater.SetChildrenSelectable(nodesSelectable);
		attractor.RemoveObject(floater);
		_tooltips[index].DestroyTooltip();
		_floaters.RemoveAt(index);
		_tooltips.RemoveAt(index);
	}

	/// <summary>
	/// A free node for the editor, at the mouse.
	/// </summary>
	public virtual Node GetNewNode(NodeType type)
	{
		Node node = SpawnAddNode(type);
		node.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y,
			Vector3.Distance(Camera.main.transform.position, transform.position) - 0.5f));
		return node;
	}

	/// <summary>
	/// A free node the editors place themselves; dropped on a target it becomes part of the start.
	/// </summary>
	public virtual Node SpawnAddNode(NodeType type)
	{
		Node node = CreateNode(type, transform.position);
		_spawned.Add(node);
		return node;
	}

	/// <summary>
	/// A deep copy of n's subtree (types and sides) as new nodes at the same places. The copy's
	/// connectors are set once, so a frozen copy still shows its strands.
	/// </summary>
	public virtual Node DuplicateAction(Node n)
	{
		Node copy = Copy(n);
		foreach (Node node in copy)
			if (node.parentNode)
			{
				node.connector.gameObject.active = true;
				node.connector.SetPositions(node.transform.position, node.parentNode.transform.position, -node.transform.forward);
			}
		return copy;
	}

	private Node Copy(Node n)
	{
		Node copy = CreateNode(n.nodeType, n.transform.position);
		copy.transform.rotation = n.transform.rotation;
		foreach (Node child in n.children)
			if (child)
				copy.Append(Copy(child), child.orientation);
		return copy;
	}

	/// <summary>
	/// Every node comes from here: Node.Awake takes birthType from the prefab, so both types are set.
	/// </summary>
	private Node CreateNode(NodeType type, Vector3 position)
	{
		if (!_nodes)
		{
			_nodes = new GameObject("Nodes").transform;
			_nodes.position = transform.position;
			_nodes.rotation = transform.rotation;
			_nodes.parent = transform;
		}
		GameObject go = (GameObject)Instantiate(nodePrefab, position, _nodes.rotation);
		go.transform.parent = _nodes;
		Node node = (Node)go.GetComponent(typeof(Node));
		node.nodeType = type;
		node.birthType = type;
		node.selectable = nodesSelectable;
		node.connector.gameObject.active = false;
		((NodeMap)go.GetComponent(typeof(NodeMap))).simulation = this;
		return node;
	}

	/// <summary>
	/// Names the tree's nodes after their paths and relays it out.
	/// </summary>
	private void Changed()
	{
		mainNode.SetNames();
		mainNodeMap.UpdatePositions();
	}

	/// <summary>
	/// The renderer bounds of the tree and the floaters, with at least a unit cube at the root.
	/// </summary>
	public virtual Bounds GetBounds()
	{
		Bounds bounds = new Bounds(mainNode.transform.position, Vector3.one);
		foreach (Node node in mainNode)
			bounds.Encapsulate(node.renderer.bounds);
		foreach (Node floater in _floaters)
			foreach (Node node in floater)
				bounds.Encapsulate(node.renderer.bounds);
		return bounds;
	}

	/// <summary>
	/// Everything but the root goes; the root is a lone unselectable NORMAL "M" again, and the
	/// history is empty.
	/// </summary>
	public virtual void Reset()
	{
		RemoveTargets();
		if (_cursorNode)
			_cursorNode.DisposeRecursively();
		_cursorNode = null;
		_nodesLifted = false;
		foreach (Node node in _spawned)
			if (node)
				node.DisposeRecursively();
		_spawned.Clear();
		SoftKillFloaters(false);
		foreach (Node child in mainNode.children)
			if (child)
				child.DisposeRecursively();
		mainNode.nodeType = NodeType.NORMAL;
		mainNode.birthType = NodeType.NORMAL;
		mainNode.selectable = false;
		mainNode.SetNames();
		ClearCommands();
	}

	public virtual void NewSequence()
	{
		Reset();
		winnableHack = true;
	}

	/// <summary>
	/// Builds the tree of a level's &lt;start&gt; or &lt;solution&gt; (one root &lt;node&gt;) into
	/// the kept root, with the nodes already in place. A null tree leaves a lone root.
	/// </summary>
	public virtual void LoadSequence(int id, XmlNode tree)
	{
		Reset();
		_currentSequenceId = id;
		if (tree != null)
			ReadNode(tree.SelectSingleNode("node"), mainNode, mainNode.transform.position);
		mainNode.SetNames();
		mainNodeMap.SnapPositions();
		winnableHack = true;
	}

	/// <summary>
	/// A saved history (&lt;commandSets&gt;) for the tree as loaded, which is its start.
	/// </summary>
	public virtual void LoadCommands(XmlNode commandSets)
	{
		ClearCommands();
		foreach (XmlNode set in commandSets.SelectNodes("commandSet"))
			_commandSets.Add(new CommandSet(set));
	}

	public virtual void GetXml(XmlElement parent, XmlDocument doc)
	{
		parent.AppendChild(WriteNode(doc, mainNode));
	}

	public virtual void GetFloaterXml(XmlElement parent, XmlDocument doc)
	{
		foreach (Node floater in _floaters)
			parent.AppendChild(WriteNode(doc, floater));
	}

	/// <summary>
	/// One &lt;commandSet&gt; per step after the start.
	/// </summary>
	public virtual void GetCommandXml(XmlElement parent, XmlDocument doc)
	{
		for (int i = 1; i < _commandSets.Count; i++)
			parent.AppendChild(_commandSets[i].GetXml(doc));
	}

	/// <summary>
	/// &lt;node type="GROW" orientation="LEFT"&gt; with its children inside, left first; a root has
	/// no orientation. Drop targets are left out.
	/// </summary>
	private XmlElement WriteNode(XmlDocument doc, Node node)
	{
		XmlElement xml = doc.CreateElement("node");
		xml.SetAttribute("type", node.nodeType.ToString());
		if (node.parentNode)
			xml.SetAttribute("orientation", node.orientation.ToString());
		foreach (Node child in node.children)
			if (child && child.nodeType != NodeType.SPLICE)
				xml.AppendChild(WriteNode(doc, child));
		return xml;
	}

	/// <summary>
	/// Builds a subtree from its &lt;node&gt; into the given node, or into new nodes at position.
	/// A child without orientation goes left.
	/// </summary>
	private Node ReadNode(XmlNode xml, Node node, Vector3 position)
	{
		NodeType type = (NodeType)Enum.Parse(typeof(NodeType), xml.Attributes["type"].Value);
		if (!node)
			node = CreateNode(type, position);
		node.nodeType = type;
		node.birthType = type;
		foreach (XmlNode child in xml.SelectNodes("node"))
			node.Append(ReadNode(child, null, position),
				((XmlElement)child).GetAttribute("orientation") == "RIGHT" ? NodeOrientation.RIGHT : NodeOrientation.LEFT);
		return node;
	}
}
