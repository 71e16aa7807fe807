using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The scene builders' tools: objects, components with placeholder art in their empty inspector
/// fields, prefabs, and rects.
/// </summary>
public static class Kit
{
	public static GameObject Obj(string name, Transform parent = null, string tag = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		if (tag != null) go.tag = tag;
		return go;
	}

	public static GameObject Obj(string name, Transform parent, Vector3 localPosition, string tag = null)
	{
		GameObject go = Obj(name, parent, tag);
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>Adds a component and puts placeholder art in its empty texture, style, sound and material fields.</summary>
	public static T Add<T>(GameObject go) where T : Component
	{
		T c = go.AddComponent<T>();
		Fill(c);
		return c;
	}

	public static T Add<T>(GameObject go, Action<T> setup) where T : Component
	{
		T c = Add<T>(go);
		setup(c);
		return c;
	}

	static void Fill(object c)
	{
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				if (f.GetValue(c) != null) continue;
				object v = Placeholder(f.FieldType, t.Name + "." + f.Name);
				if (v != null) f.SetValue(c, v);
			}
		}
	}

	static object Placeholder(Type type, string name)
	{
		if (type == typeof(Texture) || type == typeof(Texture2D)) return Tex(name);
		if (type == typeof(GUIStyle)) return new GUIStyle { name = name, fontSize = 24 };
		if (type == typeof(AudioClip)) return new AudioClip { name = name };
		if (type == typeof(Material)) return new Material(Shader.Find("Diffuse")) { name = name };
		if (type == typeof(Shader)) return Shader.Find(name);
		if (type == typeof(Mesh)) return new Mesh { name = name };
		return null;
	}

	public static Texture2D Tex(string name) => new Texture2D(64, 64) { name = name };

	public static Texture2D[] Texs(string name, int count)
	{
		var r = new Texture2D[count];
		for (int i = 0; i < count; i++) r[i] = Tex(name + i);
		return r;
	}

	/// <summary>Builds a prefab: its objects are assets (no lifecycle) until instantiated.</summary>
	public static GameObject Prefab(string name, Action<GameObject> build)
	{
		bool was = PlayerLoop.BuildingAssets;
		PlayerLoop.BuildingAssets = true;
		try
		{
			GameObject go = Obj(name);
			build(go);
			return go;
		}
		finally { PlayerLoop.BuildingAssets = was; }
	}

	public static Rect R(float x, float y, float w, float h) => new Rect(x, y, w, h);

	/// <summary>count rects of size w × h in a row from (x, y), gap apart.</summary>
	public static Rect[] Row(int count, float x, float y, float w, float h, float gap)
	{
		var r = new Rect[count];
		for (int i = 0; i < count; i++) r[i] = new Rect(x + i * (w + gap), y, w, h);
		return r;
	}

	/// <summary>count rects of size w × h in a column from (x, y), gap apart.</summary>
	public static Rect[] Column(int count, float x, float y, float w, float h, float gap)
	{
		var r = new Rect[count];
		for (int i = 0; i < count; i++) r[i] = new Rect(x, y + i * (h + gap), w, h);
		return r;
	}

	public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
	{
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = size;
		c.isTrigger = trigger;
		return c;
	}

	public static Animation Anim(GameObject go, params string[] clips)
	{
		Animation a = go.AddComponent<Animation>();
		foreach (string c in clips) a.AddClip(c, 1f);
		return a;
	}
}
