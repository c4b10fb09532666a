// The scene builders' shared parts: blank placeholder art (no real textures, sounds or models exist here),
// plain objects, GUI elements and the game's layout records with the objects they need.
using UnityEngine;

public static class Art
{
	public static Texture Texture(string name) { return new Texture(name); }
	public static AudioClip Sound(string name) { return new AudioClip(name, 1f); }
	public static Font Font(string name) { return new Font(name); }
	public static Material Material(string name) { Material m = new Material(Shader.Find("Mobile/Unlit (Supports Lightmap)")); m.name = name; return m; }

	/// <summary>A scene object, or a prefab's part when the parent is a prefab.</summary>
	public static GameObject Object(string name, Transform parent)
	{
		return Object(name, parent, Vector3.zero);
	}

	public static GameObject Object(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = parent != null && Engine.IsPrefab(parent.gameObject) ? Engine.Prefab(name) : new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>An object with a renderer, as the models are: a blank material for each slot.</summary>
	public static GameObject Model(string name, Transform parent, Vector3 localPosition, int materials)
	{
		GameObject go = Object(name, parent, localPosition);
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.materials = new Material[materials];
		for (int i = 0; i < materials; i++) r.materials[i] = Material(name + i);
		return go;
	}

	/// <summary>A prefab with a renderer, as the models are.</summary>
	public static GameObject PrefabModel(string name)
	{
		GameObject go = Engine.Prefab(name);
		go.AddComponent<MeshRenderer>().material = Material(name);
		return go;
	}

	/// <summary>An AudioClipPlus array as the game's scripts play them: every entry set.</summary>
	public static AudioClipPlus[] Sounds(string name, int count)
	{
		AudioClipPlus[] sounds = new AudioClipPlus[count];
		for (int i = 0; i < count; i++) sounds[i] = new AudioClipPlus { audio = Sound(name + i) };
		return sounds;
	}

	/// <summary>Animation clips by name; clips whose name says idle, walk, run or talk loop.</summary>
	public static Animation Clips(GameObject go, params string[] names)
	{
		Animation a = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string n in names)
		{
			string l = n.ToLower();
			bool loop = l.Contains("idle") || l.Contains("walk") || l.Contains("run") || l.Contains("talk");
			a.AddClip(new AnimationClip(n, 1f, loop ? WrapMode.Loop : WrapMode.Once), n);
		}
		a.playAutomatically = false;
		return a;
	}

	/// <summary>A GUITexture placed by its pixel inset (the layout code sizes it), hidden until the game shows it.</summary>
	public static GUITexture GuiTexture(string name, Transform parent, bool active)
	{
		GameObject go = Object(name, parent);
		go.transform.localScale = Vector3.zero;
		GUITexture t = go.AddComponent<GUITexture>();
		t.texture = Texture(name);
		t.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		go.active = active;
		return t;
	}

	public static GUIText GuiText(string name, Transform parent, bool active)
	{
		GameObject go = Object(name, parent);
		GUIText t = go.AddComponent<GUIText>();
		t.material = Material(name);
		go.active = active;
		return t;
	}

	/// <summary>A layout record with its texture and the anchor, position and border records it reads.</summary>
	public static TextureGUI TextureGUI(string name, Transform parent, bool active, float width, float height, bool square, float marginX, float marginY)
	{
		TextureGUI tg = new TextureGUI(width, height, square, marginX, marginY, false);
		tg.texture = GuiTexture(name, parent, active);
		tg.screenAnchorPoint = new ScreenAnchor();
		tg.textureRelativePosition = new TextureAnchor();
		tg.border = new Borders();
		return tg;
	}

	/// <summary>A layout record placed on the screen: the point <paramref name="at"/> of the texture sits at the same
	/// point of the screen, moved by the margins.</summary>
	public static TextureGUI TextureGUI(string name, Transform parent, bool active, float width, float height, TextureGUI.Point at, float marginX, float marginY)
	{
		TextureGUI tg = TextureGUI(name, parent, active, width, height, false, marginX, marginY);
		tg.textureAnchorPoint = at;
		tg.screenAnchorPoint.anchorPoint = (ScreenAnchor.Point)at;
		return tg;
	}

	/// <summary>A layout record placed against another: the point <paramref name="at"/> of the texture sits at the same
	/// point of <paramref name="on"/>, sized and moved by fractions of it.</summary>
	public static TextureGUI TextureGUI(string name, Transform parent, bool active, float width, float height, bool square, TextureGUI on, TextureGUI.Point at, float marginX, float marginY)
	{
		TextureGUI tg = TextureGUI(name, parent, active, width, height, square, marginX, marginY);
		tg.textureAnchorPoint = at;
		tg.textureRelativePosition.texture = on.texture;
		tg.textureRelativePosition.textureAnchorPoint = (TextureAnchor.Point)at;
		tg.sizeRelativeTexture = true;
		tg.marginRelativeTexture = true;
		return tg;
	}

	public static FontCustom FontCustom(string name)
	{
		FontCustom f = new FontCustom();
		f.font = Font(name);
		f.material = Material(name);
		return f;
	}
}
