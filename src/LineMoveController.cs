using System;
using System.Collections.Generic;
using UnityEngine;

// Lays the line segment by segment and moves this object, which carries the player and the camera, along it.
public class LineMoveController : MonoBehaviour
{
	const int SEGMENTS_AHEAD = 3;
	const int SEGMENTS_BEHIND = 2;

	public LineSegmentBase[] segmentPrefabs;

	List<LineSegmentBase> _segments = new List<LineSegmentBase>();
	int _current;
	MoveOnPoints _mover;

	float _speed;
	float _toSpeed;
	float _speedStep;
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

	// Reaches the speed over the time given, at once for none, and then calls onDone.
	public void ChangeSpeed(float speed, float time = 0, Action onDone = null)
	{
		_speedStep = time > 0 ? Math.Abs(speed - _speed) / time : float.MaxValue;
		_toSpeed = speed;
		_onSpeedChanged = onDone;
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
		_speed = Mathf.MoveTowards(_speed, _toSpeed, _speedStep * Time.deltaTime);
		if(_speed == _toSpeed && _onSpeedChanged != null)
		{
			Action onDone = _onSpeedChanged;
			_onSpeedChanged = null;
			onDone();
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
