using System;
using System.Xml;

/// <summary>
/// One change of a Simulation's trees, recorded for the history. Nodes are addressed by
/// NodeCoordinate paths from the root ("" is the root, "LR" the left child's right child).
/// The type is one of:
/// SPLICE (tree to tree), DETACH (tree to floater), ATTACH (floater to tree), and the mutations
/// GROW, SPLIT and KILL of one cell. Simulation executes and undoes commands; the fields marked
/// "undo" are filled in again every time a command runs forward, so a history read from XML only
/// needs the forward fields.
/// </summary>
[Serializable]
public class Command
{
	public string type;
	/// <summary>Path of the moved or mutated node before the command; null for ATTACH.</summary>
	public string node;
	/// <summary>ATTACH: index of the floater in the floater list.</summary>
	public int floater;
	/// <summary>SPLICE and ATTACH: path of the new parent, taken with the node detached.</summary>
	public string parent;
	/// <summary>SPLICE and ATTACH: the side under parent. Undo: SPLIT copy side, KILL node side.</summary>
	public NodeOrientation orientation = NodeOrientation.NONE;
	/// <summary>Undo (SPLICE, DETACH): old parent's path with the node detached, and the old side.</summary>
	public string oldParent;
	public NodeOrientation oldOrientation = NodeOrientation.NONE;
	/// <summary>Undo (SPLICE, ATTACH): the append moved the parent's other child across.</summary>
	public bool shifted;
	/// <summary>Undo (KILL): the removed subtree in the level's node format.</summary>
	public XmlElement tree;

	public Command(string type, string node)
	{
		this.type = type;
		this.node = node;
	}

	public Command(XmlElement xml)
	{
		type = xml.GetAttribute("type");
		node = xml.HasAttribute("node") ? xml.GetAttribute("node") : null;
		parent = xml.HasAttribute("parent") ? xml.GetAttribute("parent") : null;
		if (xml.HasAttribute("floater"))
			floater = int.Parse(xml.GetAttribute("floater"));
		if (xml.HasAttribute("orientation"))
			orientation = (NodeOrientation)Enum.Parse(typeof(NodeOrientation), xml.GetAttribute("orientation"));
	}

	/// <summary>
	/// SPLICE always costs a splice; ATTACH and DETACH cost one when the rules say so
	/// (Splice.attachCountsAsSplice / detachCountsAsSplice); mutations are free.
	/// </summary>
	public virtual int spliceCount
	{
		get
		{
			Splice rules = (Splice)Managers.GetInstance();
			if (type == "SPLICE" || (type == "ATTACH" && rules.attachCountsAsSplice) || (type == "DETACH" && rules.detachCountsAsSplice))
				return 1;
			return 0;
		}
	}

	public virtual bool isPlayerAction
	{
		get { return type == "SPLICE" || type == "ATTACH" || type == "DETACH"; }
	}

	/// <summary>
	/// Writes the forward fields; a mutation has only its node.
	/// </summary>
	public virtual XmlElement GetXml(XmlDocument doc)
	{
		XmlElement xml = doc.CreateElement("command");
		xml.SetAttribute("type", type);
		if (node != null)
			xml.SetAttribute("node", node);
		if (type == "ATTACH")
			xml.SetAttribute("floater", floater.ToString());
		if (parent != null)
		{
			xml.SetAttribute("parent", parent);
			xml.SetAttribute("orientation", orientation.ToString());
		}
		return xml;
	}

	/// <summary>
	/// Paths are shown with the root's name, like the node names: "SPLICE MLL > MR".
	/// </summary>
	public override string ToString()
	{
		string what = node != null ? "M" + node : "floater " + floater;
		return type + " " + what + (parent != null ? " > M" + parent + (orientation == NodeOrientation.LEFT ? "L" : "R") : string.Empty);
	}
}
