// Stand-in for the Unity engine's objects and components (UnityEngine), as far as the scripts call them; sound
// and lines keep their state only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
	internal bool destroyed;

	public virtual string name { get; set; }

	// As in Unity, a destroyed object compares equal to null.
	static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
	public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
	public static bool operator !=(Object a, Object b) => !(a == b);

	public static Object Instantiate(Object original) => Engine.Clone(original);
	/// <summary>
	/// The cast only accepts a GameObject, so passing a component throws an invalid cast exception;
	/// Unity also destroys single components.
	/// </summary>
	public static void Destroy(Object obj) => Engine.Destroy((GameObject)obj);
	public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
	public static T FindObjectOfType<T>() where T : Component => Engine.Find<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
}

public sealed class GameObject : Object
{
	internal readonly List<Component> components = new();
	internal bool active = true, kept;
	public string tag = "Untagged";

	public GameObject(string name = "GameObject")
	{
		this.name = name;
		components.Add(transform = new Transform { gameObject = this });
		Engine.objects.Add(this);
	}

	public Transform transform { get; }
	public Renderer renderer => GetComponent<Renderer>();
	public bool activeSelf => active;
	public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
	public void SetActive(bool value) => active = value;
	public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
	public T AddComponent<T>() where T : Component => (T)Engine.Add(this, (Component)System.Activator.CreateInstance(typeof(T)));
	public void SendMessage(string methodName, object value) => components.ToList().ForEach(c => Engine.Call(c, methodName, value));
	public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
}

public class Component : Object
{
	internal bool awoken, started;

	public GameObject gameObject { get; internal set; }
	public override string name { get => gameObject.name; set => gameObject.name = value; }
	public Transform transform => gameObject.transform;
	public string tag => gameObject.tag;
	public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
	public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
}

public class Behaviour : Component
{
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
	public void StartCoroutine(string methodName) => Engine.Start(this, (IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null), methodName);
	public void StartCoroutine(IEnumerator routine) => Engine.Start(this, routine, null);
	public void StopCoroutine(string methodName) => Stop(true, methodName);
	public void StopAllCoroutines() => Stop(true, null);
	public void Invoke(string methodName, float time) => Engine.timers.Add(new Engine.Timer { owner = this, name = methodName, at = Time.time + time });
	public void CancelInvoke(string methodName) => Stop(false, methodName);
	void Stop(bool routines, string name) => Engine.timers.RemoveAll(t => t.owner == this && (t.routine != null) == routines && (name == null || t.name == name));
}

public sealed class Transform : Component
{
	internal readonly List<Transform> children = new();
	Transform _parent;
	public Vector3 localPosition;
	public Quaternion localRotation = Quaternion.identity;

	public Vector3 position
	{
		get => _parent == null ? localPosition : _parent.rotation * localPosition + _parent.position;
		set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
	}

	public Quaternion rotation
	{
		get => _parent == null ? localRotation : _parent.rotation * localRotation;
		set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
	}

	// In the play plane, as the scripts set it: a turn about Z.
	public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.Euler(new Vector3(0, 0, (float)(Math.Atan2(-value.x, value.y) * 180 / Math.PI))); }

	// Keeps the world position and rotation, as Unity does.
	public Transform parent
	{
		get => _parent;
		set
		{
			(Vector3 p, Quaternion r) = (position, rotation);
			SetParent(value);
			(position, rotation) = (p, r);
		}
	}

	internal void SetParent(Transform value)
	{
		_parent?.children.Remove(this);
		(_parent = value)?.children.Add(this);
	}

	public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
}


public class Camera : Behaviour
{
	public Color backgroundColor;
	public float orthographicSize = 5, aspect = 0.6f;

	/// <summary>
	/// This takes the first active camera of any kind, whereas Unity picks an enabled camera tagged
	/// MainCamera.
	/// </summary>
	public static Camera main => FindObjectOfType<Camera>();

	internal bool Sees(Vector3 point)
	{
		Vector3 d = point - transform.position;
		return Math.Abs(d.y) <= orthographicSize && Math.Abs(d.x) <= orthographicSize * aspect;
	}
}

public class Renderer : Component
{
	/// <summary>
	/// Only the transform's position is tested against the main camera's orthographic box, with no
	/// bounds or size; Unity reports whether any camera renders the object.
	/// </summary>
	public bool isVisible => Camera.main.Sees(transform.position);
}

public class LineRenderer : Renderer
{
	public float startWidth, endWidth;
	public Vector3[] positions = new Vector3[0];

	public void SetWidth(float start, float end) => (startWidth, endWidth) = (start, end);
	public void SetVertexCount(int count) => Array.Resize(ref positions, count);
	public void SetPosition(int index, Vector3 position) => positions[index] = position;
}

public class Collider : Component
{
	public float radius = 0.5f;
}

public class AudioClip : Object
{
	public AudioClip(string name) => this.name = name;
}

public class AudioSource : Behaviour
{
	public AudioClip clip;
	public bool loop, isPlaying;
	public float volume = 1;

	public void Play() => isPlaying = true;
	public void Pause() => isPlaying = false;
	public void Stop() => isPlaying = false;
	public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Engine.reports.Add("sound " + clip.name);
}

public static class Gizmos
{
	public static Color color;

	/// <summary>
	/// Nothing is drawn or recorded.
	/// </summary>
	public static void DrawSphere(Vector3 center, float radius) { }
	public static void DrawLine(Vector3 from, Vector3 to) { }
}

public struct Keyframe
{
	public float time, value;

	public Keyframe(float time, float value) => (this.time, this.value) = (time, value);
}

// Straight lines between the keys, where Unity would follow their tangents.
public class AnimationCurve
{
	public Keyframe[] keys;

	public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

	public float Evaluate(float time)
	{
		int i = 1;
		while (i < keys.Length - 1 && keys[i].time < time)
			i++;
		return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
	}
}

public class WaitForSeconds
{
	internal readonly float seconds;

	public WaitForSeconds(float seconds) => this.seconds = seconds;
}
