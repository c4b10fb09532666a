// The playable characters' prefabs (../shared/SCENES.md, "Player prefab").
using UnityEngine;

/// <summary>
/// Builds each playable character as a prefab; the menu scene calls Build once per character and
/// keeps the results on the GameManager.
/// </summary>
public static class CharacterPrefab
{
	/// <summary>The weapons by id, as Weapon.Awake orders them: 0-4 light, 5-9 heavy, 10-14 guns.</summary>
	private static readonly string[] weaponNames = { "umbrella", "baseballBat", "swordWood", "sword", "katana", "shovel", "guitar",
		"hammerWood", "hammer", "mace", "crossbow", "sniper", "gatling", "bazooka", "ufoRocketLauncher" };

	/// <summary>The prefab of a playable character: 0 Katy, 1 Duncan.</summary>
	public static GameObject Build(string name, int character)
	{
		// Only 0 selects Katy's art, and any other value falls to Duncan's.
		string art = character == 0 ? "katy" : "duncan";
		GameObject player = Engine.Prefab(name);
		player.tag = "Player";
		player.layer = LayerMask.NameToLayer("Player");
		player.AddComponent<MeshRenderer>().material = Art.Material(art);
		// The capsule is 0.8 high with its centre 0.4 up, so it spans y 0 to 0.8 and its foot sits
		// at the prefab's pivot.
		CharacterController controller = player.AddComponent<CharacterController>();
		controller.radius = 0.2f;
		controller.height = 0.8f;
		controller.center = new Vector3(0f, 0.4f, 0f);
		player.AddComponent<NavMeshAgent>();
		Art.Clips(player, "IdleLight", "IdleChargeLight", "IdleHeavy", "IdleGun", "WalkLight", "WalkChargedLight", "WalkHeavy", "WalkGun",
			"RunLight", "RunGun", "Attack1Light", "Attack2Light", "Attack3Light", "Attack1Heavy", "AttackChargeLight", "AttackChargeHeavy",
			"ChargeLight", "ChargeHeavy", "AttackGun", "Damage", "DeadBack", "DeadBackHeadCycle", "DeadFront");
		// The animator ends attacks, charges and damage once their clip's normalizedTime passes 1, and plays the
		// dead loop while DeadBack still plays: those clips hold their last frame.
		foreach (AnimationState clip in player.animation)
			if (clip.wrapMode == WrapMode.Once) clip.wrapMode = WrapMode.ClampForever;
		Art.Object("audioGO", player.transform).AddComponent<AudioSource>();
		Art.Object("targetLookAt", player.transform, new Vector3(0f, 0.6f, 0f));
		Transform hand = Art.Object("hand", player.transform, new Vector3(0.15f, 0.4f, 0.1f)).transform;

		player.AddComponent<MIRODEX_Controller>();
		player.AddComponent<MIRODEX_Motor>();
		MIRODEX_Animator animator = player.AddComponent<MIRODEX_Animator>();
		// Names carry the character's art prefix, so Katy's light set is katyLight0 to katyLight5,
		// while crossbow and shoot sounds are shared by both characters.
		animator.audioLight = Art.Sounds(art + "Light", 6);
		animator.audioHeavy = Art.Sounds(art + "Heavy", 6);
		animator.audioCrossbow = Art.Sounds("crossbow", 3);
		animator.audioShoot = Art.Sounds("shoot", 4);
		animator.audioDamage = Art.Sounds(art + "Damage", 3);

		PlayerStats stats = player.AddComponent<PlayerStats>();
		stats.helmetPrefab = Art.PrefabModel("helmetWorn");
		stats.headBone = Art.Object("head", player.transform, new Vector3(0f, 0.7f, 0f));

		Weapon weapon = player.AddComponent<Weapon>();
		weapon.bone = hand;
		// The character index doubles as the starting weapon id: Katy starts with id 0 (umbrella),
		// Duncan with id 1 (baseballBat).
		weapon.defaultWeapon = character;
		// This array must list the weapons in the same order as weaponNames, since the loop below
		// names each model by the same index; both hold 15 entries.
		WeaponStats[] byId = { weapon.umbrella, weapon.baseballBat, weapon.swordWood, weapon.sword, weapon.katana, weapon.shovel,
			weapon.guitar, weapon.hammerWood, weapon.hammer, weapon.mace, weapon.crossbow, weapon.sniper, weapon.gatling, weapon.bazooka,
			weapon.ufoRocketLauncher };
		for (int i = 0; i < byId.Length; i++)
		{
			GameObject model = Art.PrefabModel(weaponNames[i] + "Held");
			// Guns get a shot origin 0.3 ahead of the model, and every other weapon gets a trail
			// that starts disabled.
			if (byId[i].type == Type.Gun) Art.Object("projectilePosition", model.transform, new Vector3(0f, 0.1f, 0.3f));
			else Art.Object("trail", model.transform).AddComponent<TrailRenderer>().enabled = false;
			byId[i].prefab = model;
		}
		weapon.crossbow.amunitionPrefab = ItemPrefabs.Projectile("crossbowArrow");
		weapon.sniper.amunitionPrefab = ItemPrefabs.Projectile("sniperBullet");
		// The gatling reuses the sniper's projectile prefab rather than a separate one.
		weapon.gatling.amunitionPrefab = weapon.sniper.amunitionPrefab;
		weapon.bazooka.amunitionPrefab = ItemPrefabs.Projectile("bazookaRocket");
		// The rocket launcher's ammunition is the enemies' homing missile, not a plain projectile.
		weapon.ufoRocketLauncher.amunitionPrefab = EnemyPrefabs.Missile();
		weapon.lineRendererGO = Engine.Prefab("laser");
		weapon.lineRendererGO.AddComponent<LineRenderer>().material = Art.Material("laser");

		// Secondary weapon ids as Item.Action gives them: bombs 0, spring 1, decoy 2, mine 3.
		string[] secondary = { "bombs", "spring", "decoy", "mine" };
		// The array is sized from the names, so index i is the secondary id and matches the prefab
		// that ItemPrefabs.Secondary(i) returns.
		weapon.secondaryWeapons = new WeaponStats2[secondary.Length];
		for (int i = 0; i < secondary.Length; i++)
		{
			weapon.secondaryWeapons[i] = new WeaponStats2(secondary[i], 3);
			weapon.secondaryWeapons[i].prefab = ItemPrefabs.Secondary(i);
			weapon.secondaryWeapons[i].buttonTexture = Art.Texture(secondary[i] + "Button");
		}
		weapon.secondaryWeaponNullTexture = Art.Texture("secondaryNullButton");
		weapon.audioSecondaryDrop = Art.Sounds("secondaryDrop", 1);
		return player;
	}
}
