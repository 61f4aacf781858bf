/*
 * Thin static wrappers that send a message to the Unity console as a normal log, a warning or an
 * error.
 */
using UnityEngine;

/// <summary>
/// ログ出力.
/// </summary>
public static class TraceLogUtility
{
	public static void Log(string _message)
	{
		Debug.Log(_message);
	}

	public static void WarningLog(string _message)
	{
		Debug.LogWarning(_message);
	}

	public static void ErrorLog(string _message)
	{
		Debug.LogError(_message);
	}
}
