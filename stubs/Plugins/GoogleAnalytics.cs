// Stand-in for the Google Analytics plug-in (an outside service): records what it is told.
using System.Collections.Generic;

public class GoogleAnalyticsManager
{
	public enum Screen { Home }

	public static readonly List<string> Told = new List<string>();
	public static GoogleAnalyticsManager Instance { get; } = new GoogleAnalyticsManager();

	public void SetBundleVersion(string version) { Told.Add("SetBundleVersion " + version); }
	public void LogScreen(Screen screen) { Told.Add("LogScreen " + screen); }
	public void LogEvent(string category, string action, string label, long value) { Told.Add("LogEvent " + category + "/" + action + "/" + label + "/" + value); }
}
