/*
 * Returns Unity's Application.version; nothing in the body is Android specific.
 */
using UnityEngine;

/// <summary>
/// アプリのバージョンを取得する.
/// </summary>
public class VersionCheck
{
	public static string GetAppVersionName_Android()
	{
		return Application.version;
	}
}
