/*
 * Keeps a per-image flag in PlayerPrefs, under a fixed prefix plus the image name, and rebuilds
 * table-style rows from it. GetHuntUnitNewData returns rows only for names with a saved key, in
 * the order given.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 端末に保存する表(行はContentValues). ユニットの「New」を見たかどうかを画像名ごとに持つ.
/// </summary>
public static class LocalSaveAccess
{
	/// <summary>hunt_unit_newの列</summary>
	public enum HuntUnitNewParam
	{
		image_name,
		flag,		// 1:New演出を見た
	}

	private const string KEY_HUNT_UNIT_NEW = "hunt_unit_new/";

	/// <summary>_imgNamesのうち保存されている行.</summary>
	public static List<ContentValues> GetHuntUnitNewData(List<string> _imgNames)
	{
		List<ContentValues> rows = new List<ContentValues>();
		foreach (string imgName in _imgNames)
		{
			if (PlayerPrefs.HasKey(KEY_HUNT_UNIT_NEW + imgName))
			{
				Dictionary<string, object> values = new Dictionary<string, object>();
				values[HuntUnitNewParam.image_name.ToString()] = imgName;
				values[HuntUnitNewParam.flag.ToString()] = PlayerPrefs.GetInt(KEY_HUNT_UNIT_NEW + imgName);
				rows.Add(new ContentValues(values));
			}
		}
		return rows;
	}

	public static void UpdateUnitNewData(string _imgName, int _flag)
	{
		PlayerPrefs.SetInt(KEY_HUNT_UNIT_NEW + _imgName, _flag);
		// Written to disk on every update, so the flag survives an abrupt quit.
		PlayerPrefs.Save();
	}
}
