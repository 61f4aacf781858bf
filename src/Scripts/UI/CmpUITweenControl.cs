/*
 * Scales its transform between 0 (closed) and 1 (open) over duration_ seconds of unscaled time,
 * and reports the end through finishDelegate_. Play starts from the current value, so reversing
 * halfway through takes only the remaining distance.
 */
using UnityEngine;

/// <summary>
/// ウィンドウ等の開閉アニメーション.
/// 閉(0)と開(1)の間をduration_秒で進め(スケール)、終わったらfinishDelegate_を呼ぶ.
/// </summary>
public class CmpUITweenControl : MonoBehaviour
{
	public delegate void OnFinishDelegate(CmpUITweenControl _control);

	public float duration_ = 0.2f;
	public OnFinishDelegate finishDelegate_ = null;

	private float value_ = 0.0f;
	private float target_ = 0.0f;
	private bool isPlaying_ = false;

	/// <param name="_forward">true: 開く, false: 閉じる</param>
	public void Play(bool _forward = true)
	{
		target_ = _forward ? 1.0f : 0.0f;
		isPlaying_ = true;
	}

	/// <summary>
	/// アニメーションせずに終わりの状態にする.
	/// </summary>
	public void Skip(bool _forward)
	{
		target_ = _forward ? 1.0f : 0.0f;
		value_ = target_;
		isPlaying_ = false;
		// Skip applies the end state at once and does not call finishDelegate_.
		Apply();
	}

	public void Stop()
	{
		isPlaying_ = false;
	}

	void Update()
	{
		if (!isPlaying_)
		{
			return;
		}
		// Each frame moves by unscaledDeltaTime / duration_, so a full 0 to 1 run takes duration_
		// seconds even when timeScale is 0. At 60 fps with 0.2 s, each step is about 0.083.
		value_ = Mathf.MoveTowards(value_, target_, Time.unscaledDeltaTime / duration_);
		Apply();
		// MoveTowards returns the target exactly once it is within one step, so this equality
		// check is reached.
		if (value_ == target_)
		{
			isPlaying_ = false;
			if (finishDelegate_ != null)
			{
				finishDelegate_(this);
			}
		}
	}

	private void Apply()
	{
		transform.localScale = Vector3.one * value_;
	}
}
