/*
 * Checks that survival records and unlocked stages written to PlayerPrefs are read back correctly:
 * one test saves points and a name, flushes PlayerPrefs and restarts, and the other checks a
 * record and then answers the phone's name prompt before reading the stored name array.
 */
using UnityEngine;
using Xunit;

/// <summary>What a save leaves: the unlocks and the survival records, read back by GameManager.Awake.</summary>
[Collection("engine")]
public class SaveTests
{
	[Fact]
	public void AwakeReadsTheUnlocksAndRecordsASaveLeft()
	{
		Fresh.Start(("UnlockStages", 2));
		GameManager.Instance.survivalCurrentPoints[1] = 120;
		GameManager.Instance.currentName = "Bo";
		GameManager.Instance.GenerateAndSaveRecords();
		// Flushes the prefs before Driver.Start, so Awake reads what was written.
		PlayerPrefs.Save();
		Driver.Start();
		Assert.Equal(2, GameManager.Instance.unlockStages);
		// Only stage index 1 scored, so the other three records stay zero.
		Assert.Equal(new[] { 0, 120, 0, 0 }, GameManager.Instance.survivalRecords);
		Assert.Equal("Bo", GameManager.Instance.survivalRecordsName[1]);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void ThePhonesNameEndsInTheRecords()
	{
		Fresh.Start(("UnlockStages", 1));
		GameManager.Instance.survivalCurrentPoints[0] = 40;
		GameManager.Instance.CheckRecords();
		// Answers the phone's OnNameRecord prompt with "Ann".
		Driver.Run("answer GameManager OnNameRecord Ann");
		Assert.Equal(40, GameManager.Instance.survivalRecords[0]);
		Assert.Equal("Ann", PlayerPrefsX.GetStringArray("survivalRecordsName")[0]);
		Assert.Equal(0, Engine.ErrorCount);
	}
}
