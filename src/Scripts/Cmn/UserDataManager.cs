/*
 * Holds the player's account values in one UserDataManager that Singleton shares and keeps across
 * scenes. Most members are plain properties that other code writes and reads. SetUserBasic fills
 * the name, search key and push flag from a JSON object. The class is partial; its home, hunting,
 * menu and tutorial members are declared in the files that follow.
 */
using UnityEngine;

/// <summary>
/// ユーザーデータを保持する.
/// </summary>
public partial class UserDataManager : Singleton<UserDataManager>
{
	public string BundleVersion { get; set; }

	// ユーザーステータス(CmpBaseScene.SetUserStatusで更新)
	public int MaxGold { get; set; }
	public int Gold { get; set; }
	public int MaxFood { get; set; }
	public int Food { get; set; }
	/// <summary>スタミナの石</summary>
	public int SpiritStone { get; set; }
	/// <summary>施設の資材</summary>
	public int FacilitySutff { get; set; }
	/// <summary>傭兵レベルと経験値</summary>
	public int Level { get; set; }
	public int Exp { get; set; }
	public int MaxStamina { get; set; }
	public int Stamina { get; set; }
	/// <summary>スタミナ全回復までの秒数</summary>
	public int TimeStamina { get; set; }
	/// <summary>スタミナ回復に要る石の数</summary>
	public int StoneCountStamina { get; set; } = 1;
	/// <summary>所持できるユニット数</summary>
	public int MaxUnit { get; set; }
	public int FriendMax { get; set; }
	public int FriendPoint { get; set; }
	/// <summary>戦況(1:開戦中 2:...)</summary>
	public int WarPhaseStatus { get; set; }

	// ユーザー基本情報(SetUserBasicで更新)
	public string UserName { get; set; }
	/// <summary>フレンドID検索キー</summary>
	public string SeachKey { get; set; }
	public int PushNoticeFlag { get; set; }

	/// <summary>
	/// Reads only the keys name, search_key and push_notice_flag; every other user value is left as
	/// it is.
	/// </summary>
	public void SetUserBasic(JsonData _json)
	{
		UserName = _json.GetString("name");
		SeachKey = _json.GetString("search_key");
		PushNoticeFlag = _json.GetInt("push_notice_flag");
	}
}
