// Stands in for the analytics plugin: keeps the events tracked with their parameters.
using System.Collections.Generic;

public class AnalyticsManager
{
	public List<KeyValuePair<eEvent, Dictionary<string, string>>> events = new List<KeyValuePair<eEvent, Dictionary<string, string>>>();

	public void TrackEvent(eEvent e, Dictionary<string, string> parameters)
	{
		events.Add(new KeyValuePair<eEvent, Dictionary<string, string>>(e, parameters));
	}

	public void TrackEvent(eEvent e, Dictionary<string, string> parameters, bool timed)
	{
		TrackEvent(e, parameters);
	}
}
