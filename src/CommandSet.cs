using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The commands of one history step: a single splice, attach or detach by the player, or all the
/// cells one mutation acted on. Simulation.commandSets[0] is the empty set of the start.
/// </summary>
[Serializable]
public class CommandSet
{
	public List<Command> commands = new List<Command>();

	public CommandSet()
	{
	}

	public CommandSet(XmlNode xml)
	{
		foreach (XmlNode command in xml.SelectNodes("command"))
			commands.Add(new Command((XmlElement)command));
	}

	public virtual int spliceCount
	{
		get
		{
			int count = 0;
			foreach (Command command in commands)
				count += command.spliceCount;
			return count;
		}
	}

	public virtual bool hasSplices
	{
		get { return spliceCount > 0; }
	}

	/// <summary>
	/// False for the start and for mutations, which the scrubber draws as MUTATE frames.
	/// </summary>
	public virtual bool hasPlayerActions
	{
		get { return commands.Exists(command => command.isPlayerAction); }
	}

	public virtual XmlElement GetXml(XmlDocument doc)
	{
		XmlElement xml = doc.CreateElement("commandSet");
		foreach (Command command in commands)
			xml.AppendChild(command.GetXml(doc));
		return xml;
	}
}
