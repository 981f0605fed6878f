// Stand-in for the Unity engine's built-in components and assets (UnityEngine): cameras, renderers, colliders,
// sound, curves and gizmos keep their state only; nothing is drawn or played.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Color backgroundColor;
		public float orthographicSize = 5, aspect = 0.6f;

		public static Camera main => FindObjectOfType<Camera>();

		internal bool Sees(Vector3 point)
		{
			Vector3 d = point - transform.position;
			return Math.Abs(d.y) <= orthographicSize && Math.Abs(d.x) <= orthographicSize * aspect;
		}
	}

	public class Renderer : Component
	{
		public bool isVisible => gameObject.activeInHierarchy && Camera.main?.Sees(transform.position) == true;
	}

	public class LineRenderer : Renderer
	{
		public float startWidth, endWidth;
		public Vector3[] positions = new Vector3[0];

		public void SetWidth(float start, float end) => (startWidth, endWidth) = (start, end);
		public void SetVertexCount(int count) => Array.Resize(ref positions, count);
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}

	// Overlaps are found by Engine.Step in the play plane (X and Y) by radius.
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
}
