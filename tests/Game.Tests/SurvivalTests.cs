using System;
using UnityEngine;
using Xunit;
using static Fresh;

/// <summary>Survival as a player plays it from the menu's stage choice: the HUD and its points, the way back to the stage
/// choice, and the records named on the phone.</summary>
[Collection("engine")]
public class SurvivalTests
{
	/// <summary>New Game, Survival: the stage choice, at stage 1.</summary>
	private static void StageChoice()
	{
		Run("wait 0.5", "tap newGameButton", "wait 0.5", "tap survivalMode", "wait 0.5");
	}

	/// <summary>Select character, the character's area (Katy's unless named), Play: stage 1 in survival, once the
	/// shutter has opened.</summary>
	private static void Play(string characterArea = "katyArea")
	{
		Run("tap selectCharacter", "wait 0.5", "tap " + characterArea, "tap play", "wait 4");
	}

	private static void Survival()
	{
		Fresh.Start(("UnlockStages", 1));
		StageChoice();
		Play();
	}

	/// <summary>Runs Katy at the enemy that lands ahead on the right, and strikes with button A until it falls (at most
	/// 12 s); returns the points.</summary>
	private static int KillOne()
	{
		Driver.Run("drag JoystickC1 48 -36 4");
		for (int i = 0; i < 40 && StageManager.Instance.rocketBarPoints == 0; i++) Run("tap buttonA", "wait 0.3");
		return (int)StageManager.Instance.rocketBarPoints;
	}

	/// <summary>Pause, Exit, and the phone's yes: back to the menu; returns what was printed.</summary>
	private static string Exit()
	{
		return Run("tap pauseButton", "tap pauseExit", "answer GameManager OnExitToMenu yes", "wait 2");
	}

	[Fact]
	public void DuncanPlaysWithHisOwnDefaultWeapon()
	{
		Fresh.Start(("UnlockStages", 1));
		StageChoice();
		Play("ducanArea");
		Assert.True(Shows("duncanPlay(Clone)") && Shows("baseballBatHeld(Clone)") && !Shows("umbrellaHeld(Clone)"));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void SurvivalDropsEnemiesAndPickupsByItsOddsAndCountsThePointsOfTheFallen()
	{
		Survival();
		StageManager stage = StageManager.Instance;
		Assert.True(GameManager.Instance.survivalMode && stage.gameModeStory && stage.stage == 1);
		Assert.True(Shows("text pointsCounterText (400, 370) \"0\"") && Shows("JoystickC1") && Shows("katyPlay(Clone)"));
		Assert.Equal(new[] { 16, 4, 4 }, new[] { Ufo.Instance.maxEnemies, Professor.Instance.maxItems, Professor.Instance.maxWeapons });
		int points = KillOne();
		Assert.True(points > 0 && Shows("text pointsCounterText (400, 370) \"" + points + "\""));
		foreach (EnemyIA e in UnityEngine.Object.FindObjectsOfType(typeof(EnemyIA)))
			Assert.NotEqual(0f, Convert.ToSingle(stage.enemiesFrecuenciesSurvival[e.enemyType - 1]));
		foreach (Item item in UnityEngine.Object.FindObjectsOfType(typeof(Item)))
		{
			int weapon = Array.FindIndex(Professor.Instance.weaponsPrefab, p => p.name + "(Clone)" == item.name);
			int other = Array.FindIndex(Professor.Instance.itemsPrefab, p => p.name + "(Clone)" == item.name);
			Assert.NotEqual(0f, Convert.ToSingle(weapon >= 0 ? stage.weaponsFrecuenciesSurvival[weapon] : stage.itemsFrecuenciesSurvival[other]));
		}
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void ThePauseExitReturnsToTheStageChoiceWithTheStagesPoints()
	{
		Survival();
		int points = KillOne();
		string printed = Exit();
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(3, GUIMenu.Instance.currentState);
		Assert.True(Shows("selectCharacter") && Shows("stage1(Clone)") && GameManager.Instance.survivalMode);
		Assert.Equal(new[] { points, 0, 0, 0 }, GameManager.Instance.survivalCurrentPoints);
		Assert.Contains("phone: showInput(NameRecord, GameManager, OnNameRecord)", printed);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void AtDeathABetterScoreTakesThePhonesNameAndStaysTheRecordAfterARestart()
	{
		Survival();
		int points = KillOne();
		string printed = "";
		for (int i = 0; i < 60 && Application.loadedLevel != 0; i++) printed += Run("wait 1");
		printed += Run("wait 2");
		Assert.Equal(3, GUIMenu.Instance.currentState);
		Assert.Contains("phone: showInput(NameRecord, GameManager, OnNameRecord)", printed);
		Run("answer GameManager OnNameRecord Ann");
		string record = "\"Record: Ann " + points + "\"";
		Assert.True(Shows(record));
		PlayerPrefs.Save();
		Driver.Start();
		StageChoice();
		Assert.True(Shows(record));
		// A score no better than the record asks no name and leaves the record.
		Play();
		Assert.DoesNotContain("showInput", Exit());
		Assert.True(Shows(record));
		Assert.Equal(points, GameManager.Instance.survivalRecords[0]);
		Assert.Equal(0, Engine.ErrorCount);
	}
}
