/*
 * Builds one drawn path segment from child point objects. Init optionally mirrors the segment,
 * copies the point positions into _positions and feeds them to the LineRenderer. Obstacles and
 * pickups are then placed along those positions. Direction helpers return flattened unit vectors
 * at the ends and the middle, used to orient spawned objects. Subclasses can override position
 * creation and spawning.
 */
using System;
using UnityEngine;

public class LineSegmentBase : MonoBehaviour 
{
	/// <summary>
	/// The end-direction helpers need at least two points.
	/// </summary>
	public GameObject[] points;

	protected Vector3[] _positions;

	LineRenderer _lineRenderer;
	protected bool _dirRight;

	public bool debug;

	protected virtual void Awake ()
	{
		_lineRenderer = gameObject.GetComponent<LineRenderer>();
	}

	void Update ()
	{
		// Width oscillates between 0.05 and 0.15; PingPong of t/6 over a length of 0.1 takes 0.6 s
		// per sweep.
		float width = 0.05f + Mathf.PingPong(Time.timeSinceLevelLoad/6.0f,0.1f);
		_lineRenderer.SetWidth(width, width);
	}

	protected virtual void CreatePositions() 
	{
		_positions = new Vector3[points.Length];
		for(int i = 0; i < points.Length; i++)
		{
			_positions[i] = points[i].transform.position;
		}
	}

	/// <summary>
	/// The rotation happens before CreatePositions, so the copied world positions already reflect
	/// the mirrored segment.
	/// </summary>
	public void Init(bool dirRight = true)
	{
		_dirRight = dirRight;
		if(!dirRight)
		{
			transform.Rotate(new Vector3(0,-180,0));
		}
		CreatePositions();
		Draw();
	}

	public void Draw()
	{
		_lineRenderer.SetVertexCount(_positions.Length);
		for(int i = 0; i < _positions.Length; i++)
		{
			_lineRenderer.SetPosition(i, _positions[i]);
		}
	}

	public Vector3 GetNextDirection()
	{
		// Points from the second-to-last position toward the last.
		return CalcDir(_positions[_positions.Length-1], _positions[_positions.Length-2]);
	}

	public Vector3 GetPrevDirection()
	{
		return CalcDir(_positions[0], _positions[1]);
	}
	Vector3 GetCenterPos()
	{
		// Even counts use the midpoint of the two middle points, so 4 points give halfway between
		// indices 1 and 2.
		if(_positions.Length%2 == 0)
		{
			return Vector3.Lerp(_positions[_positions.Length/2 - 1], _positions[_positions.Length/2], 0.5f);
		}

		return _positions[_positions.Length/2];
	}

	Vector3 GetCenterDir()
	{
		Vector3 pos0;
		Vector3 pos1;
		// Odd counts use the neighbours on both sides of the middle point, so 5 points give
		// indices 1 and 3.
		if(_positions.Length%2 == 0)
		{
			pos0 = _positions[_positions.Length/2 - 1];
			pos1 = _positions[_positions.Length/2];
		}
		else
		{
			pos0 = _positions[_positions.Length/2 - 1];
			pos1 = _positions[_positions.Length/2 + 1];
		}

		// The result points from the later sample back toward the earlier one.
		return CalcDir(pos0, pos1);
	}

	Vector3 CalcDir(Vector3 pos0, Vector3 pos1)
	{
		// Z is zeroed before normalizing so that only the in-plane direction counts.
		Vector3 val = pos0 - pos1;
		val.z = 0;
		return val.normalized;
		
	}

	public Vector3 GetLastPos()
	{
		return _positions[_positions.Length-1];
	}

	public Vector3 GetFirstPos()
	{
		return _positions[0];
	}

	public Vector3[] Positions { get{ return _positions;} }

	public void AddCollidable(string type, bool canGiveLifePickUp)
	{
		// A null type adds nothing; any type other than PickUps is treated as a prefab name under
		// Resources/Obstacles.
		if(type==null) return;

		switch(type)
		{
		case "PickUps":
			AddPickUps(canGiveLifePickUp);
			break;
		default:
			AddObstacle(type);
			break;
		}
	}

	public virtual void AddObstacle(string type)
	{
		Vector3 pos = GetCenterPos();
		Vector3 dir = GetCenterDir();
		GameObject oGo = Instantiate(Resources.Load("Obstacles/" + type)) as GameObject;
		// Placed one unit lower on z than the line and aligned with the path at its middle.
		pos.z -=1;
		oGo.transform.parent = gameObject.transform;
		oGo.transform.position = pos;
		oGo.transform.up = dir;
	}

	public virtual void AddPickUps(bool canGiveLifePickUp)
	{
		if(!canGiveLifePickUp)
		{
			AddPicksImp("Pickup", 5, 0.55f, 0, _dirRight);
			return;
		}

		// When allowed, there is about a 1% chance of one life pickup instead of five score
		// pickups.
		if(UnityEngine.Random.Range(0f, 100f) >= 99f)
		{
			AddPicksImp("LifePickup", 1, 0.55f, 0.0f, _dirRight);
		}
		else
		{
			AddPicksImp("Pickup", 5, 0.55f, 0.0f, _dirRight);
		}
	}

	/// <summary>
	/// Skips startAfter along the path, then places one prefab every stepSize units and stops early
	/// if the path ends. Five steps of 0.55 need 2.75 units of path.
	/// </summary>
	protected void AddPicksImp(string prefab, int numOfPickups, float stepSize, float startAfter, bool dirRight)
	{
		MoveOnPoints mop = new MoveOnPoints(_positions);
		mop.Move(startAfter);
		for(int i = 0; i < numOfPickups; i++)
		{
			Vector3 pos = mop.Move(stepSize);

			if(mop.IsEnd)
			{
				return;
			}

			GameObject oGo = Instantiate(Resources.Load("Pickups/" + prefab)) as GameObject;
			oGo.transform.up = mop.Dir;
			oGo.transform.position = pos;
			// Only the z rotation from aligning up with the path is kept.
			Vector3 eulers = oGo.transform.rotation.eulerAngles;
			eulers.x = 0;
			eulers.y = 0;
			oGo.transform.rotation = Quaternion.Euler(eulers);

			if(dirRight)
			{
				oGo.transform.Rotate(new Vector3(0,-180,0));
			}
		
			oGo.transform.parent = gameObject.transform;
		}
	}

	void OnDrawGizmos ()
	{
		Gizmos.color = Color.yellow;
		for(int i = 0; i < points.Length; i++)
		{
			Gizmos.DrawSphere(points[i].transform.position, 0.1f);
		}



		if(debug)
		{
			// Recomputes positions in the editor so the gizmo lines follow moved points.
			CreatePositions ();
			
			for(int i = 0; i < _positions.Length - 1; i++)
			{
				Gizmos.DrawLine(_positions[i], _positions[i + 1]);
			}
		}
	}
}
