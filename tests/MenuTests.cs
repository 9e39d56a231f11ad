/*
 * Plays the menus through fresh Sessions by clicking on-screen labels and pressing keys. It then
 * checks which slide is current, what the screen lists, and the stored progress, volume and time
 * scale. Progress is set directly with Complete before any clicking, so the level select opens in
 * a known state. Levels reads the level buttons off the screen listing from left to right, and
 * Sequence first asserts that the level select is showing. Waits after clicks and keys give slide
 * changes time to finish.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The menus: logo, level select, tutorial, help, pause, exit, the endings and credits, saved
/// progress, the demo build, the dev shortcuts and the volume keys.
/// </summary>
public class MenuTests
{
	// The materials of the level buttons on screen (or of a part of them), left to right.
	static string[] Levels(Session game, string part = "")
	{
		// Screen lines hold a path, x, y and a last field, read here as the material; ordering by
		// x gives left to right.
		return game.Screen().Where(l => l[0].EndsWith("/Selector/SequenceSelector(Clone)" + part)).OrderBy(l => int.Parse(l[1])).Select(l => l[3]).ToArray();
	}

	static int Sequence()
	{
		// Fails the test unless the level select is the current slide.
		return Assert.IsType<LevelSelectSlide>(Splice.Slides.currentSlide).sequence.id;
	}

	static void Complete(int from, int to)
	{
		// Marks levels from through to - 1 complete, so Complete(0, 7) covers the seven buttons of
		// the first sequence.
		for(int i = from; i < to; i++)
			Splice.Levels.CompleteLevel(Splice.Levels.GetLevel(i), 1);
	}

	[Fact]
	public void LogoOpensTheLevelSelectOfTheCurrentSequence()
	{
		Session game = new Session();
		Complete(0, 1);
		game.Click("LOGO", 1);
		// ORIGIN shows right after the click; two seconds later the level select of sequence 0 is
		// up, labelled SEQUENCE 01.
		Assert.True(game.Shows("ORIGIN"));
		game.Do("wait 2");
		Assert.Equal(0, Sequence());
		Assert.True(game.Shows("SEQUENCE 01"));
		// With level 0 done, level 1 is open and the other five of the seven are locked.
		Assert.Equal(new[] {"Available", "Available", "Locked", "Locked", "Locked", "Locked", "Locked"}, Levels(game));
		Assert.Equal(new[] {"Complete", "Incomplete"}, Levels(game, "/CompletedBar").Take(2));
	}

	[Fact]
	public void MutateAndDevolveBetweenSequences()
	{
		Session game = new Session();
		// Completing the first fourteen levels finishes sequences 0 and 1, so the logo lands on
		// sequence 1 with MUTATE offered.
		Complete(7, 14);
		Complete(0, 7);
		game.Click("LOGO");
		Assert.Equal(1, Sequence());
		game.Click("MUTATE", 1);
		Assert.True(game.Shows("GROWTH"));
		game.Do("wait 3");
		Assert.Equal(2, Sequence());
		Assert.True(game.Shows("SEQUENCE 03"));
		// Nothing in sequence 2 is complete, so MUTATE is gone and clicking LOCKED does nothing.
		Assert.False(game.Shows("MUTATE"));
		game.Click("LOCKED");
		Assert.Equal(2, Sequence());
		game.Click("DEVOLVE");
		Assert.Equal(1, Sequence());
		Assert.Equal(Enumerable.Repeat("Complete", 7), Levels(game, "/CompletedBar"));
		// Escape steps back one sequence as DEVOLVE does, and DEVOLVE from sequence 0 returns to
		// the logo.
		game.Do("key Escape", "wait 3");
		Assert.Equal(0, Sequence());
		game.Click("DEVOLVE");
		Assert.IsType<LogoSlide>(Splice.Slides.currentSlide);
		Assert.True(game.Shows("LOGO"));
	}

	[Fact]
	public void TutorialHelpAndBackToLevelSelect()
	{
		Session game = new Session();
		game.Click("LOGO");
		game.Click("STR.101");
		Assert.IsType<TutorialSlide>(Splice.Slides.currentSlide);
		Assert.True(game.Shows("FIRST SPLICE"));
		game.Click("NEXT");
		Assert.IsType<SimulationSlide>(Splice.Slides.currentSlide);
		Assert.True(game.Shows("WorkingSimulation/Nodes/MLL"));
		game.Click("HELP");
		Assert.IsType<HelpSlide>(Splice.Slides.currentSlide);
		Assert.True(game.Shows("SPLICING"));
		game.Click("NEXT", 1);
		Assert.True(game.Shows("MUTATING"));
		// Two PREVs from MUTATING pass SPLICING and reach HISTORY.
		game.Click("PREV", 1);
		game.Click("PREV", 1);
		Assert.True(game.Shows("HISTORY"));
		game.Click("BACK");
		Assert.IsType<SimulationSlide>(Splice.Slides.currentSlide);
		game.Click("PAUSE");
		Assert.Equal(0, Sequence());
		// HELP appears while a level is played but not on the level select.
		Assert.False(game.Shows("HELP"));
		game.Click("STR.101");
		game.Click("NEXT");
		Assert.True(game.Shows("HELP"));
		game.Do("key Escape", "wait 3");
		Assert.Equal(0, Sequence());
		Assert.False(game.Shows("HELP"));
	}

	[Fact]
	public void QuitOnTheLogoAsksBeforeExiting()
	{
		Session game = new Session();
		// Escape on the logo asks first; CANCEL goes back without setting Engine.quit.
		game.Do("key Escape", "wait 3");
		Assert.IsType<ExitSlide>(Splice.Slides.currentSlide);
		Assert.True(game.Shows("QUIT THE GAME?"));
		game.Click("CANCEL");
		Assert.IsType<LogoSlide>(Splice.Slides.currentSlide);
		Assert.False(Engine.quit);
		game.Do("key Escape", "wait 3");
		game.Click("QUIT");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void ProgressPersistsAcrossRunsUntilWiped()
	{
		// The first session creates the prefs file whose path the later sessions reuse.
		new Session();
		string prefs = PlayerPrefs.path;
		Complete(0, 3);
		Session game = new Session(prefs: prefs);
		game.Click("LOGO");
		Assert.Equal(new[] {"Complete", "Complete", "Complete", "Incomplete"}, Levels(game, "/CompletedBar").Take(4));
		// Control+Shift+Backspace wipes progress, and a later session on the same prefs still
		// finds level 0 incomplete.
		game.Do("key LeftControl+LeftShift+Backspace", "wait 3");
		Assert.Equal(new[] {"Available", "Locked"}, Levels(game).Take(2));
		Assert.Equal("Incomplete", Levels(game, "/CompletedBar")[0]);
		new Session(prefs: prefs);
		Assert.False(Splice.Levels.GetLevel(0).GetComplete());
	}

	[Fact]
	public void DemoEndsWithTheDemoOverSlide()
	{
		Session game = new Session(build: BuildType.Demo);
		// Levels 0-47 complete, STR.707 won by stepping through its saved solution.
		Complete(0, 48);
		game.Click("LOGO");
		game.Click("STR.707");
		// Loading the level's own commands and stepping to the end wins it without splicing by
		// hand.
		game.Working.LoadCommands(Splice.Levels.currentLevel.commands);
		game.Do("key End", "wait 6");
		game.Click("NEXT");
		Assert.IsType<DemoOverSlide>(Splice.Slides.currentSlide);
		Assert.Null(Object.FindObjectOfType(typeof(GameOverSlide)));
		game.Click("PREORDER");
		// PREORDER only logs an OpenURL call.
		Assert.Contains("OpenURL http://store.steampowered.com/app/209790", game.Log);
		game.Click("CREDITS");
		// CREDITS ends back at the logo and not the epilogue.
		Assert.True(game.Shows("LOGO"));
		Assert.False(game.Shows("EPILOGU"));
		// The next start of the demo stays on the main helix; past the last main sequence only
		// DEMO OVER follows.
		game = new Session(build: BuildType.Demo, prefs: PlayerPrefs.path);
		Assert.True(Splice.isNormal);
		Assert.True(game.Shows("\"LOGO\"") && !game.Shows("\"EPILOGUE LOGO\""));
		game.Click("LOGO");
		// With everything up to STR.707 complete the logo still opens sequence 6, and MUTATE from
		// there goes straight to DemoOverSlide.
		Assert.Equal(6, Sequence());
		game.Click("MUTATE");
		Assert.IsType<DemoOverSlide>(Splice.Slides.currentSlide);
		Assert.Null(Object.FindObjectOfType(typeof(GameOverSlide)));
		Assert.Null(Object.FindObjectOfType(typeof(EpilogueOverSlide)));
	}

	[Fact]
	public void DevShortcutsInTheEditorOnly()
	{
		Session game = new Session();
		// Without the editor, these Control+digit keys change nothing: level 30 stays locked, the
		// logo stays and the time scale stays at 1.
		game.Do("key LeftControl+Alpha1", "key LeftControl+Alpha3", "key LeftControl+Alpha4", "wait 1");
		Assert.False(Splice.Levels.GetLevel(30).GetAvailable());
		Assert.True(game.Shows("LOGO"));
		Assert.Equal(1, Time.timeScale);
		game = new Session(editor: true);
		game.Do("key LeftControl+Alpha1", "wait 1");
		// In the editor, Control+1 unlocks level 30, 2 hides the cursor centre, 3 hides the logo,
		// and 4 steps the time scale.
		Assert.True(Splice.Levels.GetLevel(30).GetAvailable());
		game.Do("key LeftControl+Alpha2");
		Assert.False(game.Shows("Cursor/Center"));
		game.Do("key LeftControl+Alpha3");
		Assert.False(game.Shows("LOGO"));
		game.Do("key LeftControl+Alpha4");
		Assert.Equal(2, Time.timeScale);
		// Two more Control+4 presses bring the time scale to 0, and moving the pointer then leaves
		// the camera where it was.
		game.Do("key LeftControl+Alpha4", "key LeftControl+Alpha4");
		Vector3 camera = Camera.main.transform.position;
		game.Do("mouse 0 0", "wait 1");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(camera, Camera.main.transform.position);
	}

	[Fact]
	public void VolumeKeys()
	{
		Session game = new Session();
		// Two steps down and one up end at 0.9, checked to three decimals; M toggles the
		// listener's pause.
		game.Do("key Minus", "key Minus", "key Equals");
		Assert.Equal(0.9f, AudioListener.volume, 3);
		game.Do("key M");
		Assert.True(AudioListener.pause);
		game.Do("key M");
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void TogglePauseShowsThePauseSlideAndBack()
	{
		Session game = new Session();
		game.Click("LOGO");
		game.Click("STR.101");
		game.Click("NEXT");
		// TogglePause is called directly, and the wait after each call lets the slide change
		// finish.
		Splice.TogglePause();
		game.Do("wait 3");
		Assert.IsType<PauseSlide>(Splice.Slides.currentSlide);
		Assert.True(game.Shows("PAUSED"));
		// The PAUSE button is hidden while paused and returns after the second toggle.
		Assert.False(game.Shows("PAUSE"));
		Splice.TogglePause();
		game.Do("wait 3");
		Assert.IsType<SimulationSlide>(Splice.Slides.currentSlide);
		Assert.True(game.Shows("PAUSE"));
		Assert.False(game.Shows("PAUSED"));
	}
}
