/*
 * Drives the game end to end through simulated pointer, key and wheel input, then checks the tree,
 * splice counts, history, on-screen text, log and saved progress. Each test starts a Session,
 * which runs the game with its own copy of the levels and its own progress file, and opens a level
 * from the logo with OpenLevel. It then replays recorded command sets with Play or sends device
 * commands through Do, Click and Drag. Splice.Levels, Splice.Slides and PlatformManager.Cloud are
 * statics, so assertions read whichever session was started last. The waits after input let the
 * game run before anything is checked.
 */
using System.Xml;
using UnityEngine;
using Xunit;

public class PlayTests
{
	[Fact]
	public void SplicingACellOntoATargetChangesTreeCountAndTooltip()
	{
		Session game = new Session();
		game.OpenLevel(1);
		Assert.True(game.Shows("\"1 of 1 splice\""));
		// The hash is taken before play, so any change to the tree shows up as a different hash.
		string start = game.Working.mainNode.hash();
		// With the default range, Play replays every recorded command set of the level.
		game.Play(Splice.Levels.GetLevel(1));
		Assert.NotEqual(start, game.Working.mainNode.hash());
		Assert.Equal(1, game.Working.spliceCount);
		Assert.True(game.Shows("\"0 of 1 splice\""));
	}
}

public class HistoryTests
{
	[Fact]
	public void StepsUndoAndRedoWholeStepsByKeysWheelArrowsAndFrames()
	{
		Session game = new Session();
		Level level = game.OpenLevel(6);
		Simulation sim = game.Working;
		string start = sim.mainNode.hash();
		// Play(level, 0, 0) replays only the first command set, and (1, 1) only the second, so the
		// history holds two steps.
		game.Play(level, 0, 0);
		string one = sim.mainNode.hash();
		game.Play(level, 1, 1);
		Assert.Equal(2, sim.currentStep);
		Assert.Equal(2, sim.spliceCount);
		game.Do("key LeftArrow", "wait 0.5");
		Assert.Equal(one, sim.mainNode.hash());
		// spliceCount follows the current step rather than the total, so stepping back lowers it.
		Assert.Equal(1, sim.spliceCount);
		// A wheel scroll of 1 steps back like LeftArrow, and -1 steps forward.
		game.Do("scroll 1", "wait 0.5");
		Assert.Equal(start, sim.mainNode.hash());
		Assert.Equal(0, sim.spliceCount);
		game.Do("key RightArrow", "wait 0.5", "scroll -1", "wait 0.5");
		Assert.Equal(2, sim.currentStep);
		game.Do("key Home", "wait 0.5");
		Assert.Equal(start, sim.mainNode.hash());
		game.Do("key End", "wait 0.5");
		Assert.Equal(2, sim.currentStep);
		game.Click("Scrubber/Prev", 1);
		Assert.Equal(1, sim.currentStep);
		game.Click("Scrubber/Next", 1);
		Assert.Equal(2, sim.currentStep);
		game.Click("Scrubber/FrameINITIAL(Clone)", 1);
		Assert.Equal(0, sim.currentStep);
		// Jumping to the initial frame keeps the redo: three sets, one initial and two steps.
		Assert.Equal(3, sim.commandSets.Count);
		// The R key resets the history to its initial set, which is why a single set remains.
		game.Do("key R", "wait 0.5");
		Assert.Single(sim.commandSets);
		game.Play(level, 0, 0);
		game.Click("\"RESET\"", 1);
		Assert.Equal(start, sim.mainNode.hash());
		Assert.Single(sim.commandSets);
	}
}

public class MutateTests
{
	[Fact]
	public void MutatingActsOnGrowSplitAndKillCellsAtTheRingedDepth()
	{
		// Each of these levels starts at a ringed depth, and each one is mutated by a different
		// input: Space, right click or the Mutate control.
		foreach(int id in new int[] {7, 14, 21})
		{
			Session game = new Session();
			game.OpenLevel(id);
			Simulation sim = game.Working;
			Assert.True(sim.currentDepth > 0 && game.Shows("DepthIndicator"));
			if(id == 7)
				game.Do("key Space", "wait 0.5");
			else if(id == 14)
				game.Do("rclick", "wait 0.5");
			else
				game.Click("Nodes/M/MutateControl", 0.5f);
			// One mutation solves each level. The depth then drops to -1, no splice is counted and
			// the timeline gains a MUTATE frame.
			Assert.Equal(Splice.Slides.simulationSlide.targetSimulation.mainNode.hash(), sim.mainNode.hash());
			Assert.Equal(-1, sim.currentDepth);
			Assert.False(game.Shows("DepthIndicator"));
			Assert.Equal(0, sim.spliceCount);
			Assert.True(game.Shows("Scrubber/FrameMUTATE(Clone)"));
		}
	}
}

public class FloaterTests
{
	[Fact]
	public void ACellDroppedOffTheTreeFloatsAndAttachesAgain()
	{
		Session game = new Session();
		game.OpenLevel(3);
		Simulation sim = game.Working;
		int floaters = game.Screen().FindAll(l => l[0].EndsWith("/Nodes/Floater")).Count;
		Assert.Equal(floaters, game.Screen().FindAll(l => l[0].Contains("/FloaterTooltip(Clone)/") && l[0].EndsWith("/Title")).Count);
		// The tooltip title offers no drop target, so the right child MR leaves the tree, becomes
		// a floater and counts as one splice.
		game.Drag("WorkingSimulation/Nodes/MR", l => l[0] == "Hud Player/Tooltip/Title");
		Assert.Equal(floaters + 1, game.Screen().FindAll(l => l[0].EndsWith("/Nodes/Floater")).Count);
		Assert.Null(sim.mainNode.rightNode);
		Assert.Equal(1, sim.spliceCount);
		// The first recorded command set reattaches the floater, which counts as a second splice.
		game.Play(Splice.Levels.GetLevel(3), 0, 0);
		Assert.Equal(floaters, game.Screen().FindAll(l => l[0].EndsWith("/Nodes/Floater")).Count);
		Assert.Equal(2, sim.spliceCount);
	}
}

public class WinTests
{
	[Fact]
	public void MatchingTheTargetWithinParCompletesTheLevelAndNextOpensTheFollowingOne()
	{
		Session game = new Session();
		Level level = game.OpenLevel(0);
		game.Play(level);
		game.Do("wait 5");
		Assert.True(game.Shows("Win(Clone)/Next") && game.Shows("Win(Clone)/Restart") && game.Shows("Win(Clone)/Exit"));
		Assert.True(level.GetComplete());
		Assert.Equal(1, level.GetSplices());
		Assert.True(Splice.Levels.GetLevel(1).GetAvailable());
		Assert.Contains("Analytics event: game / Levels / Level 001 / Complete", game.Log);
		game.Click("Win(Clone)/Restart", 4);
		game.Play(level);
		game.Do("wait 5");
		// Splitting on the text gives two parts, so the achievement is logged exactly once even
		// after a second win.
		Assert.Equal(2, game.Log.Split("Achievement unlocked: ACH_FIRST_SPLICE").Length);
		game.Click("Win(Clone)/Next", 4);
		Assert.Same(Splice.Slides.simulationSlide, Splice.Slides.currentSlide);
		Assert.Equal(1, Splice.Levels.currentLevelId);
		Assert.True(game.Shows("\"1 of 1 splice\""));
	}

	[Fact]
	public void SolvingAtParWithAnOverrideIsAngelic()
	{
		Session game = new Session();
		Level level = game.OpenLevel(5);
		game.Play(level);
		game.Do("wait 5");
		Assert.True(game.Shows("\"ANGELIC\""));
		Assert.True(level.GetAngelicCompletion());
		Assert.Contains("Achievement unlocked: ACH_FIRST_ANGELIC", game.Log);
		Assert.Contains("Potential Angelic strands remain to be solved.", game.Log);
		Assert.DoesNotContain("ACH_ALL_ANGELIC", game.Log);
		// Solving it again leaves the count of those still to solve.
		game.Click("Win(Clone)/Restart", 4);
		game.Play(level);
		game.Do("wait 5");
		Assert.Contains("9 of 10 Potential", game.Log);
		Assert.DoesNotContain("8 of 10", game.Log);
		game.Click("Win(Clone)/Exit", 4);
		Assert.IsType<LevelSelectSlide>(Splice.Slides.currentSlide);
	}

	[Fact]
	public void GoingOverTheBudgetShowsTheSplicesExhaustedPopup()
	{
		Session game = new Session();
		game.OpenLevel(1);
		// The first splice stays within the budget of one, and the second goes over it.
		game.SpliceTo("L", "RR", "LEFT");
		Assert.False(game.Shows("SplicesExhausted/Text"));
		game.SpliceTo("RRL", "", "LEFT");
		Assert.Equal(2, game.Working.spliceCount);
		Assert.True(game.Shows("SplicesExhausted/Text"));
		// On the target over the budget the popup stays until the count is back within it.
		game.SpliceTo("RR", "L", "LEFT");
		game.Do("wait 2");
		Assert.True(game.Shows("SplicesExhausted/Text"));
		// Two steps back bring the count to 0 and hide the popup, and stepping forward shows it
		// again.
		game.Do("key LeftArrow", "key LeftArrow", "wait 1");
		Assert.True(game.Shows("\"0 of 1 splice\"") && !game.Shows("SplicesExhausted/Text"));
		game.Do("key RightArrow", "key RightArrow", "wait 2");
		Assert.True(game.Shows("SplicesExhausted/Text"));
		game.Do("key R", "wait 1");
		Assert.False(game.Shows("SplicesExhausted/Text"));
	}
}

public class SequenceTests
{
	[Fact]
	public void CompletingASequenceAnimatesAndOpensTheNextOne()
	{
		Session game = new Session();
		// Marking levels 0 to 5 complete means that winning level 6 completes sequence 0.
		for(int i = 0; i < 6; i++)
			Splice.Levels.GetLevel(i).SetComplete(true);
		game.Play(game.OpenLevel(6));
		game.Do("wait 5");
		game.Click("Win(Clone)/Next", 1.5f);
		Assert.True(game.Shows("SeqCompleteAni(Clone)/Success"));
		game.Do("wait 8");
		Assert.True(game.Shows("\"SEQUENCE 02\""));
		Assert.True(Splice.Levels.GetSequence(0).GetComplete());
		Assert.Contains("Achievement unlocked: ACH_SEQ1_COMPLETE", game.Log);
		// Once the animation is over, its slide is no longer in the slide list.
		Assert.DoesNotContain(Splice.Slides.slides, s => s is SeqCompleteAniSlide);
	}

	[Fact]
	public void FinishingTheLastMainLevelShowsGameOverAndUnlocksTheEpilogue()
	{
		Session game = new Session();
		// With levels 0 to 47 complete, level 48 is the last main level.
		for(int i = 0; i < 48; i++)
			Splice.Levels.GetLevel(i).SetComplete(true);
		game.Play(game.OpenLevel(48));
		game.Do("wait 5");
		game.Click("Win(Clone)/Next", 3);
		Assert.IsType<GameOverSlide>(Splice.Slides.currentSlide);
		Assert.True(game.Shows("\"GAME OVER\""));
		Assert.True(Splice.Slides.showEpilogue);
		Assert.Equal(1, PlatformManager.Cloud.GetInt("GameFinished"));
		game.Click("CREDITS", 10);
		Assert.True(game.Shows("THANK YOU FOR PLAYING"));
		game.Do("wait 60");
		Assert.True(game.Shows("EPILOGUE LOGO"));
	}

	[Fact]
	public void TheEpilogueHelixOpensFromTheLogoPlaysAndEndsWithEpilogueOver()
	{
		Session earlier = new Session();
		for(int i = 0; i < 55; i++)
			Splice.Levels.GetLevel(i).SetComplete(true);
		// The second session reuses the first one's progress file, so it starts with levels 0 to
		// 54 complete.
		Session game = new Session(prefs: PlayerPrefs.path);
		game.Click("\"EPILOGU\"");
		Assert.True(game.Shows("\"EPILOGUE LOGO\""));
		// Clicking EPILOGU enters the epilogue, which clears isNormal. Clicking it from the menu
		// at the end sets isNormal again.
		Assert.False(Splice.isNormal);
		game.Play(game.OpenLevel(55));
		game.Do("wait 5");
		game.Click("Win(Clone)/Next", 3);
		Assert.IsType<EpilogueOverSlide>(Splice.Slides.currentSlide);
		Assert.Equal(1, PlatformManager.Cloud.GetInt("EpilogueFinished"));
		game.Click("\"MENU\"");
		game.Click("\"EPILOGU\"");
		Assert.True(game.Shows("\"LOGO\""));
		Assert.True(Splice.isNormal);
	}
}
