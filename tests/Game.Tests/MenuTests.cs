/*
 * Drives the main menu the way a player does: taps, keys and answers to phone dialogs, each
 * starting from a fresh save. Commands run through Fresh.Run, which captures console output so
 * that printed notices and dialogs can be checked. Results are read from GUIMenu's currentState
 * number, GameManager's choices and Driver.Screen lines. The static import lets Start and Run be
 * called bare. The local Shows narrows Fresh.Shows to the on-screen line of a GUITexture.
 */
using System;
using UnityEngine;
using Xunit;
using static Fresh;

/// <summary>The main menu (scene 0) as a player walks it from the start program.</summary>
[Collection("engine")]
public class MenuTests
{
	/// <summary>Runs frames until the menu has loaded another level (at most 3 s), and no further, so that no stage runs.</summary>
	private static void UntilLoaded()
	{
		// 90 steps at 1/30 s each is 3 s. The loop stops on the first frame where loadedLevel
		// leaves 0.
		for (int i = 0; i < 90 && Application.loadedLevel == 0; i++) Engine.Step();
	}

	private static bool Shows(string name)
	{
		// Including " [" after the name matches that texture only. For example, "play" will not
		// match a texture line named "playButton".
		return Fresh.Shows("texture " + name + " [");
	}

	[Fact]
	public void MainMenuShowsContinueOnlyWithASave()
	{
		Fresh.Start();
		Run("wait 0.1");
		Assert.True(Shows("newGameButton") && Shows("exitButton"));
		Assert.False(Shows("continueButton"));
		// A second Start gives a new prefs file, so this half sees a save with currentStage 1.
		Fresh.Start(("currentStage", 1));
		Run("wait 0.1");
		Assert.True(Shows("continueButton") && Shows("newGameButton") && Shows("exitButton"));
		Assert.Equal(0, GUIMenu.Instance.currentState);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void NewGameOpensModesAndBackStepsBack()
	{
		Fresh.Start();
		Run("wait 0.1", "tap newGameButton", "wait 0.5", "tap survivalMode");
		Assert.Equal(1, GUIMenu.Instance.currentState);
		Assert.True(Shows("storyMode") && Shows("survivalMode"));
		Run("tap storyMode", "wait 0.5");
		Assert.Equal(2, GUIMenu.Instance.currentState);
		Run("tap back", "wait 0.5");
		Assert.Equal(1, GUIMenu.Instance.currentState);
		// The Escape key steps back one menu, as back does.
		Run("key Escape", "wait 0.5");
		Assert.Equal(0, GUIMenu.Instance.currentState);
		Assert.False(Shows("storyMode"));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void StoryPicksACharacterAndPlaysStageOne()
	{
		Fresh.Start(("currentStage", 2));
		string printed = Run("wait 0.1", "tap newGameButton", "wait 0.5", "tap storyMode", "wait 0.5", "tap play");
		// A save already at stage 2 makes starting a new story print the Overwrite notice first.
		Assert.Contains("showNotice(Overwrite)", printed);
		Assert.Null(GameManager.Instance.selectedPlayer);
		Run("tap katyArea");
		Assert.Same(GameManager.Instance.katyPlayable, GameManager.Instance.selectedPlayer);
		// A selected character turns the play button's texture to playColor at this fixed screen
		// rectangle.
		Assert.Contains("texture play [656, 24, 120 x 48] playColor", Driver.Screen());
		Run("tap play", "wait 0.2");
		Assert.True(Shows("shutterUpper") && Shows("shutterBottom"));
		UntilLoaded();
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(Shows("loadingBanner"));
		Assert.True(GameManager.Instance.storyMode);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void SurvivalChoosesAnUnlockedStage()
	{
		Fresh.Start(("UnlockStages", 2));
		Run("wait 0.1", "tap newGameButton", "wait 0.5", "tap survivalMode", "wait 0.5");
		Assert.Equal(3, GUIMenu.Instance.currentState);
		Assert.Contains("stage1(Clone) (30.0, 0.0, 0.0)", Driver.Screen());
		// The record line has two spaces after "Record:", and a fresh save shows 0.
		Assert.Contains(Driver.Screen(), line => line.Contains("\"Record:  0\""));
		// With UnlockStages at 2, two taps reach a locked stage. selectCharacter then only prints
		// a notice, and the state stays at 3.
		string printed = Run("tap nextStage", "tap nextStage", "tap selectCharacter");
		Assert.Contains("showNotice(LockedStage)", printed);
		Assert.Equal(3, GUIMenu.Instance.currentState);
		Run("tap previousStage", "tap selectCharacter", "wait 0.5");
		Assert.Equal(4, GUIMenu.Instance.currentState);
		Assert.Contains("stage2(Clone) (30.0, 0.0, 0.0)", Driver.Screen());
		Run("tap ducanArea", "tap play");
		UntilLoaded();
		Assert.Equal(2, Application.loadedLevel);
		Assert.True(GameManager.Instance.survivalMode);
		Assert.Same(GameManager.Instance.duncanPlayable, GameManager.Instance.selectedPlayer);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void ExitAsksThePhoneAndYesEnds()
	{
		Fresh.Start();
		string printed = Run("wait 0.1", "key Escape", "answer GameManager OnExitGame no");
		Assert.Contains("showDialog(ExitGame, GameManager, OnExitGame)", printed);
		Assert.False(Application.quitRequested);
		printed = Run("tap exitButton");
		Assert.Contains("showDialog(ExitGame, GameManager, OnExitGame)", printed);
		Assert.False(Driver.Run("answer GameManager OnExitGame yes"));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void ContinueLoadsTheSavedStageAndCharacter()
	{
		// currentCharacter 1 is the save value that selects Duncan's playable.
		Fresh.Start(("currentStage", 3), ("currentCharacter", 1));
		Run("wait 0.1", "tap continueButton");
		UntilLoaded();
		Assert.Equal(3, Application.loadedLevel);
		Assert.True(GameManager.Instance.continued && GameManager.Instance.storyMode);
		Assert.Same(GameManager.Instance.duncanPlayable, GameManager.Instance.selectedPlayer);
		Assert.Equal(0, Engine.ErrorCount);
	}
}
