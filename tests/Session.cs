using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game in this process, as the start runs it, driven by device commands, with
/// its own copy of the levels and its own progress file.
/// </summary>
public class Session
{
	public readonly string dataPath;
	public readonly StringWriter output = new StringWriter();
	// Each session's folder (its levels and progress) goes when the test run ends.
	static readonly List<string> folders = new List<string>();

	static Session()
	{
		AppDomain.CurrentDomain.ProcessExit += delegate { folders.ForEach(folder => Directory.Delete(folder, true)); };
	}

	public Session(bool editor = false, BuildType build = BuildType.src, string prefs = null)
	{
		dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		folders.Add(dataPath);
		string levels = Path.Combine(dataPath, "Resources", "Sequences");
		Directory.CreateDirectory(levels);
		foreach(string file in Directory.GetFiles(Path.Combine(Player.Program.DataPath, "Resources", "Sequences")))
			File.Copy(file, Path.Combine(levels, Path.GetFileName(file)));
		PlayerPrefs.path = prefs ?? Path.Combine(dataPath, "prefs.txt");
		// Statics keep their values between runs in one process; a new process starts with these.
		typeof(Splice).GetField("isPaused", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Splice.isNormal = true;
		Player.Program.Start(dataPath, editor, build);
		Engine.output = output;
		Do("wait 1");
	}

	public void Do(params string[] commands)
	{
		foreach(string command in commands)
			Engine.Execute(command);
	}

	/// <summary>
	/// The `screen` dump: path, x, y and text of each visible object, then the GUI controls.
	/// </summary>
	public List<string[]> Screen()
	{
		int start = output.GetStringBuilder().Length;
		Do("screen");
		List<string[]> lines = new List<string[]>();
		foreach(string line in output.ToString().Substring(start).Split('\n'))
		{
			Match m = Regex.Match(line.TrimEnd('\r'), "^(.+?) (-?\\d+) (-?\\d+) (.*)$");
			if(m.Success)
				lines.Add(new string[] {m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value, m.Groups[4].Value});
		}
		return lines;
	}

	/// <summary>
	/// The first visible object whose path ends with the given text, or whose text is it.
	/// </summary>
	public string[] Find(string what)
	{
		return Screen().Find(l => l[0].EndsWith(what) || l[3] == what || l[3] == "\"" + what + "\"");
	}

	public bool Shows(string what)
	{
		return Find(what) != null;
	}

	/// <summary>
	/// Moves the pointer onto what and clicks, then lets the game run for seconds.
	/// </summary>
	public void Click(string what, float seconds = 3)
	{
		string[] line = Find(what);
		Assert.True(line != null, "not on screen: " + what);
		Do("mouse " + line[1] + " " + line[2], "click", "wait " + seconds);
	}

	/// <summary>
	/// Drags the object at one path suffix onto the object at another.
	/// </summary>
	public void Drag(string from, Func<string[], bool> to, float seconds = 2)
	{
		string[] line = Find(from);
		Assert.True(line != null, "not on screen: " + from);
		Do("mouse " + line[1] + " " + line[2], "down", "wait 0.5");
		string[] target = Screen().Find(l => to(l));
		Assert.True(target != null, "no drop target");
		Do("mouse " + target[1] + " " + target[2], "wait 0.5", "up", "wait " + seconds);
	}

	/// <summary>
	/// What a simulation's writer (GetXml, GetFloaterXml) puts into an empty element.
	/// </summary>
	public static string Xml(Action<XmlElement, XmlDocument> write)
	{
		XmlElement element = new XmlDocument().CreateElement("xml");
		write(element, element.OwnerDocument);
		return element.InnerXml;
	}

	public string Log
	{
		get { return output.ToString(); }
	}

	public Simulation Working
	{
		get { return Splice.Slides.simulationSlide.workingSimulation; }
	}

	/// <summary>
	/// Opens a level from the logo as a player would, its sequence and itself made available first;
	/// a tutorial level is entered through its tutorial slide.
	/// </summary>
	public Level OpenLevel(int id)
	{
		Level level = Splice.Levels.GetLevel(id);
		Splice.Levels.GetSequence(level.sequenceId).SetAvailable(true);
		level.SetAvailable(true);
		PlatformManager.Cloud.SetInt("LastSequenceLoaded", level.sequenceId);
		Click("Logo/Logo", 4);
		Click(string.Format("\"STR.{0}0{1}\"", level.sequenceId % 7 + 1, id % 7 + 1), 4);
		if(level.tutorial)
			Click("\"NEXT\"", 3);
		return level;
	}

	/// <summary>
	/// Plays the level's recorded solution: each splice or attach drags the cell onto its drop
	/// target, each mutation presses the Mutate key.
	/// </summary>
	public void Play(Level level, int first = 0, int last = 99)
	{
		XmlNodeList sets = level.commands.SelectNodes("commandSet");
		for(int i = first; i < sets.Count && i <= last; i++)
		{
			XmlNode set = sets[i];
			XmlElement command = (XmlElement)set.FirstChild;
			if(command.GetAttribute("type") == "SPLICE")
				Drag(Screen().Find(l => l[0].EndsWith("WorkingSimulation/Nodes/M" + command.GetAttribute("node"))), command);
			else if(command.GetAttribute("type") == "ATTACH")
				Drag(Screen().FindAll(l => l[0].EndsWith("WorkingSimulation/Nodes/Floater"))[int.Parse(command.GetAttribute("floater"))], command);
			else
				Do("key Space", "wait 1.5");
		}
	}

	/// <summary>
	/// Drags the cell at a path ("" the root, "LR"...) onto the drop target at a side of another.
	/// </summary>
	public void SpliceTo(string node, string parent, string side)
	{
		XmlElement command = new XmlDocument().CreateElement("command");
		command.SetAttribute("parent", parent);
		command.SetAttribute("orientation", side);
		Drag(Screen().Find(l => l[0].EndsWith("WorkingSimulation/Nodes/M" + node)), command);
	}

	static string PointAt(Component target)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
		return "mouse " + (int)p.x + " " + (int)p.y;
	}

	/// <summary>
	/// Presses on a screen line and drops on the node target gives once the drag has begun (drop
	/// targets appear on the press).
	/// </summary>
	public void Drag(string[] from, Func<Node> target)
	{
		Assert.True(from != null, "nothing to drag");
		Do("mouse " + from[1] + " " + from[2], "down", "wait 1");
		Node node = target();
		// The camera refits the tree while it changes, so the pointer follows the target until the
		// game shows it hovered.
		for(int i = 0; i < 30 && !node.isScaled; i++)
			Do(PointAt(node), "wait 0.1");
		Do(PointAt(node), "up", "wait 0.5");
	}

	void Drag(string[] node, XmlElement command)
	{
		Drag(node, () => Target(Working, command));
	}

	/// <summary>
	/// The drop target a recorded splice or attach takes, its cell lifted: the free place on its
	/// side, or the extra target when a child is there; null when none is offered.
	/// </summary>
	public static Node Target(Simulation sim, XmlElement command)
	{
		Node parent = sim.mainNode.GetNodeByCoordinate(new NodeCoordinate(command.GetAttribute("parent")));
		Node target = command.GetAttribute("orientation") == "LEFT" ? parent.leftNode : parent.rightNode;
		return target && target.nodeType != NodeType.SPLICE ? parent.extraSpliceNode : target;
	}
}
