using System;
using UnityEngine;
using Xunit;

/// <summary>The player in play: a saved story game continued from the menu into stage 1, played with the HUD's joystick
/// and buttons.</summary>
[Collection("engine")]
public class PlayTests
{
	/// <summary>Continues at stage 1 (at the boss from progress 3) holding that weapon, once the shutter has opened.</summary>
	private static GameObject Play(int weapon, int progress = 0)
	{
		Fresh.Start(("currentStage", 1), ("seenCinematic", 1), ("UnlockStages", 1), ("currentWeapon", weapon), ("currentProgress", progress));
		Driver.Run("wait 0.5");
		Driver.Run("tap continueButton");
		Driver.Run("wait 3");
		return GameObject.Find("katyPlay(Clone)");
	}

	/// <summary>A finger put on the named control and moved by dx, dy; it stays down.</summary>
	private static void Press(string name, float dx, float dy)
	{
		Rect r = GameObject.Find(name).guiTexture.GetScreenRect();
		Touch touch = new Touch { position = new Vector2(r.x + r.width / 2f, r.y + r.height / 2f), phase = TouchPhase.Began, tapCount = 1 };
		Input.SetTouches(touch);
		Engine.Step();
		touch.position += new Vector2(dx, dy);
		touch.phase = TouchPhase.Moved;
		Input.SetTouches(touch);
		Engine.Step();
	}

	/// <summary>The finger kept still for that many frames.</summary>
	private static void Keep(int frames)
	{
		Touch touch = Input.GetTouch(0);
		touch.phase = TouchPhase.Stationary;
		Input.SetTouches(touch);
		for (int i = 0; i < frames; i++) Engine.Step();
	}

	private static void Release()
	{
		Touch touch = Input.GetTouch(0);
		touch.phase = TouchPhase.Ended;
		Input.SetTouches(touch);
		Engine.Step();
		Input.SetTouches();
	}

	/// <summary>An enemy of type 1 landed there, as the ufo lands them.</summary>
	private static EnemyIA Enemy(Vector3 ground)
	{
		GameObject prefab = Ufo.Instance.enemiesPrefab[0];
		GameObject enemy = (GameObject)UnityEngine.Object.Instantiate(prefab, ground + Vector3.up * prefab.GetComponent<EnemyIA>().spawnShiftY, Quaternion.identity);
		EnemyIA ia = enemy.GetComponent<EnemyIA>();
		ia.StartCoroutine(ia.SpawnConfigurationOff(0));
		return ia;
	}

	/// <summary>Walks Katy onto one of the plane's pickups lying a step ahead.</summary>
	private static void Take(GameObject pickup, GameObject katy)
	{
		UnityEngine.Object.Instantiate(pickup, katy.transform.position + new Vector3(0f, 0.26f, 0.8f), Quaternion.identity);
		Press("JoystickC1", 0f, 30f);
		Keep(10);
		Release();
		Engine.Step();
	}

	private static bool Shows(string line)
	{
		return Array.Exists(Driver.Screen(), shown => shown.StartsWith(line));
	}

	private static CharacterState State { get { return MIRODEX_Animator.Instance.State; } }

	[Fact]
	public void JoystickWalksThenRunsAndTheCameraFollowsSeeingThroughProps()
	{
		GameObject katy = Play(0);
		Transform look = katy.transform.Find("targetLookAt");
		GameObject wall = Art.Model("wall", null, look.position + new Vector3(0f, 2f, -2.9f), 1);
		wall.layer = LayerMask.NameToLayer("Atrezo");
		wall.AddComponent<BoxCollider>();
		Driver.Run("wait 0.5");
		Assert.NotNull(wall.GetComponent<AlphaManager>());
		Assert.True(wall.renderer.material.color.a < 0.5f);
		Vector3 start = katy.transform.position;
		Press("JoystickC1", 0f, 12f);
		Keep(8);
		Assert.Equal(CharacterState.Walking, State);
		Assert.True(katy.animation.IsPlaying("WalkLight"));
		Release();
		Press("JoystickC1", 40f, 0f);
		Keep(20);
		Assert.Equal(CharacterState.Running, State);
		Assert.True(katy.animation.IsPlaying("RunLight"));
		Release();
		Driver.Run("wait 1");
		Assert.True(katy.transform.position.z > start.z && katy.transform.position.x > start.x + 0.5f);
		Assert.True(Vector3.Angle(katy.transform.forward, Vector3.right) < 1f);
		Assert.True((Camera.main.transform.position - look.position - new Vector3(0f, 4.01f, -5.73f)).magnitude < 0.05f);
		Assert.Null(wall.GetComponent<AlphaManager>());
		Assert.True(wall.renderer.material.color.a > 0.99f);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void AKnobMovedInsideTheJoysticksDeadZoneLeavesKatyStill()
	{
		GameObject katy = Play(0);
		GameObject.Find("JoystickC1").GetComponent<JoystickC1>().deadZone = new Vector2(0.5f, 0.5f);
		Vector3 start = katy.transform.position;
		Press("JoystickC1", 0f, 12f);
		Keep(8);
		Assert.Equal(CharacterState.Idle, State);
		Assert.Equal(start, katy.transform.position);
	}

	[Fact]
	public void ButtonASwingsAsTheWeaponDoesHittingOnceASwing()
	{
		// Umbrella: three queued swings of 10, 12 and 20 (strength 10).
		GameObject katy = Play(0);
		EnemyIA enemy = Enemy(katy.transform.position + Vector3.forward * 0.6f);
		Driver.Run("tap buttonA");
		Driver.Run("tap buttonA");
		Driver.Run("wait 0.5");
		Assert.Equal(CharacterState.Attacking, State);
		Assert.Equal(45, enemy.hp);
		Driver.Run("wait 0.3");
		Assert.Equal(CharacterState.Attacking2, State);
		Driver.Run("tap buttonA");
		Driver.Run("wait 1.2");
		Assert.Equal(CharacterState.Idle, State);
		Assert.Equal(13, enemy.hp);
		// Shovel: one heavy swing of 40; a tap during it starts nothing.
		katy = Play(5);
		enemy = Enemy(katy.transform.position + Vector3.forward * 0.8f);
		Driver.Run("tap buttonA");
		Assert.True(katy.animation.IsPlaying("Attack1Heavy"));
		Driver.Run("wait 0.3");
		Driver.Run("tap buttonA");
		Driver.Run("wait 1");
		Assert.Equal(CharacterState.Idle, State);
		Assert.Equal(15, enemy.hp);
		// Crossbow: aimed at the nearest enemy, an arrow of 5.
		katy = Play(10);
		enemy = Enemy(katy.transform.position + new Vector3(0.5f, 0f, 2f));
		enemy.transform.rotation = Quaternion.LookRotation(Vector3.back);
		Driver.Run("wait 0.5");
		Vector3 aim = enemy.transform.position - katy.transform.position;
		Assert.True(Vector3.Angle(katy.transform.forward, new Vector3(aim.x, 0f, aim.z)) < 10f);
		Driver.Run("tap buttonA");
		Driver.Run("wait 0.1");
		Assert.True(Shows("crossbowArrow(Clone)"));
		Driver.Run("wait 0.5");
		Assert.Equal(50, enemy.hp);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void TheDamageNumbersOfTwoSwingsEachFadeOutAndGo()
	{
		GameObject katy = Play(0);
		EnemyIA enemy = Enemy(katy.transform.position + Vector3.forward * 0.6f);
		Driver.Run("tap buttonA");
		Driver.Run("tap buttonA");
		Driver.Run("wait 2");
		Assert.Equal(33, enemy.hp);
		Assert.False(Shows("text damageText(Clone)"));
	}

	[Fact]
	public void HoldingButtonAChargesAndReleasingAttacksCharged()
	{
		// Umbrella: the charge bar fills over 2 s after the first swing, then glows; the release swings all round for 50.
		GameObject katy = Play(0);
		Press("buttonA", 0f, 0f);
		Keep(45);
		Assert.True(MIRODEX_Animator.Instance.charging);
		float filled = GUIManager.Instance.chargeBar.barPercentage;
		Assert.True(filled > 0f && filled < 100f);
		Keep(50);
		Assert.True(MIRODEX_Animator.Instance.charged);
		Assert.Equal(new Color(0.8f, 0.8f, 0.8f, 0.5f), GUIManager.Instance.chargeBar.barFill.texture.color);
		EnemyIA front = Enemy(katy.transform.position + new Vector3(0.1f, 0f, 0.55f));
		EnemyIA back = Enemy(katy.transform.position + new Vector3(0.1f, 0f, -0.55f));
		Release();
		Assert.Equal(CharacterState.AttackingCharge, State);
		Driver.Run("wait 1");
		Assert.Equal(5, front.hp);
		Assert.Equal(5, back.hp);
		Assert.Equal(0f, GUIManager.Instance.chargeBar.barPercentage);
		// Crossbow: the charged release is a burst of arrows of 10.
		katy = Play(10);
		Press("buttonA", 0f, 0f);
		Keep(100);
		EnemyIA target = Enemy(katy.transform.position + Vector3.forward * 2.5f);
		Release();
		Driver.Run("wait 1");
		Assert.Equal(CharacterState.AttackingCharge, State);
		Assert.True(target.hp <= 35);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void WalkingOntoPickupsTakesThem()
	{
		GameObject katy = Play(0);
		Professor plane = Professor.Instance;
		PlayerStats.Instance.hp = 40;
		Take(plane.itemsPrefab[1], katy);
		Assert.Equal(90, PlayerStats.Instance.hp);
		Assert.Equal(90f, GUIManager.Instance.lifeBar.barPercentage);
		Take(plane.itemsPrefab[5], katy);
		Take(plane.itemsPrefab[6], katy);
		Assert.Equal(25f, PlayerStats.Instance.str);
		Take(plane.itemsPrefab[7], katy);
		Assert.True(PlayerStats.Instance.defense);
		Assert.True(Shows("helmetWorn(Clone)"));
		Take(plane.itemsPrefab[13], katy);
		Assert.Equal(1.875f, MIRODEX_Motor.Instance.moveSpeed);
		Take(plane.itemsPrefab[4], katy);
		Assert.Equal(0.5f, Time.timeScale);
		Take(plane.weaponsPrefab[3], katy);
		Assert.Equal(3, Weapon.Instance.activeWeaponID);
		Assert.True(Shows("swordHeld(Clone)") && !Shows("umbrellaHeld(Clone)"));
		EnemyIA enemy = Enemy(katy.transform.position + new Vector3(-1.5f, 0f, 1.5f));
		Take(plane.weaponsPrefab[11], katy);
		Assert.Equal(11, Weapon.Instance.activeWeaponID);
		Assert.True(Shows("laser(Clone)") && Shows("sniperBullet(Clone)"));
		Driver.Run("wait 0.5");
		Vector3 aim = enemy.transform.position - katy.transform.position;
		Assert.True(Vector3.Angle(katy.transform.forward, new Vector3(aim.x, 0f, aim.z)) < 10f);
		// From one gun to another the aim keeps one laser.
		Take(plane.weaponsPrefab[10], katy);
		Assert.Equal(10, Weapon.Instance.activeWeaponID);
		Assert.Single(Array.FindAll(Driver.Screen(), shown => shown.StartsWith("laser(Clone)")));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void APickupLandingOnKatysHeadIsTakenOnce()
	{
		GameObject katy = Play(0);
		PlayerStats.Instance.hp = 40;
		int items = Professor.Instance.items;
		UnityEngine.Object.Instantiate(Professor.Instance.itemsPrefab[0], katy.transform.position + Vector3.up * 0.9f, Quaternion.identity);
		Driver.Run("wait 2");
		Assert.Equal(45, PlayerStats.Instance.hp);
		Assert.Equal(items - 1, Professor.Instance.items);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void ButtonBDropsTheHeldBombsWhichGoOffTogether()
	{
		GameObject katy = Play(0);
		Take(Professor.Instance.weaponsPrefab[14], katy);
		Assert.Contains("text secondaryCounterText (762, 216) \"3\"", Driver.Screen());
		Assert.True(Shows("texture buttonB [672, 126, 112 x 112] bombsButton"));
		Driver.Run("tap buttonB");
		Assert.Contains("text secondaryCounterText (762, 216) \"2\"", Driver.Screen());
		Press("JoystickC1", 30f, 0f);
		Keep(10);
		Release();
		Driver.Run("tap buttonB");
		Assert.Equal(2, Array.FindAll(Driver.Screen(), shown => shown.StartsWith("bomb(Clone)")).Length);
		Press("JoystickC1", -30f, 0f);
		Keep(40);
		Release();
		Driver.Run("tap buttonB");
		Assert.True(Shows("texture buttonB [672, 126, 112 x 112] secondaryNullButton") && !Shows("text secondaryCounterText"));
		EnemyIA enemy = Enemy(katy.transform.position + new Vector3(1f, 0f, 1f));
		// The first bomb's blast, 3 s after it was dropped, sets off the second one at once, and that one the third.
		Driver.Run("wait 0.8");
		Assert.Equal(3, Array.FindAll(Driver.Screen(), shown => shown.StartsWith("bomb(Clone)")).Length);
		Driver.Run("wait 0.3");
		Assert.False(Shows("bomb(Clone)"));
		Assert.True(enemy.hp < 0);
		Assert.Equal(0, Engine.ErrorCount);
	}

	/// <summary>Drops the held secondary weapon, walks away out of its blast (forward or back), and returns where it lies.</summary>
	private static Vector3 Drop(string name, float dy, int frames)
	{
		Driver.Run("tap buttonB");
		Vector3 at = GameObject.Find(name + "(Clone)").transform.position;
		Press("JoystickC1", 0f, dy);
		Keep(frames);
		Release();
		return at;
	}

	[Fact]
	public void MineSpringAndDecoyWaitForEnemies()
	{
		GameObject katy = Play(0);
		Professor plane = Professor.Instance;
		// The mine goes off under an enemy.
		Take(plane.weaponsPrefab[15], katy);
		EnemyIA enemy = Enemy(Drop("mineArmed", 30f, 60));
		Driver.Run("wait 0.1");
		Assert.False(Shows("mineArmed(Clone)"));
		Assert.True(enemy.hp < 10);
		// The spring throws an enemy up with a hit of 10.
		Take(plane.weaponsPrefab[16], katy);
		enemy = Enemy(Drop("springArmed", 30f, 60));
		Driver.Run("wait 0.3");
		Assert.True(enemy.transform.position.y > 1.5f);
		Assert.Equal(45, enemy.hp);
		// The decoy lures an enemy that has not seen Katy, then blows up by it.
		Take(plane.weaponsPrefab[17], katy);
		Vector3 decoy = Drop("decoyArmed", -30f, 60);
		enemy = Enemy(decoy + Vector3.forward * 2f);
		enemy.transform.rotation = Quaternion.LookRotation(Vector3.back);
		Driver.Run("wait 1");
		Assert.Equal(EnemyState.MovingToObjectLove, enemy.State);
		Driver.Run("wait 4");
		Assert.False(Shows("decoyArmed(Clone)"));
		Assert.True(enemy.hp < 55);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void EnemyHitsHurtAndDeathRespawnsAsTheModeSays()
	{
		// Story: with the helmet on, an enemy's hit of 12 takes 6, shown on the life bar; at 0 Katy dies, then comes
		// back whole at the start, with the rocket bar back at the last third it had reached.
		GameObject katy = Play(0);
		Take(Professor.Instance.itemsPrefab[7], katy);
		StageManager.Instance.AddRocketBar(80);
		EnemyIA enemy = Enemy(katy.transform.position + Vector3.forward * 0.7f);
		enemy.transform.rotation = Quaternion.LookRotation(Vector3.back);
		for (int i = 0; i < 90 && PlayerStats.Instance.hp == 100; i++) Engine.Step();
		Assert.Equal(94, PlayerStats.Instance.hp);
		Assert.Equal(94f, GUIManager.Instance.lifeBar.barPercentage);
		Assert.Equal(CharacterState.Damaging, State);
		Assert.True(katy.animation.IsPlaying("Damage"));
		PlayerStats.Instance.hp = 5;
		Driver.Run("wait 2");
		Assert.Equal(CharacterState.Dead, State);
		Assert.True(katy.animation.IsPlaying("DeadBack") || katy.animation.IsPlaying("DeadFront"));
		Driver.Run("wait 4");
		GameObject again = GameObject.Find("katyPlay(Clone)");
		Assert.True(again != katy && again.transform.position == new Vector3(0f, 0f, -2f));
		Assert.Equal(CharacterState.Idle, State);
		Assert.Equal(100f, GUIManager.Instance.lifeBar.barPercentage);
		Assert.Equal(0.333f * 150f, StageManager.Instance.rocketBarPoints);
		// Boss fight: a deadly hit brings Katy back in the arena, the boss still there.
		katy = Play(0, 3);
		PlayerStats.Instance.Damage(100, katy.transform.position + Vector3.forward);
		Driver.Run("wait 5");
		again = GameObject.Find("katyPlay(Clone)");
		Assert.True(again != katy && again.transform.position == new Vector3(0f, 0f, -3f));
		Assert.Equal(100, PlayerStats.Instance.hp);
		Assert.True(StageManager.Instance.gameModeBoss && GameObject.Find("boss") != null);
		Assert.Equal(0, Engine.ErrorCount);
	}
}
