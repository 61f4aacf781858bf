// Stand-in for Unity's Time (simulated: each frame is 1/60 s), Application, Debug, the yield instructions,
// the serialization attributes and PlayerPrefs (kept in memory for the process).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's Time, Application, Debug, yield instructions, attributes and PlayerPrefs;
	/// Time moves only when Advance is called, and Reset sets it back to zero.
	/// </summary>
	public static class Time
	{
		public const float FrameSeconds = 1f / 60f;
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return FrameSeconds * timeScale; } }
		public static float unscaledDeltaTime { get { return FrameSeconds; } }
		/// <summary>
		/// Gives the current deltaTime unchanged, while Unity smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time; } }
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			time += deltaTime;
			unscaledTime += FrameSeconds;
		}

		internal static void Reset()
		{
			frameCount = 0;
			time = 0f;
			unscaledTime = 0f;
			timeScale = 1f;
		}
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Splash screen, editor, platform, version and data path are fixed values here rather than
		/// read from the running player.
		/// </summary>
		public static bool isShowingSplashScreen { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string loadedLevelName { get; internal set; } = string.Empty;
		public static string version { get { return "1.0.0"; } }
		public static string persistentDataPath { get { return System.IO.Path.GetTempPath(); } }

		public static void LoadLevel(string name) { Host.RequestLoad(name); }

		/// <summary>
		/// OpenURL and Quit only write a log line, while Unity opens the link or closes the player.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

		public static void Quit() { Debug.Log("Application.Quit"); }
	}

	public static class Debug
	{
		/// <summary>Where the log goes; the Player leaves it on the console, tests may quiet it.</summary>
		public static Action<string> Output = Console.WriteLine;

		public static void Log(object message) { Output("[Log] " + message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Output("[Warning] " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Output("[Error] " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		/// <summary>The exception and the frames of the project's own files.</summary>
		public static void LogException(Exception e)
		{
			var lines = (e.StackTrace ?? string.Empty).Split('\n');
			Output("[Exception] " + e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", Array.FindAll(lines, l => l.Contains(" in "))));
		}
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
		public static void Break() { }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds_;
		public WaitForSeconds(float seconds) { seconds_ = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Always reports done with full progress, while Unity reports the real state of a loading
		/// operation.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public bool allowSceneActivation { get; set; } = true;
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> predicate_;
		public WaitUntil(Func<bool> predicate) { predicate_ = predicate; }
		public override bool keepWaiting { get { return !predicate_(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> predicate_;
		public WaitWhile(Func<bool> predicate) { predicate_ = predicate; }
		public override bool keepWaiting { get { return predicate_(); } }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	/// <summary>
	/// These attribute constructors drop their arguments, while Unity's Header, Tooltip and Range
	/// attributes keep them in public fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }

	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> values_ = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) { return values_.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { values_[key] = value; }
		public static float GetFloat(string key, float defaultValue = 0f) { return values_.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static void SetFloat(string key, float value) { values_[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return values_.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { values_[key] = value; }
		public static bool HasKey(string key) { return values_.ContainsKey(key); }
		public static void DeleteKey(string key) { values_.Remove(key); }
		public static void DeleteAll() { values_.Clear(); }
		public static void Save() { }
	}
}
