// Stand-in for the Fello push-notification SDK (an outside service): records what it is told.
using System.Collections.Generic;
using UnityEngine;

public static class FelloLabel
{
	public const string PUSHLABEL_BUILD_COMPLETED = "build_completed";
	public const string PUSHLABEL_RECOVERY_STAMINA = "recovery_stamina";
}

public class FelloManager : MonoBehaviour
{
	public static readonly List<string> Told = new List<string>();

	public static FelloManager instance
	{
		get
		{
			FelloManager found = FindObjectOfType<FelloManager>();
			if (found != null) return found;
			GameObject go = new GameObject("FelloManager");
			DontDestroyOnLoad(go);
			return go.AddComponent<FelloManager>();
		}
	}

	public void GetFello() { Told.Add("GetFello"); }
	public void SetNotificationEnable(bool enable) { Told.Add("SetNotificationEnable " + enable); }
	public void CancelLocalPush(string label) { Told.Add("CancelLocalPush " + label); }
}
