/*
 * Builds the play area. It picks a random background and places dockCount docks at random spots
 * inside a square with sides of spaceEdgeLength, each at least the minimum distance from docks
 * already placed. Each dock takes a random entry from the dock data, no entry is used twice, and
 * the docks are keyed by ids 0 to dockCount minus 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets
{
	[Serializable]
	public class DockData
	{
		public Sprite sprite;
		public string name;
	}
}

public class WorldGenerator : MonoBehaviour
{
	[SerializeField] float spaceEdgeLength = 75f;
	[SerializeField] float minimumDockDistance = 15f;
	[SerializeField] int dockCount = 5;

	[SerializeField] List<Assets.DockData> dockData;
	[SerializeField] Assets.Dock dockPrefab;
	[SerializeField] List<Sprite> backgrounds;
	[SerializeField] SpriteRenderer backgroundRenderer;

	public float GetEdgeValue() { return spaceEdgeLength; }

	public Dictionary<int, Assets.Dock> GenerateWorld(GameplayManager gameplayManager)
	{
		backgroundRenderer.sprite = backgrounds[UnityEngine.Random.Range(0, backgrounds.Count)];

		var docks = new Dictionary<int, Assets.Dock>();

		// Works on a copy, so removing used entries leaves the serialized list intact.
		var dataCopy = new List<Assets.DockData>(dockData);

		for (int i = 0; i < dockCount; i++)
		{
			var dock = GenerateDock(docks, i, dataCopy);
			docks.Add(i, dock);
		}

		return docks;
	}

	Assets.Dock GenerateDock(Dictionary<int, Assets.Dock> docks, int id, List<Assets.DockData> availableDocks)
	{
		var position = new Vector2(UnityEngine.Random.Range(0f, spaceEdgeLength), UnityEngine.Random.Range(0f, spaceEdgeLength));

		var isClose = IsCloseToAnotherDock(docks, position);
		// Picks a new spot until it is far enough from every earlier dock; the first dock always
		// passes because the dictionary is still empty.
		while (isClose)
		{
			position = new Vector2(UnityEngine.Random.Range(0, spaceEdgeLength), UnityEngine.Random.Range(0, spaceEdgeLength));
			isClose = IsCloseToAnotherDock(docks, position);
		}

		var dockIndex = UnityEngine.Random.Range(0, availableDocks.Count);
		var dockData = availableDocks[dockIndex];
		availableDocks.Remove(dockData);

		var dock = Instantiate(dockPrefab);
		dock.name = dockData.name;
		dock.SetData(id, dockData.name, dockData.sprite);
		dock.transform.position = position;

		return dock;
	}

	bool IsCloseToAnotherDock(Dictionary<int, Assets.Dock> docks, Vector2 position)
	{
		foreach (var dock in docks)
		{
			var dist = Vector2.Distance(position, dock.Value.transform.position);
			// The check is strictly less than, so a dock at exactly the minimum distance counts as
			// far enough.
			if (dist < minimumDockDistance)
			{
				return true;
			}
		}

		return false;
	}
}
