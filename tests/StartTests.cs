/*
 * Checks a new Session's opening state (logo slide, level pars, palette 0, first track) and that
 * clicking the "(C)" text logs an OpenURL call.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void StartShowsTheLogoWithLevelsPaletteAndTrack()
	{
		Session game = new Session();
		Assert.True(game.Shows("\"LOGO\""));
		Assert.IsType<LogoSlide>(Splice.Slides.currentSlide);
		Assert.Equal(1, Splice.Levels.GetLevel(0).par);
		Assert.True(Splice.Levels.GetLevel(55).par > 0);
		Assert.Equal(0, Splice.Colors.GetPaletteId());
		Assert.Equal("Track 1", Splice.Music.GetBgm().source.clip.name);
		// The music pitch is asserted only after this wait.
		game.Do("wait 1");
		Assert.Equal(1f, Splice.Music.GetBgm().source.pitch);
		game.Click("\"(C)\"");
		Assert.Contains("OpenURL http://product-site.example", game.Log);
	}
}
