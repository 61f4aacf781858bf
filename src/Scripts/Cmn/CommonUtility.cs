/*
 * Static helpers for Unix time conversion, list and enum utilities, angles, ranking suffixes and
 * rounding facility time.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 共通の便利関数.
/// </summary>
public static class CommonUtility
{
	private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>UNIX時間(秒)をローカル時刻にする.</summary>
	public static DateTime UnixToDate(long _unixTime)
	{
		// Seconds counted from the UTC epoch, then shown in the device's local time zone.
		return UNIX_EPOCH.AddSeconds(_unixTime).ToLocalTime();
	}

	/// <summary>時刻をUNIX時間(秒)にする.</summary>
	public static long DateToTime(DateTime _date)
	{
		// The cast truncates fractional seconds toward zero.
		return (long)(_date.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
	}

	public static T[] ListToArray<T>(ArrayList _list)
	{
		return _list == null ? null : (T[])_list.ToArray(typeof(T));
	}

	public static int GetEnumLength<T>()
	{
		return Enum.GetValues(typeof(T)).Length;
	}

	public static float MySin(float _radian)
	{
		return Mathf.Sin(_radian);
	}

	public static float MyCos(float _radian)
	{
		return Mathf.Cos(_radian);
	}

	/// <summary>度をラジアンにする.</summary>
	public static float Ragian(float _degree)
	{
		return _degree * Mathf.Deg2Rad;
	}

	/// <summary>順位の単位. 日本語なら「位」、でなければ英語の序数(st, nd, rd, th).</summary>
	public static string GetRankingUnit(int _rank, bool _japanese = true)
	{
		if (_japanese)
		{
			return "位";
		}
		// A tens digit of 1 always takes th; 12 gives th, while 22 has tens digit 2 and ones digit
		// 2, so it gives nd.
		if (_rank % 100 / 10 != 1)
		{
			switch (_rank % 10)
			{
			case 1: return "st";
			case 2: return "nd";
			case 3: return "rd";
			}
		}
		return "th";
	}

	/// <summary>施設の残り時間. 秒の端数は1分に切り上げる.</summary>
	public static TimeSpan GetFacilityTimeLeft(TimeSpan _span)
	{
		TimeSpan minutes = new TimeSpan(_span.Days, _span.Hours, _span.Minutes, 0);
		// 1 h 5 min 30 s becomes 1 h 6 min, while an exact 1 h 5 min stays as it is; seconds and
		// smaller parts are dropped before comparing.
		return (_span > minutes) ? minutes.Add(TimeSpan.FromMinutes(1)) : minutes;
	}
}
