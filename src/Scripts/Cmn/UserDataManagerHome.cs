/*
 * Adds home-screen state to UserDataManager: login bonus values, rewards for fighting as another
 * player's ally, device display settings and notice lists grouped by NoticeType. Notices are
 * collected with Add and ordered with Sort. Current then picks the notice shown at a given time by
 * taking the first match in list order. Sort should therefore run before Current so that the match
 * with the newest start is returned.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ホーム画面で使う、ログインボーナスとお知らせ.
/// </summary>
public partial class UserDataManager
{
	/// <summary>お知らせの種別ごとの置き場</summary>
	public enum NoticeType
	{
		News,			// info_type:1 ニュース
		Gatsha,			// info_type:2 ガシャ
		GatshaLimit,	// info_type:6 限定ガシャ
	}

	// ログインボーナス(ログインで受け取り、ホーム画面で表示したら戻す)
	public bool Lb_Data { get; set; }
	public int Lb_BonusLoginCount { get; set; }
	/// <summary>RewardData.TYPEの値(1:ユニット 2:素材 3:装備 4:ゴルド...)</summary>
	public int Lb_ItemType { get; set; }
	public int Lb_ItemId { get; set; }
	public int Lb_ItemCount { get; set; }

	// 他のプレイヤーの友軍として戦った報酬(ログインで受け取る)
	public bool Login_HuntFriendData { get; set; }
	public int Login_HuntFriendCount { get; set; }
	public int Login_HuntFriendPoint { get; set; }

	/// <summary>端末の表示設定</summary>
	public ClientSettingData ClientSettingData { get; set; } = new ClientSettingData();

	/// <summary>
	/// A type gets its list on the first Clear or Add; a type with no entry has had neither.
	/// </summary>
	private Dictionary<NoticeType, List<API.NoticeData>> noticeDetailData_ = new Dictionary<NoticeType, List<API.NoticeData>>();

	/// <summary>お知らせが更新されたので、WebViewのキャッシュを消す.</summary>
	public void RequestWebViewCacheClear()
	{
		CustomWebView.WebViewDialogManager.ClearCache();
	}

	public void NoticeDetailDataClear(NoticeType _type)
	{
		noticeDetailData_[_type] = new List<API.NoticeData>();
	}

	public void NoticeDetailDataAdd(NoticeType _type, API.NoticeData _data)
	{
		if (!noticeDetailData_.ContainsKey(_type))
		{
			NoticeDetailDataClear(_type);
		}
		noticeDetailData_[_type].Add(_data);
	}

	/// <summary>掲載開始の新しい順に並べる.</summary>
	public void NoticeDetailDataSort(NoticeType _type)
	{
		if (noticeDetailData_.ContainsKey(_type))
		{
			// Comparing b to a gives descending start times; starts of day 1, 3 and 2 end up
			// ordered 3, 2, 1.
			noticeDetailData_[_type].Sort((a, b) => b.available_start_.CompareTo(a.available_start_));
		}
	}

	/// <summary>_nowに掲載中のお知らせ(並べた順で最初のもの). 無ければnull.</summary>
	public API.NoticeData NoticeDetailDataCurrent(NoticeType _type, DateTime _now)
	{
		if (!noticeDetailData_.ContainsKey(_type))
		{
			return null;
		}
		// Both bounds are inclusive; the result is null when no notice covers _now.
		return noticeDetailData_[_type].Find(data => data.available_start_ <= _now && _now <= data.available_end_);
	}
}
