/*
 * Plays the stages through the engine harness by scripted taps, key presses, phone answers and
 * waits, each test starting from a fresh save seeded with key and value pairs. NewStory reaches
 * stage 1 through the menu, and Continue reaches a given stage from a seeded save. PageThrough
 * then advances dialogue, and the tests check the managers' flags, the objects shown, the saved
 * PlayerPrefs and Engine.ErrorCount. The class is in the "engine" xUnit collection, so xUnit never
 * runs its tests in parallel with other tests in that collection.
 */
using System;
using UnityEngine;
using Xunit;
using static Fresh;

/// <summary>The stages (scenes 1 to 4) as a player reaches them from the menu: the intro, the advice, the pause, the
/// saves and Continue, and the end of the story.</summary>
[Collection("engine")]
public class StageTests
{
	/// <summary>New Game, Story, Katy, Play: stage 1 loads and its camera moves play up to the dialogue.</summary>
	private static void NewStory()
	{
		// The closing 7 second wait lets stage 1's camera moves finish, so the first dialogue page
		// is showing when the caller asserts.
		Run("wait 1", "tap newGameButton", "wait 1", "tap storyMode", "wait 1", "tap katyArea", "wait 1", "tap play", "wait 7");
	}

	/// <summary>Continue from the menu with this save; the stage's own start runs.</summary>
	private static void Continue(int stage, int seenCinematic, int progress)
	{
		// These pairs are the save keys the tests later read back with PlayerPrefs; character 1
		// comes back as duncanPlay(Clone) and weapon 7 as activeWeaponID 7.
		Fresh.Start(("currentStage", stage), ("seenCinematic", seenCinematic), ("currentProgress", progress), ("currentCharacter", 1),
			("currentWeapon", 7), ("UnlockStages", 3));
		Run("wait 1", "tap continueButton", "wait 8");
	}

	/// <summary>Taps the forward button page by page until the dialogue ends; returns the number of pages.</summary>
	private static int PageThrough()
	{
		int pages = 0;
		// The cap of 60 taps keeps the loop finite if the dialogue never closes.
		for (int i = 0; i < 60 && GUIManager.Instance.displayingDialogue; i++)
		{
			// A page counts only while the forward button's texture shows, so taps made while it
			// is hidden add nothing.
			if (Shows("texture fowardButton")) pages++;
			Run("tap fowardButton", "wait 0.5");
		}
		return pages;
	}

	[Fact]
	public void NewStoryPlaysTheIntroThenStartsPlay()
	{
		Fresh.Start(("UnlockStages", 3));
		NewStory();
		Assert.True(Shows("\"Hello Katy! \"") && Shows("texture dialoguePortrait [24, 46, 118 x 118] duncanPortrait"));
		Run("tap fowardButton", "tap fowardButton", "tap fowardButton", "tap fowardButton", "wait 2");
		// Line 4: the professor's plane comes down to the heliport, and its move ends there.
		CinematicActions plane = GameObject.Find("avionProfesorCinematics").GetComponent<CinematicActions>();
		Assert.False(plane.movingPlane);
		// The plane must stop within 0.02 units of the heliport point (-4, 0.05, -0.9).
		Assert.True(Vector3.Distance(plane.transform.position, new Vector3(-4f, 0.05f, -0.9f)) < 0.02f);
		// After the four earlier taps, exactly five more pages remain.
		Assert.Equal(5, PageThrough());
		Run("wait 4");
		Assert.True(StageManager.Instance.gameModeStory && !GameManager.Instance.showingAdvice);
		foreach (string shown in new[] { "lifeBarFill", "rocketBarFill", "JoystickC1", "buttonA", "buttonB", "pauseButton", "katyPlay(Clone)" })
			Assert.True(Shows(shown), shown);
		// Starting a new story leaves the seeded unlock count of 3 unchanged.
		Assert.Equal(3, PlayerPrefs.GetInt("UnlockStages"));
		Assert.Equal(0, Engine.ErrorCount);
	}

	/// <summary>The ufo's flight in stage 1's boss cinematic ends at its target, and a level flight moves.</summary>
	[Fact]
	public void TheUfosCinematicFlightsEndAtTheirTarget()
	{
		Continue(1, 0, 0);
		StageManager.Instance.SetUfoCinematics(new Vector3(6f, 3f, 1.3f), new Vector3(0f, 0f, 30f));
		CinematicActions ufo = GameObject.Find("ufoCinematics").GetComponent<CinematicActions>();
		ufo.StartCoroutine(ufo.MoveUfoTo(new Vector3(0f, 0f, 1f), 9, 9, 5));
		Run("wait 2");
		// The expected end is the target plus 5 units along (-6, -3, -0.3); that vector's length
		// is about 6.715, so the end is about (-4.47, -2.23, 0.78), checked within 1 unit.
		Vector3 end = new Vector3(0f, 0f, 1f) + new Vector3(-6f, -3f, -0.3f).normalized * 5f;
		Assert.False(ufo.movingPlane);
		Assert.True(Vector3.Distance(ufo.transform.position, end) < 1f);
		ufo.StartCoroutine(ufo.MoveUfoTo2(end + new Vector3(4f, 0f, 0f), 9, 0, 0));
		Run("wait 1");
		// The level flight aims 4 units further along x and must cover more than 3.5 of them.
		Assert.True(!ufo.movingPlane && ufo.transform.position.x - end.x > 3.5f);
	}

	/// <summary>Turns to 0 that come from the high side end: stage 4's boss cinematic turns the actors to 360, and the
	/// searchlight swings back from 330.</summary>
	[Fact]
	public void TurnsToZeroFromTheHighSideEnd()
	{
		Continue(4, 1, 2);
		// As the ufo's third hit starts it; its line 2 turns Katy from 340 to 360.
		StageManager.Instance.StartCoroutine(StageManager.Instance.StartBossCinematic());
		Run("wait 4", "tap fowardButton", "wait 2", "tap fowardButton", "wait 2");
		Assert.False(GameObject.Find("katyCinematics").GetComponent<CinematicActions>().rotating);
		RotatePingPong searchlight = GameObject.Find("searchlight").GetComponent<RotatePingPong>();
		// Setting the searchlight to 330 makes its swing back toward 0 come from the high side,
		// and the 15 second wait gives that swing time to end.
		searchlight.transform.rotation = Quaternion.Euler(0f, 330f, 0f);
		Run("wait 15");
		Assert.False(searchlight.yRotating);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void TheIntroSpeaksSpanishWhenLangSaysSpanish()
	{
		// The old value is kept so the finally block can restore it even when an assertion fails,
		// and later tests read the original LANG.
		string lang = Environment.GetEnvironmentVariable("LANG");
		Environment.SetEnvironmentVariable("LANG", "es_ES.UTF-8");
		try
		{
			Fresh.Start(("UnlockStages", 3));
			NewStory();
			Assert.True(Shows("\"¡Hola Katy! \""));
		}
		finally
		{
			Environment.SetEnvironmentVariable("LANG", lang);
		}
	}

	[Fact]
	public void TheFirstAdviceStopsTimeAndHidesTheControlsUntilItsLastPage()
	{
		Fresh.Start();
		NewStory();
		PageThrough();
		Run("wait 4");
		Assert.True(GameManager.Instance.showingAdvice && Shows("Press the red button"));
		Assert.False(Shows("JoystickC1") || Shows("buttonA"));
		// Over a 1 second wait Time.time must move by less than 0.001, which shows the advice has
		// stopped time.
		float time = Time.time;
		Run("wait 1");
		Assert.True(Time.time - time < 0.001f);
		PageThrough();
		// After the advice's last page, time runs again at scale 1.
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Shows("JoystickC1") && Shows("buttonA") && !Shows("buttonBackground"));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void PauseStopsTimeAndMusicAndExitSavesAndReturnsToTheMenu()
	{
		Fresh.Start(("UnlockStages", 3));
		NewStory();
		PageThrough();
		Run("wait 4", "tap pauseButton");
		Assert.True(GameManager.Instance.pause && Time.timeScale < 0.001f && Shows("pauseResume") && Shows("pauseExit"));
		Assert.False(StageManager.Instance.audioSource.isPlaying);
		Run("tap pauseResume");
		Assert.True(!GameManager.Instance.pause && Time.timeScale == 1f && StageManager.Instance.audioSource.isPlaying);
		Assert.False(Shows("pauseResume"));
		// Escape opens the pause, and Exit prints a phone dialog request instead of leaving at
		// once.
		string printed = Run("key Escape", "tap pauseExit");
		Assert.True(GameManager.Instance.pause && printed.Contains("phone: showDialog(ExitToMenu, GameManager, OnExitToMenu)"));
		// Answering yes to that dialog loads scene 0, the menu, where Continue now shows.
		Run("answer GameManager OnExitToMenu yes", "wait 2");
		Assert.Equal(0, Application.loadedLevel);
		Assert.True(Shows("continueButton"));
		// The exit saved stage 1 with its intro already seen.
		Assert.Equal(1, PlayerPrefs.GetInt("currentStage"));
		Assert.Equal(1, PlayerPrefs.GetInt("seenCinematic"));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void ContinueResumesTheBossWithTheSavedCharacterAndWeaponAndSavesThemAgain()
	{
		Continue(2, 1, 3);
		Assert.Equal(2, Application.loadedLevel);
		Assert.True(StageManager.Instance.gameModeBoss && Shows("bossLifeBarFill") && Shows("duncanPlay(Clone)"));
		Assert.Equal(7, Weapon.Instance.activeWeaponID);
		Run("key Escape", "tap pauseExit", "answer GameManager OnExitToMenu yes", "wait 2");
		// ConvertAll calls PlayerPrefs.GetInt on each key in order, and the values must equal the
		// seed Continue(2, 1, 3) wrote: stage 2, seen 1, progress 3, character 1, weapon 7.
		Assert.Equal(new[] { 2, 1, 3, 1, 7 }, Array.ConvertAll(new[] { "currentStage", "seenCinematic", "currentProgress", "currentCharacter", "currentWeapon" }, PlayerPrefs.GetInt));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void ContinueResumesTheStoryWithTheUfoHitsSaved()
	{
		Continue(3, 1, 2);
		Assert.True(StageManager.Instance.gameModeStory && Shows("duncanPlay(Clone)"));
		// The saved progress of 2 comes back as two ufo hits.
		Assert.Equal(2, Ufo.Instance.hits);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Theory]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	public void EachStagePlaysItsIntroThenItsStory(int stage)
	{
		// A seenCinematic of 0 makes the stage play its intro before the story.
		Continue(stage, 0, 0);
		Assert.Equal(stage, StageManager.Instance.stage);
		Assert.True(PageThrough() >= 6);
		Run("wait 4");
		Assert.True(StageManager.Instance.gameModeStory && Shows("lifeBarFill"));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Theory]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	public void TheBossEndLeadsToTheNextStageAndStage4sToTheMenuWithEverySurvivalStageUnlocked(int stage)
	{
		// A progress of 3 with the intro seen starts the boss fight, as the Continue boss test
		// shows.
		Continue(stage, 1, 3);
		BossIA boss = GameObject.Find("boss").GetComponent<BossIA>();
		// Damage of 100000 is meant to end the boss at once, so its end cinematic runs.
		boss.Damage(100000, boss.transform.position, 0f);
		Run("wait 8");
		Assert.Equal(2, StageManager.Instance.currentCinematic);
		PageThrough();
		Run("wait 3");
		// For example, stage 2 loads scene 3, while stage 4 loads scene 0 and raises UnlockStages
		// from 3 to 4.
		Assert.Equal(stage == 4 ? 0 : stage + 1, Application.loadedLevel);
		Assert.Equal(stage == 4 ? 4 : 3, PlayerPrefs.GetInt("UnlockStages"));
		Assert.Equal(0, Engine.ErrorCount);
	}
}
