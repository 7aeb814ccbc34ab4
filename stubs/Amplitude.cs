// Stand-in for the Amplitude analytics SDK: it prints and keeps each event instead of sending it.
using System.Collections.Generic;
using UnityEngine;

public class Amplitude
{
	public static Amplitude Instance = new Amplitude();

	public string apiKey;
	public readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

	public void init(string apiKey) { this.apiKey = apiKey; }

	// An event logged before init is dropped.
	public void logEvent(string name, IDictionary<string, object> properties = null)
	{
		if (apiKey == null)
		{
			Debug.Log("Amplitude: not initialized, event dropped: " + name);
			return;
		}
		Debug.Log("Amplitude: " + name);
		events.Add(new KeyValuePair<string, IDictionary<string, object>>(name, properties));
	}
}
