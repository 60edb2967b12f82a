/*
 * Keeps the list of cargo the player carries and handles collecting dropped pickups. Entering a
 * pickup's trigger logs a line, adds time to the dropper's countdown and starts a timed pickup;
 * leaving the trigger stops that pickup. When the timer runs out, the pickup's cargo joins the
 * hold, the dropper's wait restarts and the pickup object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets
{
	public class PlayerCargoHold : MonoBehaviour
	{
		private CargoPickup cargoInProximity;
		private float timer;
		private Coroutine pickupCoroutine;

		[SerializeField] float timeToPickup = 5;
		[SerializeField] float timeToAddOnFound = 10f;
		[SerializeField] CaptainLog log;
		[SerializeField] List<string> logsOnLoad;
		[SerializeField] List<string> logsOnFind;
		[SerializeField] List<string> logsOnPickup;
		[SerializeField] CargoDropper cargoDropper;

		readonly List<Cargo> heldCargo = new List<Cargo>();

		/// <summary>
		/// Does a linear search and returns the first held cargo with that id, or null.
		/// </summary>
		public Cargo FindCargo(int id)
		{
			foreach (var cargo in heldCargo)
			{
				if (cargo.id == id)
				{
					return cargo;
				}
			}

			return null;
		}

		public void AddCargo(Cargo cargoToAdd)
		{
			var logIndex = UnityEngine.Random.Range(0, logsOnLoad.Count);
			log.AddEntry(logsOnLoad[logIndex].Replace("#NAME", cargoToAdd.label));
			heldCargo.Add(cargoToAdd);
		}

		public void RemoveCargo(Cargo cargoToRemove)
		{
			heldCargo.Remove(cargoToRemove);
		}

		void OnTriggerEnter2D(Collider2D other)
		{
			var cargoPickup = other.GetComponent<CargoPickup>();
			if (cargoPickup == null)
			{
				return;
			}

			var logIndex = UnityEngine.Random.Range(0, logsOnFind.Count);
			log.AddEntry(logsOnFind[logIndex]);

			cargoDropper.AddTime(timeToAddOnFound);

			cargoInProximity = cargoPickup;
			// The coroutine handle is kept so the exit handler can stop it.
			pickupCoroutine = StartCoroutine(StartPickup());
		}

		void OnTriggerExit2D(Collider2D other)
		{
			var cargoPickup = other.GetComponent<CargoPickup>();
			if (cargoPickup == null)
			{
				return;
			}

			cargoInProximity = cargoPickup;
			if (cargoInProximity)
			{
				if (pickupCoroutine != null)
				{
					StopCoroutine(pickupCoroutine);
					pickupCoroutine = null;
				}
				cargoInProximity = null;
			}
		}

		IEnumerator StartPickup()
		{
			timer = timeToPickup;
			// Counts down in 0.1 s steps, so the default of 5 takes about 50 waits, and each wait
			// follows the game's time scale.
			while (timer > 0f)
			{
				this.timer -= 0.1f;
				yield return new WaitForSeconds(0.1f);
			}

			if (cargoInProximity == null)
			{
				yield break;
			}

			var pickupLogIndex = UnityEngine.Random.Range(0, logsOnPickup.Count);
			log.AddEntry(logsOnPickup[pickupLogIndex].Replace("#NAME", cargoInProximity.cargo.label));
			cargoDropper.ResetDrop();

			heldCargo.Add(cargoInProximity.cargo);
			cargoInProximity.cargo = null;

			Destroy(cargoInProximity.gameObject);
		}

		/// <summary>
		/// Picks a uniformly random held cargo, then removes and returns it; an empty hold returns
		/// null.
		/// </summary>
		public Cargo RemoveRandomCargo()
		{
			if (heldCargo.Count == 0)
			{
				return null;
			}

			var index = UnityEngine.Random.Range(0, heldCargo.Count);
			var cargo = heldCargo[index];
			heldCargo.Remove(cargo);
			return cargo;
		}

		public int Count()
		{
			return heldCargo.Count;
		}
	}
}
