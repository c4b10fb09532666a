// The pickups, the secondary weapons and the explosion (../shared/SCENES.md, "Pickups", "Secondary weapons", "Effects").
using UnityEngine;

public static class ItemPrefabs
{
	/// <summary>The 16 items the plane drops (Professor.itemsPrefab).</summary>
	public static GameObject[] Items()
	{
		string[] names = { "apple", "burger", "chicken", "chocolat", "clock", "dumbbell", "glove", "helmet", "hourglass", "icecream", "muffin",
			"pie", "roller", "shoe", "watermelon", "wingedShoe" };
		GameObject[] items = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++) items[i] = Pickup(names[i], "Item");
		return items;
	}

	/// <summary>The 18 weapons the plane drops (Professor.weaponsPrefab): 14 main weapons, then bombs, mine, spring, decoy.</summary>
	public static GameObject[] Weapons()
	{
		string[] names = { "umbrella", "baseballBat", "swordWood", "sword", "katana", "shovel", "guitar", "hammerWood", "hammer", "mace",
			"crossbow", "sniper", "gatling", "bazooka", "bombs", "mine", "spring", "decoy" };
		GameObject[] weapons = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++) weapons[i] = Pickup(names[i], "Weapon");
		return weapons;
	}

	/// <summary>The ufo rocket launcher the plane leaves at the heliport.</summary>
	public static GameObject RocketLauncher()
	{
		return Pickup("ufoRocketLauncher", "Weapon");
	}

	/// <summary>A pickup: Item.Action picks its effect by the clone's name and its kind by the tag.</summary>
	private static GameObject Pickup(string name, string tag)
	{
		GameObject pickup = Art.PrefabModel(name);
		pickup.tag = tag;
		pickup.layer = LayerMask.NameToLayer("Item");
		SphereCollider trigger = pickup.AddComponent<SphereCollider>();
		trigger.isTrigger = true;
		trigger.radius = 0.3f;
		Item item = pickup.AddComponent<Item>();
		item.itemPlaneEffectPrefab = Art.PrefabModel("itemPlane");
		item.itemPlaneEffectPrefab.transform.localScale = new Vector3(0f, 1f, 0f);
		item.maxScaleSize = 0.5f;
		item.scaleTime = 0.3f;
		item.audioGet = Art.Sounds(name + "Get", 1);
		return pickup;
	}

	/// <summary>What Weapon.AttackSecondary drops, by secondary weapon id: 0 bomb, 1 spring, 2 decoy, 3 mine.</summary>
	public static GameObject Secondary(int id)
	{
		if (id == 0)
		{
			// Explosions set off other bombs they see, by the name bomb(Clone) on the Weapon layer, along a line 0.2
			// above the ground.
			GameObject bomb = Placed("bomb", "Weapon", 0.15f);
			Smoke(bomb, 2.25f);
			Bomb b = bomb.AddComponent<Bomb>();
			b.damage = 60f;
			b.radius = 3f;
			b.explosionPrefab = Explosion();
			return bomb;
		}
		if (id == 1)
		{
			GameObject spring = Placed("springArmed", "Weapon", 0f);
			Art.Clips(Art.Model("springBase", spring.transform, Vector3.zero, 1), "compressed", "release");
			spring.AddComponent<Spring>();
			return spring;
		}
		if (id == 2)
		{
			// Enemies are lured to the WeaponStrange layer when their line of sight to it meets its tag first.
			GameObject decoy = Placed("decoyArmed", "WeaponStrange", 0.35f);
			Smoke(decoy, 4.5f);
			Dummy dummy = decoy.AddComponent<Dummy>();
			dummy.damage = 40f;
			dummy.radius = 2f;
			dummy.explosionPrefab = Explosion();
			return decoy;
		}
		GameObject mine = Placed("mineArmed", "Weapon", 0f);
		Mine m = mine.AddComponent<Mine>();
		m.damage = 60f;
		m.radius = 3f;
		m.explosionPrefab = Explosion();
		return mine;
	}

	/// <summary>A secondary weapon set on the ground, with a body of that radius round its foot (none at 0): the lines
	/// to it end at its pivot or 0.2 above.</summary>
	private static GameObject Placed(string name, string tagAndLayer, float radius)
	{
		GameObject go = Art.PrefabModel(name);
		go.tag = tagAndLayer;
		go.layer = LayerMask.NameToLayer(tagAndLayer);
		if (radius > 0f)
		{
			SphereCollider body = go.AddComponent<SphereCollider>();
			body.radius = radius;
			body.center = new Vector3(0f, radius * 0.5f, 0f);
		}
		return go;
	}

	/// <summary>The smoke whose duration times the bomb and the decoy.</summary>
	private static void Smoke(GameObject parent, float duration)
	{
		Art.Object("smoke", parent.transform).AddComponent<ParticleSystem>().duration = duration;
	}

	/// <summary>A projectile that Projectile's hit code knows by name; rockets explode and sound in flight.</summary>
	public static GameObject Projectile(string name)
	{
		GameObject shot = Art.PrefabModel(name);
		Projectile projectile = shot.AddComponent<Projectile>();
		projectile.trailMaterial = Art.Material(name + "Trail");
		if (name.Contains("Rocket"))
		{
			shot.AddComponent<AudioSource>().clip = Art.Sound(name);
			projectile.explosionPrefab = Explosion();
		}
		return shot;
	}

	public static GameObject Explosion()
	{
		GameObject explosion = Engine.Prefab("explosion");
		explosion.AddComponent<ParticleSystem>();
		explosion.AddComponent<AudioSource>();
		Explosion e = explosion.AddComponent<Explosion>();
		for (int i = 0; i < e.audioExplosions.Length; i++) e.audioExplosions[i] = Art.Sound("explosion" + i);
		return explosion;
	}
}
