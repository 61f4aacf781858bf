/*
 * Rotates through a set of banners on the home screen and reacts to taps on the one showing.
 * SetData resets to the first banner and shows it at once. Update then advances one banner every
 * changeTime_ seconds, wrapping around, but only when there are at least two banners. The name
 * helpers build template image names by swapping the day-of-week mark for a number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ホーム画面のバナー. 掲載中のバナー(お知らせ種別3)を順に切り替えて表示する.
/// </summary>
public class CmpHomeBannar : MonoBehaviour
{
	/// <summary>曜日で画像が替わるバナー(曜日ハンティング)のinfo_flag</summary>
	public const int WeekDayHuntingIndex_ = 1;
	/// <summary>大戦のバナーのinfo_flag</summary>
	public const int WarIndex_ = 2;
	/// <summary>画像名の中で曜日番号(0:日曜...6:土曜)に置き換える個所</summary>
	public const string DayOfWeekMark = "{w}";

	public delegate void WarTapDelegate();
	public WarTapDelegate warTapDelegate_;

	public UI2DSprite sprite_;				///< 表示中のバナー
	public float changeTime_ = 5f;			///< 切り替えの間隔(秒)

	private Bannar[] bannars_ = new Bannar[0];
	private int index_;
	private float time_;

	/// <summary>掲載順(お知らせIDの順)</summary>
	public class Sort_OrderNum : IComparer<API.NoticeData>
	{
		public int Compare(API.NoticeData _a, API.NoticeData _b)
		{
			// Ascending by notice id, so lower ids come first.
			return _a.id_.CompareTo(_b.id_);
		}
	}

	public void SetData(Bannar[] _bannars)
	{
		bannars_ = _bannars;
		index_ = 0;
		time_ = 0f;
		Show();
	}

	void Update()
	{
		time_ += Time.deltaTime;
		// The timer resets to zero instead of carrying the excess over; with three banners the
		// index runs 0, 1, 2, 0.
		if (bannars_.Length > 1 && time_ >= changeTime_)
		{
			time_ = 0f;
			index_ = (index_ + 1) % bannars_.Length;
			Show();
		}
	}

	private void Show()
	{
		if (bannars_.Length > 0)
		{
			sprite_.sprite2D = bannars_[index_].ui2DSprite_;
		}
	}

	/// <summary>表示中のバナーをタップ. 大戦のバナーなら大戦へ.</summary>
	public void TapBannar()
	{
		// Only the war banner reacts, and only when a handler is set.
		if (bannars_.Length > 0 && bannars_[index_].noticeData_.info_flag_ == WarIndex_ && warTapDelegate_ != null)
		{
			warTapDelegate_();
		}
	}

	public int GetDayOfWeekIndex(DateTime _date)
	{
		return (int)_date.DayOfWeek;
	}

	public string GetDayOfWeekBannarName(string _body, int _dayOfWeek)
	{
		return _body.Replace(DayOfWeekMark, _dayOfWeek.ToString());
	}

	/// <summary>画像の指定が無いバナーのテンプレート画像名</summary>
	public string GetBannarName(int _infoFlag, DateTime _now)
	{
		string name = "banner_info" + _infoFlag;
		if (_infoFlag == WeekDayHuntingIndex_)
		{
			// Example: flag 1 on a Wednesday gives "banner_info1_{w}" and then "banner_info1_3";
			// flag 2 gives "banner_info2" unchanged.
			name = GetDayOfWeekBannarName(name + "_" + DayOfWeekMark, GetDayOfWeekIndex(_now));
		}
		return name;
	}
}

/// <summary>
/// バナー一枚.
/// </summary>
public class Bannar
{
	public GameObject obj_;
	public Sprite ui2DSprite_;
	public API.NoticeData noticeData_;

	public Bannar(GameObject _obj, Sprite _sprite, API.NoticeData _noticeData)
	{
		obj_ = _obj;
		ui2DSprite_ = _sprite;
		noticeData_ = _noticeData;
	}
}
