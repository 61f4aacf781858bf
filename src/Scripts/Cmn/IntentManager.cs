/*
 * Holds named Intent objects, each a key-value store. getIntent returns null for an unknown name,
 * so an Intent must be put first. Each typed getter falls back to its default when the key is
 * missing or holds another type.
 */
using System.Collections.Generic;

/// <summary>
/// シーン間で受け渡すデータ(Intent)を名前ごとに保持する.
/// </summary>
public class IntentManager : Singleton<IntentManager>
{
	public static readonly string INTENT_REQUEST_SCENE = "RequestScene";

	public class Intent
	{
		private readonly Dictionary<string, object> valueList_ = new Dictionary<string, object>();

		public void putInt(string _key, int _value)
		{
			valueList_[_key] = _value;
		}

		public int getInt(string _key, int _default)
		{
			// A key holding a bool, read with getInt, returns the default instead of throwing.
			return (valueList_.ContainsKey(_key) && valueList_[_key] is int) ? (int)valueList_[_key] : _default;
		}

		public void putBool(string _key, bool _value)
		{
			valueList_[_key] = _value;
		}

		public bool getBool(string _key, bool _default)
		{
			return (valueList_.ContainsKey(_key) && valueList_[_key] is bool) ? (bool)valueList_[_key] : _default;
		}

		public void putObject(string _key, object _value)
		{
			valueList_[_key] = _value;
		}

		public object getObject(string _key)
		{
			return valueList_.ContainsKey(_key) ? valueList_[_key] : null;
		}
	}

	private readonly Dictionary<string, Intent> intentList_ = new Dictionary<string, Intent>();

	public Intent getIntent(string _name)
	{
		// An unknown name gives null; no Intent is created.
		return intentList_.ContainsKey(_name) ? intentList_[_name] : null;
	}

	public void putIntent(string _name, Intent _intent)
	{
		intentList_[_name] = _intent;
	}

	public void removeIntent(string _name)
	{
		intentList_.Remove(_name);
	}
}
