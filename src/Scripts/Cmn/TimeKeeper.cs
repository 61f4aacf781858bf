/*
 * Measures elapsed time on one shared scaled clock. Now adds the real time since its last call,
 * multiplied by speed_, to a static total. Each TimeKeeper records a start point on that clock.
 * Speed calls Now first, so time before the change counts at the old rate. For example, speed 2
 * for one real second adds 2 seconds.
 */
using System;
using UnityEngine;

/// <summary>
/// 経過時間を計る(文字送り、ゲージ、収穫アイコン、破片などの演出用).
/// 時間はSpeedを掛けて進むので、演出を早送りできる.
/// </summary>
public class TimeKeeper
{
	static float speed_ = 1f;
	// 最後に進めた時の実時間と、Speedを掛けて進めた時間
	static double lastRealTime_ = 0;
	static double time_ = 0;

	double startTime_ = 0;

	/// <summary>時間の進む速さを変える(1が等速).</summary>
	public static void Speed(float _speed)
	{
		Now();
		speed_ = _speed;
	}

	static double Now()
	{
		double real = Time.realtimeSinceStartup;
		// Max with 0 stops a negative real-time difference from moving the clock back.
		time_ += Math.Max(0, real - lastRealTime_) * speed_;
		lastRealTime_ = real;
		return time_;
	}

	/// <summary>計測を今から始める.</summary>
	public void SetTime()
	{
		startTime_ = Now();
	}

	/// <summary>SetTimeから_seconds秒経ったか.</summary>
	public bool CheckPassageSeconds(double _seconds)
	{
		return Now() - startTime_ >= _seconds;
	}

	/// <summary>SetTimeから_seconds秒経つまでの残り秒数(過ぎたら0).</summary>
	public double GetTimeLeftSeconds(double _seconds)
	{
		return Math.Max(0, _seconds - (Now() - startTime_));
	}
}
