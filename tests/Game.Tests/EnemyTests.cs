/*
 * Checks enemies, the ufo that drops them, the plane's pickups, the rocket launcher and the stage
 * 1 and stage 4 bosses in a story game resumed from a save. Every test begins with Continue, which
 * writes the save as PlayerPrefs ints, taps continue on the main menu and waits out the load. The
 * tests then advance frames through Driver.Run commands or Engine.Step and read state from the
 * game's Instance singletons and from Driver.Screen lines. Every test ends by requiring
 * Engine.ErrorCount to be 0. The "engine" collection keeps these tests from running alongside the
 * other classes that share the same static engine.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class EnemyTests
{
	/// <summary>Continues a saved story game with Katy at that stage, ufo hits (3: the boss) and weapon.</summary>
	private static void Continue(int stage, int progress, int weapon)
	{
		// The prefs go into a fresh file before the player starts, so the menu finds a save and
		// offers continueButton. The 1 s wait lets the menu appear, and the 6 s wait lets stage
		// play begin.
		Fresh.Start(("currentStage", stage), ("seenCinematic", 1), ("currentProgress", progress), ("currentCharacter", 0),
			("currentWeapon", weapon), ("UnlockStages", stage));
		Driver.Run("wait 1");
		Driver.Run("tap continueButton");
		Driver.Run("wait 6");
	}

	private static EnemyIA[] Enemies()
	{
		return (EnemyIA[])UnityEngine.Object.FindObjectsOfType(typeof(EnemyIA));
	}

	private static int NearestWaypoint(Vector3 p)
	{
		GameObject[] waypoints = GameObject.FindGameObjectsWithTag("Waypoints");
		// Distance is measured to the point projected onto the ground (y set to 0), so an enemy's
		// height above a waypoint does not change the result. The return value is an index into
		// this call's waypoint array, and First throws if no waypoint exists.
		return Enumerable.Range(0, waypoints.Length).OrderBy(i => (waypoints[i].transform.position - new Vector3(p.x, 0f, p.z)).magnitude).First();
	}

	[Fact]
	public void UfoDropsItsEnemiesAtTheLeastCrowdedWaypointsAndASpecialOneAtABarThreshold()
	{
		Continue(1, 0, 0);
		Driver.Run("wait 10");
		Assert.Equal(UfoState.Patrolling, Ufo.Instance.State);
		Assert.Equal(3, Ufo.Instance.enemies);
		Assert.All(Enemies(), e => Assert.Equal("Enemy", LayerMask.LayerToName(e.gameObject.layer)));

		// A quarter of the first bar (150 points) asks for a special enemy: bigger, stronger, at the empty waypoint.
		StageManager.Instance.AddRocketBar(40);
		// 40 points is just past a quarter of the 150-point bar (37.5), which is the threshold
		// that calls the special enemy.
		Driver.Run("wait 8");
		// Single fails unless exactly one enemy is marked special.
		EnemyIA special = Enemies().Single(e => e.special);
		Assert.Equal(2.5f, special.transform.localScale.x);
		Assert.NotEqual(EnemyState.Spawning, special.State);
		Assert.Equal(4, Ufo.Instance.enemies);
		// Four enemies nearest four different waypoints means no two were dropped at the same
		// waypoint.
		Assert.Equal(4, Enemies().Select(e => NearestWaypoint(e.transform.position)).Distinct().Count());
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void AUfoOverALedgeWithNoGroundBelowDropsItsEnemyAtAWaypoint()
	{
		Continue(1, 0, 0);
		Driver.Run("wait 10");
		// A rooftop tagged Scenario, not on its layer, off the ground's edge, with the ufo above it.
		GameObject roof = Art.Model("roof", null, new Vector3(25f, 0f, 0f), 1);
		roof.tag = "Scenario";
		roof.AddComponent<BoxCollider>();
		Ufo ufo = Ufo.Instance;
		ufo.transform.position = new Vector3(25f, 2f, 0f);
		// The spawn is started directly with the first enemy prefab and spawn index 0, so it does
		// not wait for the ufo's own schedule.
		ufo.StartCoroutine(ufo.Spawn(ufo.enemiesPrefab[0], 0));
		Driver.Run("wait 8");
		// The count going from 3 to 4 shows that the drop finished even with no ground under the
		// ufo.
		Assert.Equal(4, ufo.enemies);
		Assert.Equal(UfoState.Patrolling, ufo.State);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void AGunnerShootsThePlayerTakesItsHitsAndItsDeathFillsTheRocketBar()
	{
		Continue(1, 0, 3);
		Driver.Run("wait 1");
		Driver.Run("drag JoystickC1 -80 -66 2");
		Driver.Run("drag JoystickC1 -80 -66 2");
		EnemyIA gunner = Enemies().First(e => e.enemyType == 8);
		Assert.Equal(EnemyState.Attacking, gunner.State);
		Assert.True(PlayerStats.Instance.hp < 100);

		Vector3 before = gunner.transform.position;
		bool shown = false, knocked = false;
		// At most 8 swings are made, and the loop stops as soon as rocketBarPoints leaves 0, which
		// happens when the gunner's death is counted.
		for (int i = 0; i < 8 && StageManager.Instance.rocketBarPoints == 0; i++)
		{
			Driver.Run("tap buttonA");
			Driver.Run("wait 0.3");
			string[] screen = Driver.Screen();
			// Both the damage number and the enemy life bar must be on the same screen at once for
			// the hit to count as shown.
			shown |= screen.Any(l => l.StartsWith("text damageText(Clone)")) && screen.Any(l => l.StartsWith("enemyLifeBar(Clone)"));
			// The null check covers the gunner being destroyed mid-loop. Moving more than 0.1 from
			// its first position counts as knockback.
			knocked |= gunner != null && (gunner.transform.position - before).magnitude > 0.1f;
		}
		Assert.True(shown && knocked);
		Assert.Equal(EnemyState.Dead, gunner.State);
		// A single kill is worth 10 points on the rocket bar.
		Assert.Equal(10f, StageManager.Instance.rocketBarPoints);
		Assert.Equal(0, Engine.ErrorCount);
	}

	/// <summary>Whether the plane's current odds give that pickup a chance (they are running totals).</summary>
	private static bool HasOdds(GameObject[] prefabs, float[] totals, string clone)
	{
		// Pickups in the scene are matched to prefabs by the clone's name; a name with no match
		// gives -1 and so false.
		int i = System.Array.FindIndex(prefabs, p => p.name + "(Clone)" == clone);
		// Because totals are running totals, a pickup's own share is its total minus the one
		// before it (0 before the first). For example, with totals 0.2, 0.2, 0.5, index 1 has no
		// chance and index 2 has 0.3.
		return i >= 0 && totals[i] > (i == 0 ? 0f : totals[i - 1]);
	}

	[Fact]
	public void PlaneDropsPickupsByTheStageOddsAndLeavesTheLauncherAtTheHeliportAtAFullBar()
	{
		Continue(1, 0, 0);
		Driver.Run("wait 10");
		Professor plane = Professor.Instance;
		GameObject[] items = GameObject.FindGameObjectsWithTag("Item"), weapons = GameObject.FindGameObjectsWithTag("Weapon");
		// The plane's own counts must match the pickups actually lying in the scene under each
		// tag.
		Assert.Equal(plane.items, items.Length);
		Assert.Equal(plane.weapons, weapons.Length);
		Assert.NotEmpty(items.Concat(weapons));
		Assert.All(items, i => Assert.True(HasOdds(plane.itemsPrefab, plane.itemsFrequencies, i.name)));
		Assert.All(weapons, w => Assert.True(HasOdds(plane.weaponsPrefab, plane.weaponsFrequencies, w.name)));

		// 150 points fills the first bar. The launcher must then be within 0.01 of the heliport
		// horizontally and below y 1, that is, set down on it.
		StageManager.Instance.AddRocketBar(150);
		Driver.Run("tap fowardButton");
		Driver.Run("wait 3");
		Vector3 launcher = GameObject.Find("ufoRocketLauncher(Clone)").transform.position, heliport = GameObject.Find("heliport").transform.position;
		Assert.True(new Vector2(launcher.x - heliport.x, launcher.z - heliport.z).magnitude < 0.01f && launcher.y < 1f);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void TheLaunchersMissileHitsTheUfoAndItsLastHitIsSavedAndStartsTheBossCinematic()
	{
		// Progress 2 means the ufo has already taken two hits. The 300 points fill the bar so the
		// launcher can be used.
		Continue(1, 2, 0);
		StageManager.Instance.AddRocketBar(300);
		Driver.Run("tap fowardButton");
		Driver.Run("drag JoystickC1 -80 22 2");
		Driver.Run("drag JoystickC1 -80 22 2");
		Assert.Equal(14, Weapon.Instance.activeWeaponID);
		Driver.Run("tap buttonA");
		Driver.Run("wait 2");
		// The third hit is written to currentProgress right away. Progress 3 is also the value
		// Continue uses to start at the boss.
		Assert.Equal(3, Ufo.Instance.hits);
		Assert.Equal(3, PlayerPrefs.GetInt("currentProgress"));
		Driver.Run("wait 3");
		Assert.Equal(1, StageManager.Instance.currentCinematic);
		Assert.Contains(Driver.Screen(), l => l.StartsWith("text dialogueText") && l.Contains("UFO is fuming"));
		Assert.Equal(0, Engine.ErrorCount);
	}

	/// <summary>The width on the screen of the GUITexture named so.</summary>
	private static float Width(string name)
	{
		string shown = Driver.Screen().First(l => l.StartsWith("texture " + name + " "));
		// The width is the third comma-separated field, read up to the 'x'. For example, "texture
		// play [656, 24, 120 x 48] playColor" gives " 120 ", and float.Parse ignores the
		// surrounding spaces, yielding 120.
		return float.Parse(shown.Split(',')[2].Split('x')[0]);
	}

	[Fact]
	public void TheBossSwingsFansFallsGetsUpSmokesAndItsDeathEndsTheStage()
	{
		Continue(1, 3, 9);
		BossIA boss = (BossIA)UnityEngine.Object.FindObjectsOfType(typeof(BossIA)).Single();
		float full = Width("bossLifeBarFill"), half = 0f;
		List<BossState> states = new List<BossState>();
		bool fanned = false, smoked = false;
		// The loop runs for at most 300 rounds and stops once the boss object is destroyed, which
		// makes it compare equal to null.
		for (int i = 0; i < 300 && boss != null; i++)
		{
			// The player strikes while the boss lies on the ground, and once it is back on its feet.
			if (boss.State == BossState.Falling || states.Contains(BossState.Recovering)) Driver.Run("tap buttonA");
			else Driver.Run("wait 0.1");
			if (boss == null) break;
			fanned |= boss.animation.IsPlaying("attackFan");
			// The width is sampled only when hp equals hpMax / 2 exactly (integer division). If
			// that value is never hit, half stays 0 and the later check fails.
			if (boss.hp == boss.hpMax / 2) half = Width("bossLifeBarFill");
			// Only changes of state are appended, so the list keeps each run of one state once, in
			// order.
			if (states.Count == 0 || states[states.Count - 1] != boss.State) states.Add(boss.State);
			// Below three quarters of its life, its last smoke point smokes.
			smoked |= boss.State != BossState.Dead && boss.hp < boss.hpMax * 3 / 4 && boss.smokePoints[2].FindChild("smokeBoss(Clone)") != null;
		}
		Assert.True(fanned && smoked && System.Math.Abs(half - full / 2) < 2f);
		// Distinct keeps first occurrences in their original order, so the boss must reach these
		// four states in exactly this sequence.
		Assert.Equal(new[] { BossState.AttackingNear, BossState.Falling, BossState.Recovering, BossState.Dead },
			states.Where(s => s != BossState.Searching && s != BossState.Pursuing).Distinct());
		Driver.Run("wait 5");
		Assert.Equal(2, StageManager.Instance.currentCinematic);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void Stage4sBossFiresTheCannonsAndLaughsWhileItsHandsStrikeTheNearPlayer()
	{
		Continue(4, 3, 9);
		BossIA boss = (BossIA)UnityEngine.Object.FindObjectsOfType(typeof(BossIA)).Single();
		// The right hand is told apart from the other hand by its clone name.
		Hand hand = ((Hand[])UnityEngine.Object.FindObjectsOfType(typeof(Hand))).Single(h => h.name == "handr(Clone)");
		HashSet<BossState> states = new HashSet<BossState>();
		bool fired = false;
		// The player walks up to the right hand.
		for (int i = 0; i < 16; i++)
		{
			Driver.Run("drag JoystickC1 -48 64 1");
			states.Add(boss.State);
			fired |= GameObject.Find("bazookaRocketBoss4(Clone)") != null;
		}
		// Over all 16 drags, the boss must have been seen both attacking from far and laughing,
		// and a cannon rocket must have been seen at least once.
		Assert.True(fired && states.Contains(BossState.AttackingFar) && states.Contains(BossState.Laugh));
		Assert.Equal(HandState.AttackingNear, hand.State);
		Assert.True(PlayerStats.Instance.hp < 100);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void Stage4sBossLaughsInFullAfterDamageCutItsLastLaughShort()
	{
		Continue(4, 3, 9);
		BossIA boss = (BossIA)UnityEngine.Object.FindObjectsOfType(typeof(BossIA)).Single();
		// At the stub's 1/30 s frame step, 900 steps give the boss up to 30 s to start laughing.
		for (int i = 0; i < 900 && boss.State != BossState.Laugh; i++) Engine.Step();
		// A third of its life lost while laughing ends the laugh.
		boss.Damage(boss.hpMax / 3, boss.transform.position, 0f);
		Driver.Run("wait 0.5");
		Assert.NotEqual(BossState.Laugh, boss.State);
		// Waiting for the next laugh and then 2 s more checks that, without new damage, that laugh
		// runs on instead of being cut short.
		for (int i = 0; i < 900 && boss.State != BossState.Laugh; i++) Engine.Step();
		Driver.Run("wait 2");
		Assert.Equal(BossState.Laugh, boss.State);
		Assert.Equal(0, Engine.ErrorCount);
	}
}
