/*
 * Keeps small per-device values in Unity PlayerPrefs, keyed by the name of an enum member.
 * SaveData holds the key enums, and SaveDataManager is one lazily created instance with Get and
 * Set overloads for int and string keys. Each Set writes the value and then calls
 * PlayerPrefs.Save, so it reaches storage at once. Keys come from ToString, so renaming a member
 * leaves its old stored value unread.
 */
using UnityEngine;

/// <summary>
/// 端末に保存する値の名前.
/// </summary>
public class SaveData
{
	public enum SD_INT
	{
		last_use_unit_party_num,		// 最後に使ったパーティ番号
		version_notice_server,			// お知らせのリビジョン
		chat_latest_send_datetime,		// 最後に見たチャットの日時
		last_time_show_simple_notice,	// 簡易お知らせを最後に見た日時
		last_id_show_simple_notice,		// 簡易お知らせを最後に見たID
		push_permission_build,			// 建設完了のプッシュ通知(1:受け取る)
		push_permission_stamina,		// スタミナ回復のプッシュ通知(1:受け取る)
	}

	public enum SD_STR
	{
		debug_party_ability,			// デバッグ用パーティアビリティ
	}
}

/// <summary>
/// SaveDataの値をPlayerPrefsに保存する.
/// </summary>
public class SaveDataManager
{
	/// <summary>
	/// Created on the first GetInstance call and then reused; it holds no state apart from this
	/// reference.
	/// </summary>
	private static SaveDataManager instance_ = null;

	public static SaveDataManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new SaveDataManager();
		}
		return instance_;
	}

	public int Get(SaveData.SD_INT _key, int _default)
	{
		// _default is returned when the key has never been stored.
		return PlayerPrefs.GetInt(_key.ToString(), _default);
	}

	public void Set(SaveData.SD_INT _key, int _value)
	{
		PlayerPrefs.SetInt(_key.ToString(), _value);
		PlayerPrefs.Save();
	}

	public string Get(SaveData.SD_STR _key, string _default)
	{
		return PlayerPrefs.GetString(_key.ToString(), _default);
	}

	public void Set(SaveData.SD_STR _key, string _value)
	{
		PlayerPrefs.SetString(_key.ToString(), _value);
		PlayerPrefs.Save();
	}
}
