// Stand-in for the AppsFlyer Unity SDK (an outside tracking service): records what it is told.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
	public static readonly List<string> Told = new List<string>();

	public static void setAppsFlyerKey(string key) { Told.Add("setAppsFlyerKey " + key); }
	public static void setAppID(string id) { Told.Add("setAppID " + id); }
	public static void setIsDebug(bool debug) { Told.Add("setIsDebug " + debug); }
	public static void trackAppLaunch() { Told.Add("trackAppLaunch"); }
	public static void trackEvent(string name, string value) { Told.Add("trackEvent " + name + " " + value); }
}

/// <summary>Stand-in for the AppsFlyer SDK's callback receiver: the SDK calls nothing here.</summary>
public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
}
