/*
 * Wraps one JSON object as a dictionary of plain .NET values, parsed with System.Text.Json and
 * written back out with JsonSerializer. Parse converts the document tree recursively through
 * ToObject, and the getters convert stored values with the invariant culture. Getters for objects,
 * arrays and strings return null for absent or null keys, while GetInt, GetLong and GetBool throw
 * on an absent key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// JSONのオブジェクト一つを持つ.
/// 値はDictionary&lt;string, object&gt;(オブジェクト)、List&lt;object&gt;(配列)、int/long/double、string、bool.
/// 数値を読むGet系はキーが無いと例外を投げる.
/// </summary>
public class JsonData
{
	private Dictionary<string, object> values_;

	public JsonData()
	{
		values_ = new Dictionary<string, object>();
	}

	public JsonData(Dictionary<string, object> _values)
	{
		// A null dictionary becomes empty, so every getter can index values_ without a null check.
		values_ = _values ?? new Dictionary<string, object>();
	}

	/// <summary>JSONの文字列を読む.</summary>
	public static JsonData Parse(string _text)
	{
		using (JsonDocument doc = JsonDocument.Parse(_text))
		{
			// A root that is not an object, such as an array, gives an empty JsonData. Invalid
			// text throws from JsonDocument.Parse.
			return new JsonData(ToObject(doc.RootElement) as Dictionary<string, object>);
		}
	}

	/// <summary>Resources以下のテキストを読んで中身にする.</summary>
	public void ParseResource(string _path)
	{
		TextAsset text = Resources.Load<TextAsset>(_path);
		// A missing resource leaves the data empty instead of failing.
		values_ = text == null ? new Dictionary<string, object>() : Parse(text.text).values_;
	}

	public static object ToObject(JsonElement _element)
	{
		switch (_element.ValueKind)
		{
		case JsonValueKind.Object:
			Dictionary<string, object> obj = new Dictionary<string, object>();
			foreach (JsonProperty p in _element.EnumerateObject())
			{
				obj[p.Name] = ToObject(p.Value);
			}
			return obj;
		case JsonValueKind.Array:
			return _element.EnumerateArray().Select(ToObject).ToList();
		case JsonValueKind.String:
			return _element.GetString();
		case JsonValueKind.Number:
			// Numbers become the narrowest fitting type of int, long and double: 7 is an int,
			// 3000000000 is a long and 1.5 is a double.
			if (_element.TryGetInt32(out int i)) return i;
			if (_element.TryGetInt64(out long l)) return l;
			return _element.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}

	public bool IsKey(string _key)
	{
		// A key whose value is JSON null counts as absent.
		return values_.ContainsKey(_key) && values_[_key] != null;
	}

	public int GetInt(string _key)
	{
		// Convert.ToInt32 also accepts long, double and numeric string values, and turns a JSON
		// null into 0.
		return Convert.ToInt32(values_[_key], CultureInfo.InvariantCulture);
	}

	public long GetLong(string _key)
	{
		return Convert.ToInt64(values_[_key], CultureInfo.InvariantCulture);
	}

	public bool GetBool(string _key)
	{
		return Convert.ToBoolean(values_[_key], CultureInfo.InvariantCulture);
	}

	/// <summary>無いキーはnull.</summary>
	public string GetString(string _key)
	{
		return IsKey(_key) ? Convert.ToString(values_[_key], CultureInfo.InvariantCulture) : null;
	}

	/// <summary>オブジェクトの値. 無いキーはnull.</summary>
	public JsonData GetJson(string _key)
	{
		Dictionary<string, object> obj = IsKey(_key) ? values_[_key] as Dictionary<string, object> : null;
		return obj == null ? null : new JsonData(obj);
	}

	/// <summary>オブジェクトの配列. 無いキーはnull.</summary>
	public JsonData[] GetJsonArray(string _key)
	{
		IList list = IsKey(_key) ? values_[_key] as IList : null;
		// Elements that are not objects become empty JsonData.
		return list == null ? null : list.Cast<object>().Select(o => new JsonData(o as Dictionary<string, object>)).ToArray();
	}

	/// <summary>数値の配列. 無いキーはnull.</summary>
	public int[] GetIntArray(string _key)
	{
		IList list = IsKey(_key) ? values_[_key] as IList : null;
		return list == null ? null : list.Cast<object>().Select(o => Convert.ToInt32(o, CultureInfo.InvariantCulture)).ToArray();
	}

	/// <summary>JSONの文字列にする.</summary>
	public string CreateJson()
	{
		return JsonSerializer.Serialize(values_);
	}
}

namespace DravoRio.JsonControl
{
}
