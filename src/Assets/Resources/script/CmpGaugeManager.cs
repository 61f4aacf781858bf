/*
 * Fills a progress bar from 0 to 1 over one second after SetData, then calls the given callback
 * once.
 */
using System;
using UnityEngine;

/// <summary>
/// ゲージが溜まる演出. 溜まりきったらSetDataのコールバックを呼ぶ.
/// </summary>
public class CmpGaugeManager : MonoBehaviour
{
	// 溜まるまでの秒数
	private const float GAUGE_SECOND = 1.0f;

	public UIProgressBar bar_;

	private TimeKeeper time_ = new TimeKeeper();
	private Action endDelegate_ = null;

	public void SetData(Action _end)
	{
		endDelegate_ = _end;
		time_.SetTime();
		bar_.value = 0f;
	}

	void Update()
	{
		if (endDelegate_ == null)
		{
			return;
		}
		bar_.value = 1f - (float)time_.GetTimeLeftSeconds(GAUGE_SECOND) / GAUGE_SECOND;
		if (time_.CheckPassageSeconds(GAUGE_SECOND))
		{
			// The callback is cleared before it runs, so calling SetData inside it starts a new
			// fill instead of being wiped.
			Action end = endDelegate_;
			endDelegate_ = null;
			end();
		}
	}
}
