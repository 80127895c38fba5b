/*
 * Sends each event to Analytics under its enum name, with its parameters.
 */
using System.Collections.Generic;
using Services;

public class AnalyticsManager
{
	public void TrackEvent(eEvent ev, Dictionary<string, string> parameters)
	{
		Analytics.LogEvent(ev.ToString(), parameters);
	}
}
