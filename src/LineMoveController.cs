using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays the line segment by segment and moves this object, which carries the player and the camera, along it.
/// </summary>
public class LineMoveController : MonoBehaviour
{
	const int SEGMENTS_AHEAD = 3;
	const int SEGMENTS_BEHIND = 2;

	public LineSegmentBase[] segmentPrefabs;

	List<LineSegmentBase> _segments = new List<LineSegmentBase>();
	int _current;
	MoveOnPoints _mover;

	float _speed;
	float _fromSpeed;
	float _toSpeed;
	float _changeTime;
	float _changeTimer;
	bool _isChangingSpeed;
	Action _onSpeedChanged;

	public bool CanAddCollidables { get; set; }
	public bool CanGiveLifePickUp { get; set; }

	public void Init()
	{
		for(int i = 0; i < SEGMENTS_AHEAD; i ++)
		{
			AddSegment();
		}
		_mover = new MoveOnPoints(_segments[0].Positions);
	}

	/// <summary>
	/// Reaches the speed over the time given, at once for none, and then calls onDone.
	/// </summary>
	public void ChangeSpeed(float speed, float time = 0, Action onDone = null)
	{
		if(time <= 0)
		{
			_speed = speed;
		}
		_fromSpeed = _speed;
		_toSpeed = speed;
		_changeTime = time;
		_changeTimer = 0;
		_onSpeedChanged = onDone;
		_isChangingSpeed = true;
	}

	void Update()
	{
		UpdateSpeed();
		transform.position = _mover.Move(_speed * Time.deltaTime);
		if(_mover.IsEnd)
		{
			_current ++;
			_mover = new MoveOnPoints(_segments[_current].Positions);
			AddSegment();
			if(_current > SEGMENTS_BEHIND)
			{
				Destroy(_segments[0].gameObject);
				_segments.RemoveAt(0);
				_current --;
			}
		}
	}

	void UpdateSpeed()
	{
		if(!_isChangingSpeed)
		{
			return;
		}
		_changeTimer += Time.deltaTime;
		float t = _changeTime > 0 ? Mathf.Clamp01(_changeTimer / _changeTime) : 1;
		_speed = Mathf.Lerp(_fromSpeed, _toSpeed, t);
		if(t >= 1)
		{
			_isChangingSpeed = false;
			if(_onSpeedChanged != null)
				_onSpeedChanged();
		}
	}

	void AddSegment()
	{
		// A segment's first marker is its origin, so placing it at the last one's end joins the two.
		Vector3 start = _segments.Count == 0 ? transform.position : _segments[_segments.Count - 1].GetLastPos();
		LineSegmentBase segment = Instantiate(segmentPrefabs[UnityEngine.Random.Range(0, segmentPrefabs.Length)]) as LineSegmentBase;
		segment.transform.position = start;
		segment.Init(UnityEngine.Random.Range(0, 2) == 0);
		if(CanAddCollidables)
		{
			segment.AddCollidable(DORMEZOSingleton<GLDManager>.Instance.GetCollidable(), CanGiveLifePickUp);
		}
		_segments.Add(segment);
	}
}
