/*
 * Moves the player between three side offsets from its parent and turns overlaps into events. An
 * obstacle raises OnCollideEvent, while a pickup is destroyed and raises OnPickupEvent with its
 * kind.
 */
using System;
using UnityEngine;

namespace Game
{
	// The player riding the line: steps to either side of it, dies on obstacles and takes pickups.
	public class GamePlayer : MonoBehaviour
	{
		public float strifeOffset = 1.5f;

		public event Action OnCollideEvent;
		public event Action<string> OnPickupEvent;

		public void StrifeLeft()
		{
			SetOffset(-strifeOffset);
		}

		public void StrifeRight()
		{
			SetOffset(strifeOffset);
		}

		public void StrifeCenter()
		{
			SetOffset(0);
		}

		void SetOffset(float x)
		{
			// Sets y and z to 0 as well; only x varies.
			transform.localPosition = new Vector3(x, 0, 0);
		}

		public void Explode()
		{
			gameObject.SetActive(false);
		}

		public void Reset()
		{
			StrifeCenter();
			gameObject.SetActive(true);
		}

		void OnTriggerEnter(Collider other)
		{
			if(other.tag == "Obstacle")
			{
				if(OnCollideEvent != null)
					OnCollideEvent();
			}
			else if(other.tag == "Pickup")
			{
				Destroy(other.gameObject);
				if(OnPickupEvent != null)
					OnPickupEvent(other.name.StartsWith("LifePickup") ? "LifePickup" : "ScorePickup");
			}
		}
	}
}
