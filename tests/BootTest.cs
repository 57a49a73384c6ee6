/*
 * Boots the game and follows its scene chain. With no language chosen it stays on the language
 * scene; once that flag is saved it passes pre_splash to main. While the first run flag is unset,
 * the splash leads to the benchmark track instead.
 */
using UnityEngine;
using Xunit;

// Job 1: the first scene on each start, and where StartGame leads.
public class BootTest : GameTest
{
    [Fact]
    public void FirstStartOffersLanguagesThenSplashLeadsToMenu()
    {
        StartGame();
        EngineHost.RunFrames(120);
        Assert.Equal("language", Application.loadedLevelName);

        PreferencesWrapper.savePropery(GameManager.LANGUAGE_SELECTED_KEY, true);
        StartGame();
        EngineHost.RunFrame();
        Assert.Equal("pre_splash", Application.loadedLevelName);
        EngineHost.RunFrames(120);
        Assert.Equal("main", Application.loadedLevelName);
    }

    [Fact]
    public void SplashOnTheVeryFirstRunLeadsToBenchmark()
    {
        PreferencesWrapper.savePropery(GameManager.LANGUAGE_SELECTED_KEY, true);
        GameManager game = StartGame();
        EngineHost.RunFrame();
        Assert.Equal("pre_splash", Application.loadedLevelName);
        EngineHost.RunFrames(120);
        Assert.Equal(game.tracks[game.BenchmarkModel.BenchmarkTrack.trackIndex].name, Application.loadedLevelName);
    }
}
