/*
 * Keeps the last five log entries and sends them to the UI as newline-joined text. A countdown
 * adds a random filler entry when it runs out, and every added entry, filler or not, restarts the
 * countdown with a new random wait.
 */
using System.Collections.Generic;
using UnityEngine;

public class CaptainLog : MonoBehaviour
{
	readonly List<string> entries = new List<string>();
	[SerializeField] UiManager uiManager;
	[SerializeField] float minTimeBetweenEntries = 10f;
	[SerializeField] float maxTimeBetweenEntries = 45f;
	[SerializeField] List<string> randomEntries;

	float timeUntilNextEntry = 0f;

	void Awake()
	{
		timeUntilNextEntry = Random.Range(minTimeBetweenEntries, maxTimeBetweenEntries);
	}

	void Update()
	{
		timeUntilNextEntry -= Time.deltaTime;

		if (timeUntilNextEntry < 0f)
		{
			AddRandomEntry();
		}
	}

	public void AddEntry(string entry)
	{
		timeUntilNextEntry = Random.Range(minTimeBetweenEntries, maxTimeBetweenEntries);

		entries.Add(entry);
		// The oldest entry is dropped once a sixth is added, so at most five are shown.
		if (entries.Count > 5)
		{
			entries.RemoveAt(0);
		}

		var logString = string.Empty;
		foreach (var e in entries)
		{
			logString += "\n" + e;
		}

		uiManager.SetLogText(logString);
	}

	void AddRandomEntry()
	{
		var randomIndex = Random.Range(0, randomEntries.Count);

		var entry = randomEntries[randomIndex];

		AddEntry(entry);
	}

	public void ClearLog()
	{
		entries.Clear();
		uiManager.ClearLog();
	}
}
