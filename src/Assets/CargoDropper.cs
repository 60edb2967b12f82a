/*
 * Defines the cargo record and a timer that waits a random time, then takes one random cargo out
 * of the player's hold and drops it as a pickup at the player's position. No drop happens while a
 * dock overlaps the player, and the hold can extend or restart the wait.
 */
using System;
using UnityEngine;

namespace Assets
{
	[Serializable]
	public class Cargo
	{
		public string label = "";
		public int reward = 100;
		public int id;

		/// <summary>
		/// Copies field by field, so later edits to the result leave the source untouched.
		/// </summary>
		public Cargo Copy()
		{
			return new Cargo() { id = this.id, label = this.label, reward = this.reward };
		}
	}

	public class CargoDropper : MonoBehaviour
	{
		[SerializeField] float minTimeBetweenDrops = 3f;
		[SerializeField] float maxTimeBetweenDrops = 30f;
		[SerializeField] PlayerCargoHold cargoHold;
		[SerializeField] CircleCollider2D playerCollider;
		[SerializeField] CargoPickup pickupPrefab;

		float timeUntilDrop;

		void Start()
		{
			ResetDrop();
		}

		void Update()
		{
			timeUntilDrop -= Time.deltaTime;
			// The wait is reset after every attempt, whether or not anything was dropped.
			if (timeUntilDrop < 0)
			{
				TryDrop();
				ResetDrop();
			}
		}

		void TryDrop()
		{
			var dock = Detectors.CheckForObject<Dock>(playerCollider.transform.position, playerCollider.radius);
			if (dock != null)
			{
				return;
			}

			var cargo = cargoHold.RemoveRandomCargo();
			if (cargo == null)
			{
				return;
			}

			var cargoPickup = UnityEngine.Object.Instantiate(pickupPrefab);
			cargoPickup.transform.position = playerCollider.transform.position;
			cargoPickup.cargo = cargo;
			cargoPickup.ActivateAfterDelay();
		}

		public void ResetDrop()
		{
			timeUntilDrop = UnityEngine.Random.Range(minTimeBetweenDrops, maxTimeBetweenDrops);
		}

		public void AddTime(float timeToAdd)
		{
			timeUntilDrop += timeToAdd;
		}
	}
}
