// Stand-in for the Unity engine's runtime (UnityEngine): frames, time, touch, scenes, Resources, PlayerPrefs.
// Engine is the host's side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
	// An Invoke, or a coroutine when it has a routine.
	internal class Timer { public MonoBehaviour owner; public string name; public IEnumerator routine; public float at; }

	const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	internal static readonly List<GameObject> objects = new();
	internal static readonly List<Timer> timers = new();
	static readonly Dictionary<(Type, string), MethodInfo> _methods = new();
	static HashSet<(Collider, Collider)> _touching = new();
	static bool _building;

	// Sounds, vibrations and Debug.Log lines.
	public static readonly List<string> reports = new();

	// Awake runs once the whole scene is built.
	public static void LoadScene(Action build)
	{
		_building = true;
		build();
		_building = false;
		Time.timeSinceLevelLoad = 0;
		Array.ForEach(Find<Component>(), Wake);
	}

	// Takes a built object out of the scene as a prefab, for Resources.Load under the path given.
	public static T Prefab<T>(T asset, string path = null) where T : Object
	{
		if (path != null)
			Resources.assets[path] = asset;
		if (((asset as GameObject) ?? (asset as Component)?.gameObject) is GameObject go)
			foreach (Transform t in Tree(go.transform))
				objects.Remove(t.gameObject);
		return asset;
	}

	// Inactive ones included.
	public static T[] Find<T>() where T : class => objects.SelectMany(o => o.components).OfType<T>().ToArray();

	// The touch starts in the next frame.
	public static void Press(float x)
	{
		Input.down = !Input.held;
		Input.held = true;
		Input.mousePosition = new Vector3(x, 0, 0);
	}

	public static void Release() => Input.held = false;

	public static void SendPause(bool paused)
	{
		foreach (MonoBehaviour c in Find<MonoBehaviour>().Where(Alive))
			Call(c, "OnApplicationPause", paused);
	}

	// One frame: overlaps, Start, Update, then the Invokes and coroutines that are due.
	public static void Step(float seconds = 1 / 60f)
	{
		// The frame length is fixed, 1/60 s unless another is passed, then scaled by timeScale.
		// Unity measures each frame's real time.
		Time.deltaTime = seconds * Time.timeScale;
		Time.time += Time.deltaTime;
		Time.timeSinceLevelLoad += Time.deltaTime;
		Collide();
		MonoBehaviour[] live = Find<MonoBehaviour>().Where(Alive).ToArray();
		foreach (MonoBehaviour c in live.Where(c => !c.started && Alive(c)))
		{
			c.started = true;
			Call(c, "Start");
		}
		foreach (MonoBehaviour c in live.Where(c => c.started && Alive(c)))
			Call(c, "Update");
		// Coroutines end with their object's deactivation, Invokes only with its destruction.
		timers.RemoveAll(t => t.owner.destroyed || t.routine != null && !t.owner.gameObject.activeInHierarchy);
		foreach (Timer t in timers.ToArray().Where(t => Time.time > t.at && timers.Contains(t)))
			if (t.routine != null)
				Resume(t);
			else if (timers.Remove(t))
				Call(t.owner, t.name);
		Input.down = false;
	}

	// A fresh start for a test.
	public static void Reset()
	{
		Unload(true);
		timers.Clear();
		reports.Clear();
		Time.timeScale = 1;
	}

	static bool Alive(Behaviour c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;
	static IEnumerable<Transform> Tree(Transform t) => t.children.ToArray().SelectMany(Tree).Append(t);

	internal static void Unload(bool all = false)
	{
		while (objects.FirstOrDefault(o => o.transform.parent == null && (all || !o.kept)) is GameObject root)
			Destroy(root);
		Time.timeSinceLevelLoad = 0;
	}

	internal static Component Add(GameObject go, Component c)
	{
		c.gameObject = go;
		go.components.Add(c);
		if (!_building)
			Wake(c);
		return c;
	}

	static void Wake(Component c)
	{
		if (c.awoken)
			return;
		c.awoken = true;
		Call(c, "Awake");
	}

	internal static MethodInfo Method(Type type, string name)
	{
		if (_methods.TryGetValue((type, name), out MethodInfo method))
			return method;
		for (Type t = type; t != null && method == null; t = t.BaseType)
			method = t.GetMethod(name, ALL);
		return _methods[(type, name)] = method;
	}

	// A message by name, on the component's type or a base type, private ones included.
	internal static void Call(Component c, string name, object arg = null)
	{
		MethodInfo method = Method(c.GetType(), name);
		method?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { arg }, null);
	}

	// Runs at once up to its first yield, as in Unity.
	internal static void Start(MonoBehaviour owner, IEnumerator routine, string name)
	{
		timers.Add(new Timer { owner = owner, name = name, routine = routine });
		Resume(timers[^1]);
	}

	static void Resume(Timer t)
	{
		if (t.routine.MoveNext())
			t.at = Time.time + ((t.routine.Current as WaitForSeconds)?.seconds ?? 0);
		else
			timers.Remove(t);
	}

	// Both objects hear when their colliders start to overlap in the play plane.
	static void Collide()
	{
		Collider[] all = Find<Collider>().Where(c => c.gameObject.activeInHierarchy).ToArray();
		Vector3[] at = all.Select(c => c.transform.position).ToArray();
		var touching = new HashSet<(Collider, Collider)>();
		for (int i = 0; i < all.Length; i++)
			for (int j = i + 1; j < all.Length; j++)
				if (Math.Pow(at[i].x - at[j].x, 2) + Math.Pow(at[i].y - at[j].y, 2) < Math.Pow(all[i].radius + all[j].radius, 2))
					touching.Add((all[i], all[j]));
		// Any two overlapping active colliders get OnTriggerEnter here, with z ignored. Unity also
		// needs one trigger collider and a Rigidbody on one of the objects.
		foreach ((Collider a, Collider b) in touching.Except(_touching))
			if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
			{
				a.SendMessage("OnTriggerEnter", b);
				b.SendMessage("OnTriggerEnter", a);
			}
		_touching = touching;
	}

	// The scripts destroy only whole objects.
	internal static void Destroy(GameObject go)
	{
		if (go == null)
			return;
		go.transform.SetParent(null);
		foreach (Transform t in Tree(go.transform))
		{
			objects.Remove(t.gameObject);
			t.gameObject.destroyed = true;
			t.gameObject.components.ForEach(Kill);
		}
	}

	static void Kill(Component c)
	{
		if (c.awoken)
			Call(c, "OnDestroy");
		c.destroyed = true;
	}

	// References inside the copy point into the copy.
	internal static Object Clone(Object original)
	{
		var map = new Dictionary<Object, Object>();
		GameObject source = (original as Component)?.gameObject ?? (GameObject)original;
		CloneTree(source, null, map).name = source.name + "(Clone)";
		Component[] copies = map.Values.OfType<Component>().ToArray();
		foreach (Component c in copies)
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(ALL))
					f.SetValue(c, Remap(f.GetValue(c), map));
		if (!_building)
			Array.ForEach(copies, Wake);
		return map[original];
	}

	static object Remap(object value, Dictionary<Object, Object> map)
	{
		if (value is Object[] array)
		{
			var copies = (Object[])array.Clone();
			for (int i = 0; i < copies.Length; i++)
				copies[i] = (Object)Remap(copies[i], map);
			return copies;
		}
		return value is Object o && map.TryGetValue(o, out Object copy) ? copy : value;
	}

	static readonly MethodInfo _memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

	static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
	{
		var copy = new GameObject(source.name) { tag = source.tag, active = source.active };
		copy.transform.localPosition = source.transform.localPosition;
		copy.transform.localRotation = source.transform.localRotation;
		copy.transform.SetParent(parent);
		map[source] = copy;
		map[source.transform] = copy.transform;
		foreach (Component c in source.components.Where(c => !(c is Transform)))
		{
			var k = (Component)_memberwiseClone.Invoke(c, null);
			k.gameObject = copy;
			k.awoken = k.started = false;
			copy.components.Add(k);
			map[c] = k;
		}
		foreach (Transform child in source.transform.children)
			CloneTree(child.gameObject, copy.transform, map);
		return copy;
	}
}

public static class Time
{
	public static float timeScale = 1;
	public static float deltaTime { get; internal set; }
	public static float time { get; internal set; }
	public static float timeSinceLevelLoad { get; internal set; }
}

// One touch, read as Unity hands touches on to its mouse calls.
public static class Input
{
	internal static bool held, down;

	public static Vector3 mousePosition { get; internal set; }
	/// <summary>
	/// The button number is ignored, so every button reads as the one touch. Unity answers per
	/// button.
	/// </summary>
	public static bool GetMouseButton(int button) => held;
	public static bool GetMouseButtonDown(int button) => down;
}

public static class Screen
{
	/// <summary>
	/// A fixed width, where Unity gives the real screen's width.
	/// </summary>
	public static int width = 640;
}

public static class Application
{
	/// <summary>
	/// Kept but never read, since Step advances the same frame length whatever it holds. Unity
	/// paces frames by it.
	/// </summary>
	public static int targetFrameRate;
	public static string loadedLevelName = "";

	public static void LoadLevel(string name)
	{
		Engine.Unload();
		loadedLevelName = name;
	}
}

public static class Debug
{
	/// <summary>
	/// Goes to Engine.reports for the host to print, not to Unity's console or log file.
	/// </summary>
	public static void Log(object message) => Engine.reports.Add("log " + message);
}

public static class Handheld
{
	/// <summary>
	/// Only recorded in Engine.reports, unlike Unity, which vibrates the device.
	/// </summary>
	public static void Vibrate() => Engine.reports.Add("vibrate");
}

public static class Resources
{
	internal static readonly Dictionary<string, Object> assets = new();

	public static Object Load(string path) => assets.GetValueOrDefault(path);
	public static T Load<T>(string path) where T : Object => Load(path) as T;
}

// A key=value line each in a text file, written on every change.
public static class PlayerPrefs
{
	public static string file = "PlayerPrefs.txt";
	static Dictionary<string, string> _values;

	static Dictionary<string, string> Values => _values ??= File.Exists(file)
		? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

	public static bool HasKey(string key) => Values.ContainsKey(key);
	public static string GetString(string key, string defaultValue) => Values.GetValueOrDefault(key, defaultValue);
	public static int GetInt(string key, int defaultValue) => int.TryParse(GetString(key, null), out int value) ? value : defaultValue;
	public static void SetInt(string key, int value) => SetString(key, value.ToString());
	static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));

	public static void SetString(string key, string value)
	{
		Values[key] = value;
		Save();
	}

	public static void DeleteAll()
	{
		Values.Clear();
		Save();
	}
}
