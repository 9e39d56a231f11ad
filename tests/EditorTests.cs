/*
 * Drives the level editor through an editor-mode Session by clicking screen labels, dragging cells
 * and typing into GUI controls. It then checks the working simulation, its command history and the
 * XML files written under the data path. Every test starts from OpenEditor. Simulations and saved
 * levels are compared as the markup of their root node element, so a live tree can be matched
 * against a level's start or solution. GUI controls are looked up on the session's screen listing
 * and clicked at their centre, after converting from top-left to bottom-left coordinates.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>
/// The level editor (F1 on the simulation slide) and the old editor panel, both with --editor.
/// </summary>
public class EditorTests
{
	/// <summary>
	/// Three cells in a chain: the main cell, its left child, and a GROW cell as that child's left
	/// child. The first test builds exactly this tree.
	/// </summary>
	const string Start = "<node type=\"NORMAL\"><node type=\"NORMAL\" orientation=\"LEFT\"><node type=\"GROW\" orientation=\"LEFT\" /></node></node>";
	/// <summary>
	/// The same three cells after one splice: the GROW cell hangs off the main cell's right side,
	/// oriented RIGHT.
	/// </summary>
	const string Solution = "<node type=\"NORMAL\"><node type=\"NORMAL\" orientation=\"LEFT\" /><node type=\"GROW\" orientation=\"RIGHT\" /></node>";

	[Fact]
	public void MakesCellsRecordsASpliceAndSavesTheLevelAsXml()
	{
		Session game = OpenEditor();
		game.Click("\"NEWLEVEL\"", 1);
		// Dropping MAKENORMAL and then MAKEGROW on empty child spots builds the Start tree one
		// cell at a time.
		game.Drag(game.Find("\"MAKENORMAL\""), () => game.Working.mainNode.leftNode);
		game.Drag(game.Find("\"MAKEGROW\""), () => game.Working.mainNode.leftNode.leftNode);
		Assert.Equal(Start, Xml(game.Working));
		// Dragging MLL, the GROW cell here, to the main cell's right side is one splice and turns
		// Start into Solution.
		game.Drag(game.Find("WorkingSimulation/Nodes/MLL"), () => game.Working.mainNode.rightNode);
		Assert.Equal(1, game.Working.totalSpliceCount);
		// Once a splice is recorded, the MAKENORMAL button is no longer on screen.
		Assert.Null(game.Find("\"MAKENORMAL\""));

		ClickGui(game, "Toggle", "Allow Floaters");
		// Each panel button is clicked once to open its field and again to close it, and the typed
		// text is kept.
		game.Click("\"NOTES\"", 0.5f);
		ClickGui(game, "TextArea", "");
		game.Do("type grow it");
		game.Click("\"NOTES\"", 0.5f);
		game.Click("\"OVERRIDEPERFECT\"", 0.5f);
		ClickGui(game, "TextField", "0");
		game.Do("type 2");
		game.Click("\"OVERRIDEPERFECT\"", 0.5f);
		// The save dialog's filename field starts empty, and the name typed there becomes mine.xml
		// under Resources/Sequences.
		game.Click("\"SAVELEVEL\"", 0.5f);
		ClickGui(game, "TextField", "");
		game.Do("type mine");
		ClickGui(game, "Button", "Save", 1);

		XmlDocument saved = new XmlDocument();
		saved.Load(Path.Combine(game.dataPath, "Resources", "Sequences", "mine.xml"));
		XmlElement root = saved.DocumentElement;
		// The attributes are written as strings: the splice count, the override typed above, and
		// the floater toggle as True.
		Assert.Equal("1", root.GetAttribute("splices"));
		Assert.Equal("2", root.GetAttribute("perfect_override"));
		Assert.Equal("True", root.GetAttribute("allow_floaters"));
		Assert.Equal(Start, root["start"].InnerXml);
		Assert.Equal(Solution, root["solution"].InnerXml);
		// The single recorded command set holds a SPLICE command.
		Assert.Equal("SPLICE", ((XmlElement)root.SelectSingleNode("commandSets/commandSet/*")).GetAttribute("type"));
		Assert.Equal("grow it", root["notes"].InnerText);
		// After saving, the Filename label shows the new name; field 3 of the line is the quoted
		// text.
		Assert.Equal("mine", game.Find("Hud Editor/Filename")[3].Trim('"'));
	}

	[Fact]
	public void LoadsALevelThroughTheFileBrowserWithItsPreviewThenDone()
	{
		Session game = OpenEditor();
		game.Click("\"LOADLEVEL\"", 3);
		Assert.IsType<FileBrowserSlide>(Splice.Slides.currentSlide);
		// LOAD stays hidden until a file is chosen.
		Assert.Null(game.Find("\"LOAD\""));
		// Scrolled to the end, the list shows its last file.
		Vector3 end = Camera.main.WorldToScreenPoint(((FileBrowserSlide)Splice.Slides.currentSlide).fileList.scrollbar.transform.TransformPoint(new Vector3(0, -0.49f, 0)));
		game.Do("mouse " + (int)end.x + " " + (int)end.y, "click", "wait 1");
		// The last file found is taken as the one shown at the end of the list.
		string[] files = Directory.GetFiles(Path.Combine(game.dataPath, "Resources", "Sequences"), "*.xml");
		string name = Path.GetFileNameWithoutExtension(files[files.Length - 1]);
		game.Click("\"" + name + "\"", 1);
		// Names such as level05 carry the level number after their first five characters, so
		// level05 reads as 5.
		Level level = Splice.Levels.GetLevel(int.Parse(name.Substring(5)));
		Simulation preview = ((FileBrowserSlide)Splice.Slides.currentSlide).preview.simulation;
		Assert.Equal(Xml(level.start), Xml(preview));
		// The preview draws cells of its own, which are listed under PreviewSimulation.
		Assert.Contains(game.Screen(), l => l[0].Contains("PreviewSimulation/Nodes/M"));

		game.Click("\"LOAD\"", 3);
		Assert.IsType<SimulationSlide>(Splice.Slides.currentSlide);
		Assert.Equal(name, game.Find("Hud Editor/Filename")[3].Trim('"'));
		Assert.Equal(Xml(level.start), Xml(game.Working));
		// The editor's history holds one more command set than the file lists.
		Assert.Equal(level.commands.SelectNodes("commandSet").Count + 1, game.Working.commandSets.Count);
		// End steps through to the last command set, which must reproduce the saved solution.
		game.Do("key End", "wait 1");
		Assert.Equal(Xml(level.solution), Xml(game.Working));

		// DONE leaves for player mode, rewinds to step 0 and swaps the editor buttons for RESET.
		game.Click("\"DONE\"", 1);
		Assert.Equal(GameMode.PLAYER, Splice.Mode.GetMode());
		Assert.Equal(0, game.Working.currentStep);
		Assert.True(game.Shows("\"RESET\""));
		Assert.Null(game.Find("\"SAVELEVEL\""));
	}

	[Fact]
	public void CullDropsLaterStepsMakeFirstClearsTheHistoryAndGenerateAddsACell()
	{
		Session game = OpenEditor();
		game.Do("key End", "wait 1");
		// At the last step of level 0, this new splice makes a third command set.
		game.Drag(game.Find("WorkingSimulation/Nodes/MR"), () => game.Working.mainNode.leftNode.leftNode);
		Assert.Equal(3, game.Working.commandSets.Count);
		// Stepping back one step puts the current step at 1, and CULL then drops every set after
		// it.
		game.Do("key LeftArrow", "wait 1");
		game.Click("\"CULL\"", 1);
		Assert.Equal(2, game.Working.commandSets.Count);
		Assert.Equal(1, game.Working.currentStep);

		game.Do("key Home", "wait 1");
		// From step 0, MAKEFIRST leaves only the first command set.
		game.Click("\"MAKEFIRST\"", 1);
		Assert.Single(game.Working.commandSets);
		int cells = Count(game.Working);
		// GENERATE adds one cell to the tree without adding a step.
		game.Click("\"GENERATE\"", 1);
		Assert.Equal(cells + 1, Count(game.Working));
		Assert.Single(game.Working.commandSets);
	}

	[Fact]
	public void OldEditorPanelKeysAndButtons()
	{
		Session game = OpenEditor();
		// The cells are children of the working simulation's Nodes object.
		Transform nodes = game.Working.transform.Find("Nodes");
		int count = nodes.childCount;
		// N, S and G each add a cell, the last one a GROW, and the history grows to two sets. C
		// then leaves a single set.
		game.Do("key N", "key S", "key G", "wait 0.5");
		Assert.Equal(count + 3, nodes.childCount);
		Assert.Equal(NodeType.GROW, nodes.GetChild(count + 2).GetComponent<Node>().nodeType);
		Assert.Equal(2, game.Working.commandSets.Count);
		game.Do("key C", "wait 0.5");
		Assert.Single(game.Working.commandSets);

		ClickGui(game, "Button", "New Sequence");
		// New Sequence leaves just the main cell.
		Assert.Equal(1, nodes.childCount);
		ClickGui(game, "Button", "Load Sequence");
		// Picking level05 loads its start into the working simulation and its solution into the
		// target.
		ClickGui(game, "SelectionGrid", "level05", 1);
		Level level = Splice.Levels.GetLevel(5);
		Simulation target = Splice.Slides.simulationSlide.targetSimulation;
		Assert.Equal(Xml(level.start), Xml(game.Working));
		Assert.Equal(Xml(level.solution), Xml(target));
		Assert.True(game.Shows("gui Label \"Par: 1\""));

		// Linear places the main cell more than 50 pixels above its left child, with both children
		// level. Radial puts the main cell level with its left child.
		ClickGui(game, "Button", "Linear", 1);
		Assert.True(Y(target.mainNode) - Y(target.mainNode.leftNode) > 50);
		Assert.InRange(Y(target.mainNode.rightNode) - Y(target.mainNode.leftNode), -1, 1);
		ClickGui(game, "Button", "Radial", 1);
		Assert.InRange(Y(target.mainNode) - Y(target.mainNode.leftNode), -1, 1);

		game.Drag(game.Find("WorkingSimulation/Nodes/MLL"), () => game.Working.mainNode.rightNode.leftNode);
		// The saved solution must match the tree as it stands after this splice.
		string spliced = Xml(game.Working);
		ClickGui(game, "TextField", "NoPrefixSet");
		// Eleven backspaces clear the eleven characters of NoPrefixSet before the prefix is typed.
		for(int i = 0; i < 11; i++)
			game.Do("key Backspace");
		game.Do("type mine");
		ClickGui(game, "Button", "Set File Prefix");
		ClickGui(game, "Button", "Save Sequence", 3);
		XmlDocument saved = new XmlDocument();
		// The file name joins the prefix, _sequence_ and a two-digit level number:
		// mine_sequence_05.xml.
		saved.Load(Path.Combine(game.dataPath, "Resources", "Sequences", "mine_sequence_05.xml"));
		Assert.Equal("1", saved.DocumentElement.GetAttribute("splices"));
		Assert.Equal(Xml(level.start), Xml(saved.DocumentElement["start"]));
		Assert.Equal(spliced, Xml(saved.DocumentElement["solution"]));

		// Stepping back before the splice and culling leaves only the first command set.
		game.Do("key LeftArrow", "wait 1");
		ClickGui(game, "Button", "Cull");
		Assert.Single(game.Working.commandSets);
	}

	static Session OpenEditor()
	{
		// An editor-mode session on level 0; F1 and a one-second wait open the level editor.
		Session game = new Session(editor: true);
		game.OpenLevel(0);
		game.Do("key F1", "wait 1");
		return game;
	}

	/// <summary>
	/// Clicks the middle of a GUI control (GUI coordinates, origin top left).
	/// </summary>
	static void ClickGui(Session game, string kind, string text, float seconds = 0.5f)
	{
		// Fields 1 and 2 of a GUI line are the control's left and top, and field 3 holds its width
		// and height separated by a space.
		string[] line = game.Find("gui " + kind + " \"" + text + "\"");
		Assert.True(line != null, "no GUI " + kind + " " + text);
		string[] size = line[3].Split(' ');
		// Half the size gives the centre, and y is flipped against a 720-pixel screen height: a
		// control at top 50 that is 30 high is clicked at y 720 - 50 - 15 = 655.
		game.Do("mouse " + (int.Parse(line[1]) + int.Parse(size[0]) / 2) + " " + (720 - int.Parse(line[2]) - int.Parse(size[1]) / 2), "click", "wait " + seconds);
	}

	static string Xml(Simulation simulation)
	{
		return Session.Xml(simulation.GetXml);
	}

	static string Xml(XmlNode tree)
	{
		// Returns the first node element's markup, the same form Xml(Simulation) gives, so level
		// XML and live trees compare as strings.
		return tree.SelectSingleNode("node").OuterXml;
	}

	static float Y(Node node)
	{
		// Screen y grows upward, so a larger value means higher on screen.
		return Camera.main.WorldToScreenPoint(node.transform.position).y;
	}

	static int Count(Simulation simulation)
	{
		int count = 0;
		// Counts what enumerating the main cell yields, and uses that count as the number of
		// cells.
		foreach(Node node in simulation.mainNode)
			count++;
		return count;
	}
}
