// Stand-in for the Unity engine's object model (UnityEngine): objects, components, transforms and scripts,
// as far as the game's scripts call them. Engine.cs runs them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		// As in Unity, a destroyed object compares equal to null.
		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static Object Instantiate(Object original) => Engine.Clone(original);
		public static void Destroy(Object obj) => Engine.Destroy(obj);
		public static void DontDestroyOnLoad(Object target) => ((target as GameObject) ?? ((Component)target).gameObject).kept = true;
		public static T FindObjectOfType<T>() where T : Component => Engine.Find<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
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

	// Coroutines and Invokes are Engine's timers, run on scaled time.
	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(string methodName) => Engine.Start(this, (IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null), methodName);
		public void StartCoroutine(IEnumerator routine) => Engine.Start(this, routine, null);
		public void StopCoroutine(string methodName) => Engine.timers.RemoveAll(t => t.owner == this && t.routine != null && t.name == methodName);
		public void StopAllCoroutines() => Engine.timers.RemoveAll(t => t.owner == this && t.routine != null);
		public void Invoke(string methodName, float time) => Engine.timers.Add(new Engine.Timer { owner = this, name = methodName, at = Time.time + time });
		public void CancelInvoke(string methodName) => Engine.timers.RemoveAll(t => t.owner == this && t.routine == null && t.name == methodName);
	}

	public sealed class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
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

		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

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
}
