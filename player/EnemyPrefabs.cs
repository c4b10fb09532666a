// The enemies, the ufo, the professor's plane, the missile, the bosses and stage 4's hands (../shared/SCENES.md).
// Bodies have their pivot at their centre, spawnShiftY above the ground they land on.
using UnityEngine;

public static class EnemyPrefabs
{
	/// <summary>Per enemy type 1..10: hpMax, str, spd, rocketBarPoints, rangeOfSight. Types 2 and 6 cover with a shield,
	/// 8 to 10 shoot.</summary>
	private static readonly float[,] stats = {
		{ 55, 12, 1f, 5, 3 }, { 70, 12, 0.9f, 8, 3 }, { 80, 15, 1f, 10, 3 }, { 100, 20, 0.8f, 12, 3 }, { 70, 14, 1.2f, 10, 3 },
		{ 90, 16, 1f, 14, 3 }, { 80, 18, 1.4f, 15, 3 }, { 50, 6, 1f, 10, 5 }, { 50, 10, 0.9f, 12, 7 }, { 60, 15, 0.8f, 15, 5 } };

	private static readonly string[] projectiles = { "crossbowArrowEnemy", "sniperBulletEnemy", "bazookaRocketEnemy" };

	/// <summary>enemy1..enemy10 (Ufo.enemiesPrefab).</summary>
	public static GameObject[] Enemies(int stage)
	{
		GameObject[] effects = Preload();
		GameObject[] enemies = new GameObject[10];
		for (int i = 0; i < enemies.Length; i++) enemies[i] = Enemy(i + 1, effects);
		return enemies;
	}

	/// <summary>The damage number, life bar and bubble prefabs that enemies and bosses show, under the names the stage's
	/// preloader knows (StageManager.preloadPrefab).</summary>
	public static GameObject[] Preload()
	{
		GameObject damageText = Engine.Prefab("damageText");
		damageText.AddComponent<GUIText>();
		DamageNumbers numbers = damageText.AddComponent<DamageNumbers>();
		numbers.verticalOffsetCenter = 0.4f;
		numbers.verticalOffsetUp = 0.7f;
		numbers.verticalOffsetDown = 0.9f;
		GameObject lifeBar = Art.PrefabModel("enemyLifeBar");
		Art.Model("greenBar", lifeBar.transform, Vector3.zero, 1);
		lifeBar.AddComponent<EnemyLifeBar>();
		GameObject bubble = Art.PrefabModel("enemyBubble");
		bubble.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		bubble.AddComponent<EnemyBubble>();
		return new GameObject[] { damageText, lifeBar, bubble };
	}

	private static GameObject Enemy(int type, GameObject[] effects)
	{
		GameObject enemy = Engine.Prefab("enemy" + type);
		enemy.tag = "Enemy";
		// Not yet on the Enemy layer: Ufo.Spawn's landing moves it there.
		enemy.layer = LayerMask.NameToLayer("EnemyDead");
		enemy.AddComponent<SphereCollider>().radius = 0.32f;
		enemy.AddComponent<Rigidbody>();
		enemy.AddComponent<NavMeshAgent>();
		Art.Clips(enemy, "tpose", "walk", "attack", "heavyAttack", "swordAttack1", "swordAttack2", "gunAttack", "confuse", "sleep");
		// Confuse waits for its clip to reach 99%, so the clip holds its end.
		enemy.animation["confuse"].wrapMode = WrapMode.ClampForever;
		Art.Object("eyesPosition", enemy.transform, new Vector3(0f, 0.15f, 0.3f)).AddComponent<AudioSource>();
		Art.Model("enemy", enemy.transform, Vector3.zero, 2);

		EnemyIA ia = enemy.AddComponent<EnemyIA>();
		ia.hpMax = (int)stats[type - 1, 0];
		ia.str = (int)stats[type - 1, 1];
		ia.spd = stats[type - 1, 2];
		ia.rocketBarPoints = (int)stats[type - 1, 3];
		ia.rangeOfSight = stats[type - 1, 4];
		ia.spawnShiftY = 0.32f;
		ia.patrolToPlayerProb = 0.3f;
		if (type == 2 || type == 6)
		{
			ia.coverAngle = 60f;
			ia.coverDamageMultiplicator = 0.25f;
		}
		ia.damageTextPrefab = effects[0];
		ia.enemyLifeBarPrefab = effects[1];
		ia.enemyBubblePrefab = effects[2];
		ia.accessories = new GameObject[0];
		if (type >= 8)
		{
			// Held in front, so that the shot leaves outside the body's own collider.
			GameObject gun = Art.Model("distanceWeapon", enemy.transform, new Vector3(0.1f, 0f, 0.3f), 1);
			Art.Object("projectilePosition", gun.transform, new Vector3(0f, 0.1f, 0.2f));
			ia.distanceWeapon = gun;
			ia.accessories = new GameObject[] { gun };
			ia.distanceWeaponProjectile = Shot(projectiles[type - 8], type == 10 ? 4f : type == 9 ? 12f : 6f);
			ia.shootError = 0.1f;
			ia.attackLowSpeed = 0.5f;
			ia.attackHighSpeed = 0.7f;
		}
		ia.audioDamageNear = Art.Sounds("enemyDamageNear", 7);
		ia.audioDamageFar = Art.Sounds("enemyDamageFar", 6);
		ia.audioConfuse = Art.Sounds("enemyConfuse", 3);
		ia.audioAlert = Art.Sounds("enemyAlert", 3);
		ia.audioAttack = Art.Sounds("enemyAttack" + type, 1);
		ia.audioDead = Art.Sounds("enemyDead", 5);
		ia.audioFlight = Art.Sounds("enemyFlight", 1);
		return enemy;
	}

	/// <summary>An enemy's or a boss's shot, at that speed.</summary>
	private static GameObject Shot(string name, float speed)
	{
		GameObject shot = ItemPrefabs.Projectile(name);
		shot.GetComponent<Projectile>().speed = speed;
		return shot;
	}

	/// <summary>The smoke a hit ufo or a weakened boss gives off, found again by its clone's name.</summary>
	private static GameObject Smoke()
	{
		GameObject smoke = Engine.Prefab("smokeBoss");
		smoke.AddComponent<ParticleSystem>();
		return smoke;
	}

	/// <summary>Points around a body where smoke starts.</summary>
	private static Transform[] SmokePoints(Transform parent, float height)
	{
		Transform[] points = new Transform[3];
		for (int i = 0; i < points.Length; i++)
			points[i] = Art.Object("smokePoint" + (i + 1), parent, new Vector3(0.4f * (i - 1), height, 0f)).transform;
		return points;
	}

	/// <summary>The ufo: its pivot is its underside, where enemies drop from, below its body's collider, so that its
	/// ray to the ground starts outside it.</summary>
	public static GameObject Ufo(int stage)
	{
		GameObject ufo = Engine.Prefab("ufo");
		ufo.layer = LayerMask.NameToLayer("Ufo");
		GameObject body = Art.Model("saucer", ufo.transform, new Vector3(0f, 0.6f, 0f), 1);
		body.layer = ufo.layer;
		body.AddComponent<SphereCollider>().radius = 0.5f;
		// What the missile homes on (Missile.Fire).
		Art.Object("eyesPosition", ufo.transform, new Vector3(0f, 0.6f, 0f));
		ufo.AddComponent<NavMeshAgent>().speed = 2f;

		Ufo u = ufo.AddComponent<Ufo>();
		u.rotationSpeed = 30f;
		u.smokePoints = SmokePoints(ufo.transform, 0.8f);
		u.smokePrefab = Smoke();
		u.areaBlockerPrefab = Engine.Prefab("areaBlocker");
		u.areaBlockerPrefab.layer = LayerMask.NameToLayer("Atrezo");
		u.areaBlockerPrefab.AddComponent<CapsuleCollider>();
		u.enemiesPrefab = Enemies(stage);
		// Each stage replaces these by the rocket bar's odds (StageManager.SetHits).
		u.enemiesFrequencies = new float[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
		return ufo;
	}

	public static GameObject Aircraft(int stage)
	{
		GameObject plane = Engine.Prefab("Aircraft");
		plane.layer = LayerMask.NameToLayer("Aircraft");
		Art.Model("avionProfesor", plane.transform, Vector3.zero, 1);
		plane.AddComponent<NavMeshAgent>().speed = 2f;
		Professor professor = plane.AddComponent<Professor>();
		professor.itemsPrefab = ItemPrefabs.Items();
		professor.weaponsPrefab = ItemPrefabs.Weapons();
		professor.ufoRocketLauncher = ItemPrefabs.RocketLauncher();
		// Each stage replaces these by the rocket bar's odds (StageManager.SetHits).
		professor.itemsFrequencies = new float[professor.itemsPrefab.Length];
		professor.weaponsFrequencies = new float[professor.weaponsPrefab.Length];
		for (int i = 0; i < professor.itemsFrequencies.Length; i++) professor.itemsFrequencies[i] = 1f;
		for (int i = 0; i < professor.weaponsFrequencies.Length; i++) professor.weaponsFrequencies[i] = 1f;
		return plane;
	}

	/// <summary>The homing missile that the ufo rocket launcher fires (the weapon's "ufoRocket" ammunition).</summary>
	public static GameObject Missile()
	{
		GameObject rocket = Art.PrefabModel("ufoRocket");
		Missile missile = rocket.AddComponent<Missile>();
		missile.rotationSpeed = 4f;
		missile.rotationAccelereation = 2f;
		missile.explosionPrefab = ItemPrefabs.Explosion();
		missile.smokePrefab = Smoke();
		missile.trailMaterial = Art.Material("ufoRocketTrail");
		return rocket;
	}

	/// <summary>Each stage's boss, of the type its stage fights (BossIA.enemyType): 1 shoots one gun, 2 fires bursts from
	/// two, 3 shoots a rocket gun, 4 stays in place and fires the stage's cannons. Its hit colliders, tagged Boss on
	/// the Boss layer, sit two levels below it, three on stage 4.</summary>
	public static GameObject Boss(int stage)
	{
		GameObject boss = Engine.Prefab("boss");
		boss.tag = "Boss";
		boss.layer = LayerMask.NameToLayer("Boss");
		Art.Clips(boss, "idleWalk", "idle", "walk", "tpose", "attack1", "attack2", "attackFan", "attackShoot", "fall", "onGround", "getUp", "laugh");
		// The fan and the getting up are waited on until their clip's end.
		boss.animation["attackFan"].wrapMode = WrapMode.ClampForever;
		boss.animation["getUp"].wrapMode = WrapMode.ClampForever;
		Art.Object("eyesPosition", boss.transform, new Vector3(0f, 0.5f, 0.2f));
		GameObject dummy = Art.Object("physicsDummy", boss.transform);
		dummy.AddComponent<Rigidbody>().isKinematic = true;
		Transform hitParent = stage == 4 ? Art.Object("torso", dummy.transform).transform : dummy.transform;
		GameObject hit = Art.Object("hitCollider", hitParent, new Vector3(0f, 0.5f, 0f));
		hit.tag = "Boss";
		hit.layer = boss.layer;
		hit.AddComponent<SphereCollider>().radius = 0.5f;

		BossIA ia = boss.AddComponent<BossIA>();
		ia.enemyType = stage;
		ia.hpMax = 400 + 200 * stage;
		ia.str = 6 + 2 * stage;
		ia.attackLowSpeed = 0.4f;
		ia.attackHighSpeed = 0.6f;
		// The cannons of stage 4 reach the whole arena.
		ia.rangeOfSight = stage == 4 ? 30f : 8f;
		ia.angleOfSight = 180f;
		ia.attackFarDistance = stage == 4 ? 30f : 4f;
		ia.maxNearAttacksBeforeFall = 5;
		ia.maxBurstBeforeFall = 2;
		ia.shootCoolTime = 5f;
		ia.fallTime = 4f;
		ia.geometry = Art.Model("geometry", boss.transform, Vector3.zero, 1).transform;
		ia.physicsDummy = dummy.transform;
		ia.smokePoints = SmokePoints(boss.transform, 1f);
		ia.smokePrefab = Smoke();
		ia.accessories = new GameObject[0];
		GameObject[] effects = Preload();
		ia.damageTextPrefab = effects[0];
		ia.enemyLifeBarPrefab = effects[1];
		ia.enemyBubblePrefab = effects[2];
		ia.distanceWeaponDamage = 10f;
		ia.shootError = 0.1f;
		ia.distanceWeaponProjectile = stage == 1 ? Shot("sniperBulletEnemy", 12f) : Shot("bazookaRocketBoss" + stage, 5f);
		if (stage == 1 || stage == 3)
		{
			ia.distanceWeapon = Art.Model("distanceWeapon", boss.transform, new Vector3(0.3f, 0.5f, 0.4f), 1);
			Art.Object("projectilePosition", ia.distanceWeapon.transform, new Vector3(0f, 0f, 0.3f));
		}
		if (stage == 2)
		{
			ia.projectilePoints = new GameObject[2];
			for (int i = 0; i < 2; i++)
			{
				GameObject gun = Art.Model("gun" + (i + 1), boss.transform, new Vector3(i == 0 ? -0.4f : 0.4f, 0.5f, 0.4f), 1);
				ia.projectilePoints[i] = Art.Object("projectilePosition", gun.transform, new Vector3(0f, 0f, 0.3f));
			}
		}
		if (stage != 4) boss.AddComponent<NavMeshAgent>();
		return boss;
	}

	/// <summary>Stage 4's two hands (StageManager.addToBossMode).</summary>
	public static GameObject[] Hands()
	{
		return new GameObject[] { Hand("handr"), Hand("handl") };
	}

	private static GameObject Hand(string name)
	{
		GameObject hand = Art.PrefabModel(name);
		Art.Clips(hand, "idle", "floorPalm", "floorPunch", "recoveryFloorPalm", "recoveryFloorPunch");
		hand.AddComponent<Hand>().attackNearDistance = 2.5f;
		return hand;
	}
}
