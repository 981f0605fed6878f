// Replacement for the LeanTween calls the scripts use, run each frame on the game's time by a hidden object.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeInOutCubic }

public class LTDescr
{
	internal GameObject target;
	internal float from, to, time;
	internal Action onComplete;
	float _passed;
	AnimationCurve _curve;
	LeanTweenType _ease;
	int _repeat; // runs left after this one; -1 for ever
	bool _pingPong;

	public LTDescr setEase(AnimationCurve curve) { _curve = curve; return this; }
	public LTDescr setEase(LeanTweenType ease) { _ease = ease; return this; }
	public LTDescr setRepeat(int repeat) { _repeat = repeat; return this; }
	public LTDescr setLoopPingPong() { _pingPong = true; return setRepeat(-1); }

	// Moves the tween on; true once it is over or its object is gone.
	internal bool Advance(float seconds)
	{
		if (onComplete == null && target == null)
			return true;
		float t = (_passed = Math.Min(_passed + seconds, time)) / time;
		if (target != null)
		{
			Vector3 p = target.transform.localPosition;
			float eased = _curve != null ? _curve.Evaluate(t) : _ease == LeanTweenType.linear ? t : t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 3) / 2;
			p.x = from + (to - from) * eased;
			target.transform.localPosition = p;
		}
		if (t < 1)
			return false;
		if (_repeat == 0)
			onComplete?.Invoke();
		else if (_pingPong)
			(from, to) = (to, from);
		_passed = 0;
		return _repeat-- == 0;
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> _tweens = new();
	static Runner _runner;

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time) => Add(new LTDescr { target = gameObject, from = gameObject.transform.localPosition.x, to = to, time = time });
	public static LTDescr delayedCall(float delayTime, Action callback) => Add(new LTDescr { time = delayTime, onComplete = callback });

	static LTDescr Add(LTDescr tween)
	{
		// After a fresh start the runner is gone, and its tweens too.
		if (_runner == null)
		{
			_tweens.Clear();
			var go = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			_runner = go.AddComponent<Runner>();
		}
		_tweens.Add(tween);
		return tween;
	}

	class Runner : MonoBehaviour
	{
		void Update()
		{
			foreach (LTDescr tween in _tweens.ToArray())
				if (tween.Advance(Time.deltaTime))
					_tweens.Remove(tween);
		}
	}
}
