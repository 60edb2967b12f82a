/*
 * A dock shows its name and sprite and holds the cargo it currently wants, where an id of -1 means
 * it wants nothing. When the player's hold enters its trigger, it may log a missing-cargo line,
 * then hands a matching held cargo to the gameplay manager for delivery.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Assets
{
	public class Dock : MonoBehaviour
	{
		[SerializeField] SpriteRenderer DockSpriteRenderer;
		[SerializeField] TextMeshPro NameValue;
		[SerializeField] List<string> logsOnMissingCargo;

		GameplayManager gameplayManager;
		CaptainLog log;
		Sprite sprite;
		public Cargo RequiredCargo { get; set; }

		public int Id { get; private set; }
		public string Label { get; private set; } = "";

		void Awake()
		{
			// A placeholder request is set so RequiredCargo.id can be read before the manager
			// assigns a real one.
			RequiredCargo = new Cargo();
			RequiredCargo.id = -1;
		}

		public void SetManagers(GameplayManager gameplayManager, CaptainLog log)
		{
			this.gameplayManager = gameplayManager;
			this.log = log;
		}

		public void SetData(int id, string label, Sprite sprite)
		{
			Id = id;
			Label = label;
			this.sprite = sprite;

			UpdateVisuals();
		}

		public void OnTriggerEnter2D(Collider2D other)
		{
			var playerCargoHold = other.GetComponent<PlayerCargoHold>();

			if (playerCargoHold == null)
			{
				return;
			}

			// Any hold count other than the starting count, for example 2 of 3 after a drop, adds
			// a random missing-cargo entry.
			if (playerCargoHold.Count() != gameplayManager.startingCargoCount)
			{
				var missingLogIndex = UnityEngine.Random.Range(0, logsOnMissingCargo.Count);
				var missingLog = logsOnMissingCargo[missingLogIndex];
				log.AddEntry(missingLog);
			}

			if (RequiredCargo.id == -1)
			{
				return;
			}

			var cargo = playerCargoHold.FindCargo(RequiredCargo.id);
			if (cargo == null)
			{
				return;
			}

			gameplayManager.ExchangeCargo(this, playerCargoHold, cargo);
		}

		void UpdateVisuals()
		{
			DockSpriteRenderer.sprite = sprite;
			NameValue.text = Label;
		}
	}
}
