/*
 * Turns NGUI press and release messages into a tap or a repeating long-tap callback, timed with
 * real time so that timeScale has no effect. A press that is released within 0.5 s is a tap. A
 * press held longer fires longTappingDelegate_ at 0.5 s and then every 0.1 s until release.
 */
using UnityEngine;

/// <summary>
/// ボタンの長押し判定: 短く押して離せばタップ、押し続ければ一定間隔で長押し中を返す.
/// </summary>
public class CmpLongTapManager : MonoBehaviour
{
	public delegate void OnTapDelegate();

	//長押しになるまでと繰り返しの間隔.
	public static readonly float LONG_TAP_TIME = 0.5f;
	public static readonly float LONG_TAP_INTERVAL = 0.1f;

	//長押し中.
	public OnTapDelegate longTappingDelegate_;
	//タップ.
	public OnTapDelegate tapDelegate_;

	bool isPress_ = false;
	bool isLongTap_ = false;
	float nextTime_ = 0;

	void Update()
	{
		// With a press at t = 0, this fires at 0.5, 0.6, 0.7 and so on for as long as isPress_
		// stays true.
		if (isPress_ && nextTime_ <= Time.realtimeSinceStartup)
		{
			// Once set, this stops the release in OnPress from also counting as a tap.
			isLongTap_ = true;
			nextTime_ = Time.realtimeSinceStartup + LONG_TAP_INTERVAL;
			if (longTappingDelegate_ != null)
			{
				longTappingDelegate_();
			}
		}
	}

	void OnPress(bool _pressed)
	{
		if (_pressed)
		{
			isLongTap_ = false;
			nextTime_ = Time.realtimeSinceStartup + LONG_TAP_TIME;
		}
		else if (isPress_ && !isLongTap_ && tapDelegate_ != null)
		{
			tapDelegate_();
		}
		isPress_ = _pressed;
	}

	// 長押しを止める(離すまで何も返さない).
	public void CancelLongTap()
	{
		// Clearing isPress_ stops the repeats in Update, and the release then fails the isPress_
		// check, so no tap follows either.
		isPress_ = false;
	}
}
