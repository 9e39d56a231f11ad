using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the game rests on, through the game's own objects in a started session: splices and
/// their history, mutations, floaters, the level files, the level manager, the win against par
/// and the build-type branches. Trees are written as shapes: a type letter (N NORMAL, G GROW,
/// S SPLIT, K KILL) with "(left right)" when it has children, "." for an empty side.
/// </summary>
public class RuleTests
{
	[Fact]
	public void OnlyRealMovesRecordSplicesCountUpToTheStepAndANewStepDropsTheRedo()
	{
		Session game = new Session();
		Simulation sim = Load(1, "N(N(. N) N(N N(N .)))");
		// A lone right child back on its parent's only target: no step, still on the right.
		Assert.False(Move(sim, "LR", "L", '*'));
		// A cell back in its slot beside a sibling.
		Assert.False(Move(sim, "RL", "R", 'L'));
		Assert.Single(sim.commandSets);
		Assert.Equal("N(N(. N) N(N N(N .)))", Shape(sim));
		// On the extra target (the sibling's side) it shifts the sibling across: a step.
		Assert.True(Move(sim, "RL", "R", 'X'));
		string swapped = "N(N(. N) N(N(N .) N))";
		Assert.Equal(swapped, Shape(sim));
		Assert.True(Move(sim, "LR", "RR", 'L'));
		Assert.Equal(2, sim.spliceCount);
		sim.StepBackward();
		Assert.Equal(swapped, Shape(sim));
		Assert.Equal(1, sim.spliceCount);
		Assert.Equal(2, sim.totalSpliceCount);
		Assert.True(Move(sim, "RR", "LR", 'L'));
		Assert.Equal(3, sim.commandSets.Count);
		Assert.Equal(2, sim.currentStep);
		Assert.False(sim.StepForward());
		string last = Shape(sim);
		sim.StepToStart();
		Assert.Equal("N(N(. N) N(N N(N .)))", Shape(sim));
		Assert.Equal(0, sim.currentStep);
		sim.StepToEnd();
		Assert.Equal(last, Shape(sim));
		Assert.Equal(2, sim.spliceCount);
	}

	[Fact]
	public void FloatersOnlyWhereAllowedAttachAndDetachCountPerTheRulesAndUndoExactly()
	{
		Session game = new Session();
		Splice rules = (Splice)Managers.GetInstance();
		rules.detachCountsAsSplice = false;
		Simulation sim = Load(1, "N(N N(N .))");
		Assert.False(Move(sim, "R", null, ' '));
		Assert.False(sim.hasFloaters);
		Assert.Equal("N(N N(N .))", Shape(sim));
		Assert.Single(sim.commandSets);

		sim = Load(3, "N(N N(N .))");
		Node right = At(sim, "R"), left = At(sim, "L");
		Assert.True(Move(sim, right, null, ' '));
		Assert.True(sim.hasFloaters);
		Assert.Equal("N(N .)", Shape(sim));
		Assert.Equal(0, sim.spliceCount);
		// A floater dropped nowhere stays one, unrecorded.
		Assert.False(Move(sim, right, null, ' '));
		Assert.Equal(2, sim.commandSets.Count);
		Assert.True(Move(sim, left, null, ' '));
		string both = Floaters(sim);
		// The second floater back onto the root.
		Assert.True(Move(sim, left, sim.mainNode, 'L'));
		Assert.Equal("N(N .)", Shape(sim));
		string one = Floaters(sim);
		Assert.Equal(1, sim.spliceCount);
		rules.detachCountsAsSplice = true;
		rules.attachCountsAsSplice = false;
		Assert.Equal(2, sim.spliceCount);

		sim.StepBackward();
		Assert.Equal("N", Shape(sim));
		Assert.Equal(both, Floaters(sim));
		sim.StepToStart();
		Assert.False(sim.hasFloaters);
		Assert.Equal("N(N N(N .))", Shape(sim));
		sim.StepToEnd();
		Assert.Equal("N(N .)", Shape(sim));
		Assert.Equal(one, Floaters(sim));
	}

	[Fact]
	public void MutationActsOnTheSpecialCellsAtTheCurrentDepthAsOneFreeStepAndUndoesExactly()
	{
		Session game = new Session();
		// The root is a SPLIT, which never counts.
		string start = "S(G(S S(N N)) S(. N(K(N .) .)))";
		Simulation sim = Load(7, start);
		Assert.Equal(1, sim.currentDepth);
		sim.MutateCurrentDepth();
		// GROW: a NORMAL cell takes its children; SPLIT with one child: a copy in the free slot.
		// The KILL cells below are not at the current depth.
		string grown = "S(N(N(S S(N N)) .) N(N(K(N .) .) N(K(N .) .)))";
		Assert.Equal(grown, Shape(sim));
		Assert.Equal(2, sim.commandSets.Count);
		Assert.False(sim.commandSets[1].hasPlayerActions);
		Assert.Equal(3, sim.currentDepth);
		sim.MutateCurrentDepth();
		// SPLIT with no child or two: only the type; KILL: the cell with its subtree.
		string killed = "S(N(N(N N(N N)) .) N(N N))";
		Assert.Equal(killed, Shape(sim));
		Assert.Equal(-1, sim.currentDepth);
		sim.MutateCurrentDepth();
		Assert.Equal(3, sim.commandSets.Count);
		Assert.Equal(0, sim.totalSpliceCount);

		sim.StepBackward();
		Assert.Equal(grown, Shape(sim));
		sim.StepBackward();
		Assert.Equal(start, Shape(sim));
		sim.StepForward();
		Assert.Equal(grown, Shape(sim));
		sim.StepForward();
		Assert.Equal(killed, Shape(sim));
		Assert.Equal(0, sim.spliceCount);
	}

	[Fact]
	public void EveryLevelFileReplaysItsSolutionThroughTheOfferedTargetsAndWinsAtExactlyPar()
	{
		Session game = new Session();
		SimulationSlide slide = Splice.Slides.simulationSlide;
		Simulation sim = slide.workingSimulation;
		List<Node> floaters = (List<Node>)typeof(Simulation).GetField("_floaters", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sim);
		string[] files = Directory.GetFiles(Path.Combine(game.dataPath, "Resources", "Sequences"), "*.xml");
		Assert.NotEmpty(files);
		foreach(string file in files)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			Level level = LevelOf(name, File.ReadAllText(file));
			slide.LoadLevel(level);
			Node target = slide.targetSimulation.mainNode;
			// Each step read and written again as the game and the editor do.
			foreach(XmlNode set in level.commands.SelectNodes("commandSet"))
			{
				Assert.False(sim.mainNode.equals(target), name + " is won before its last step");
				string before = sim.mainNode.hash() + Floaters(sim);
				XmlElement command = (XmlElement)new CommandSet(set).GetXml(set.OwnerDocument).FirstChild;
				string type = command.GetAttribute("type");
				if(type == "SPLICE" || type == "ATTACH" || type == "DETACH")
				{
					Node node = command.HasAttribute("node") ? At(sim, command.GetAttribute("node")) : floaters[int.Parse(command.GetAttribute("floater"))];
					sim.SpliceStart(node);
					Node to = type == "DETACH" ? null : Session.Target(sim, command);
					Assert.True(to || type == "DETACH", name + ": no drop target for " + new Command(command));
					Assert.True(sim.SpliceFastComplete(node, to));
				}
				else
					sim.MutateCurrentDepth();
				Assert.True(before != sim.mainNode.hash() + Floaters(sim), name + ": " + new Command(command) + " changes nothing");
			}
			Assert.True(sim.mainNode.equals(target), name + " does not reach its solution");
			Assert.Equal(level.par, sim.spliceCount);
		}
	}

	[Fact]
	public void LevelManagerUnlocksCompletesAndEndsPlayAtTheEpilogue()
	{
		Session game = new Session();
		LevelManager levels = Splice.Levels;
		for(int s = 0; s < 7; s++)
		{
			Assert.True(levels.GetSequence(s).levels[0].GetAvailable());
			Assert.False(levels.GetSequence(s).levels[1].GetAvailable());
		}
		Assert.True(levels.GetSequence(0).GetAvailable());
		Assert.False(levels.GetSequence(1).GetAvailable());
		Assert.True(levels.GetSequence(7).GetAvailable());
		Assert.True(levels.GetSequence(7).levels.TrueForAll(l => l.GetAvailable()));

		levels.CompleteLevel(levels.GetLevel(2), 5);
		Assert.True(levels.GetLevel(2).GetComplete());
		Assert.True(levels.GetLevel(3).GetAvailable());
		levels.CompleteLevel(levels.GetLevel(2), 6);
		Assert.Equal(5, levels.GetLevel(2).GetSplices());
		levels.CompleteLevel(levels.GetLevel(2), 3);
		Assert.Equal(3, levels.GetLevel(2).GetSplices());

		levels.CompleteLevel(levels.GetLevel(13), 2);
		Assert.True(levels.GetSequence(2).GetAvailable());
		Assert.Equal(2, PlatformManager.Cloud.GetInt("LastSequenceLoaded"));

		foreach(int id in new int[] {6, 5, 4, 3, 1})
			levels.CompleteLevel(levels.GetLevel(id), 1);
		Assert.False(levels.GetSequence(0).GetComplete());
		levels.CompleteLevel(levels.GetLevel(0), 1);
		Assert.True(levels.GetSequence(0).GetComplete());

		levels.currentLevelId = 47;
		Assert.Same(levels.GetLevel(48), levels.GetNextLevel());
		Assert.Same(levels.GetLevel(48), levels.NextLevel());
		Assert.Null(levels.GetNextLevel());
		Assert.Null(levels.NextLevel());
		Assert.Equal(49, levels.currentLevelId);
	}

	[Fact]
	public void TheWinNeedsTheTargetWithinParPlusOverrideAndNoFloatersUnlessAllowed()
	{
		Session game = new Session();
		((Splice)Managers.GetInstance()).allowVictoryWithFloaters = false;
		Level level = game.OpenLevel(5);
		Simulation sim = game.Working;
		// Out and back (two splices), then one more: the target at par + override + 1.
		Assert.True(Move(sim, "LL", "R", 'L'));
		Assert.True(Move(sim, "RL", "L", 'L'));
		Assert.True(Move(sim, "LL", "R", 'L'));
		Assert.True(sim.mainNode.equals(Splice.Slides.simulationSlide.targetSimulation.mainNode));
		game.Do("wait 3");
		Assert.False(level.GetComplete());
		Splice.Slides.simulationSlide.Restart();
		// Two splices: the target at par + override.
		Assert.True(Move(sim, "LL", "LR", 'L'));
		Assert.True(Move(sim, "LRL", "R", 'L'));
		game.Do("wait 3");
		Assert.True(level.GetComplete());
		Assert.Equal(2, level.GetSplices());

		game = new Session();
		Splice rules = (Splice)Managers.GetInstance();
		rules.allowVictoryWithFloaters = false;
		level = game.OpenLevel(35);
		game.Working.LoadCommands(level.commands);
		game.Working.StepToEnd();
		Assert.True(game.Working.hasFloaters);
		game.Do("wait 3");
		Assert.False(level.GetComplete());
		rules.allowVictoryWithFloaters = true;
		game.Do("wait 3");
		Assert.True(level.GetComplete());
	}

	[Fact]
	public void ASteamBuildOutsideTheEditorWipesSavedProgressOnLoad()
	{
		new Session();
		string prefs = PlayerPrefs.path;
		Splice.Levels.CompleteLevel(Splice.Levels.GetLevel(0), 1);
		new Session(editor: true, build: BuildType.STEAM, prefs: prefs);
		Assert.True(Splice.Levels.GetLevel(0).GetComplete());
		new Session(build: BuildType.STEAM, prefs: prefs);
		Assert.False(Splice.Levels.GetLevel(0).GetComplete());
		Assert.False(Splice.Levels.GetLevel(1).GetAvailable());
	}

	[Fact]
	public void GameOverPerBuildUnlocksTheEpilogueAndTheLogoShowsItsButtonOnlyInSrc()
	{
		// Demo and src are played to their endings in MenuTests and SequenceTests.
		foreach(BuildType build in new BuildType[] {BuildType.NORMAL, BuildType.Internal})
		{
			Session game = new Session(build: build);
			Assert.False(game.Shows("\"EPILOGU\""));
			SimulationSlide slide = Splice.Slides.simulationSlide;
			((HudPlayer)slide.hud).GameOver(slide);
			game.Do("wait 3");
			Assert.IsType<GameOverSlide>(Splice.Slides.currentSlide);
			Assert.Equal(1, PlatformManager.Cloud.GetInt("GameFinished"));
			Assert.Equal(build == BuildType.Internal, Splice.Slides.showEpilogue);
			((Splice)Managers.GetInstance()).BackToLogo();
			game.Do("wait 3");
			Assert.IsType<LogoSlide>(Splice.Slides.currentSlide);
			Assert.False(game.Shows("\"EPILOGU\""));
		}
	}

	// ---- helpers ----

	/// <summary>
	/// Loads a level (for its floater rule) with the tree of a shape as its start.
	/// </summary>
	static Simulation Load(int levelId, string shape)
	{
		Splice.Slides.simulationSlide.LoadLevel(Splice.Levels.GetLevel(levelId));
		Simulation sim = Splice.Slides.simulationSlide.workingSimulation;
		XmlDocument doc = new XmlDocument();
		XmlElement tree = doc.CreateElement("start");
		int i = 0;
		tree.AppendChild(Parse(doc, shape, ref i, null));
		sim.LoadSequence(levelId, tree);
		return sim;
	}

	static XmlElement Parse(XmlDocument doc, string shape, ref int i, string side)
	{
		char c = shape[i++];
		if(c == '.')
			return null;
		XmlElement node = doc.CreateElement("node");
		node.SetAttribute("type", c == 'N' ? "NORMAL" : c == 'G' ? "GROW" : c == 'S' ? "SPLIT" : "KILL");
		if(side != null)
			node.SetAttribute("orientation", side);
		if(i < shape.Length && shape[i] == '(')
		{
			i++;
			XmlElement left = Parse(doc, shape, ref i, "LEFT");
			i++;
			XmlElement right = Parse(doc, shape, ref i, "RIGHT");
			i++;
			foreach(XmlElement child in new XmlElement[] {left, right})
				if(child != null)
					node.AppendChild(child);
		}
		return node;
	}

	static string Shape(Simulation sim)
	{
		return Shape(sim.mainNode);
	}

	static string Shape(Node n)
	{
		if(!n)
			return ".";
		string type = n.nodeType.ToString().Substring(0, 1);
		return n.leftNode || n.rightNode ? type + "(" + Shape(n.leftNode) + " " + Shape(n.rightNode) + ")" : type;
	}

	static string Floaters(Simulation sim)
	{
		return Session.Xml(sim.GetFloaterXml);
	}

	static Node At(Simulation sim, string path)
	{
		return sim.mainNode.GetNodeByCoordinate(new NodeCoordinate(path));
	}

	static bool Move(Simulation sim, string node, string parent, char where)
	{
		return Move(sim, At(sim, node), parent == null ? null : At(sim, parent), where);
	}

	/// <summary>
	/// Lifts a cell and drops it on a target of parent (taken before the lift): 'L' or 'R' the
	/// free slot on that side, 'X' the extra target, '*' the only one; no parent drops it off the tree.
	/// </summary>
	static bool Move(Simulation sim, Node node, Node parent, char where)
	{
		sim.SpliceStart(node);
		Assert.True(sim.nodesLifted);
		Node target = null;
		if(parent)
		{
			target = where == 'X' ? parent.extraSpliceNode : where == 'R' || (where == '*' && !parent.leftNode) ? parent.rightNode : parent.leftNode;
			Assert.True(target && target.nodeType == NodeType.SPLICE, "no target " + where + " under " + parent.name);
		}
		return sim.SpliceFastComplete(node, target);
	}

	static Level LevelOf(string name, string xml)
	{
		Level level = new Level();
		level.file = new TextAsset(name, xml);
		level.Load();
		Assert.False(level.empty);
		return level;
	}
}
