// Stand-in for the native web-view plug-in: records the page it is told to show; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace CustomWebView
{
	public class WebViewDialogManager
	{
		public static readonly List<string> Told = new List<string>();

		public void show(GameObject parent, string url, int width, int height) { Told.Add("show " + url + " " + width + "x" + height); }
		public void SetNewsText(string text) { Told.Add("SetNewsText " + text); }
		public static void ClearCache() { Told.Add("ClearCache"); }
	}
}
