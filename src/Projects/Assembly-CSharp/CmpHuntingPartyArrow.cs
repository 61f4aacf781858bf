/*
 * Shows the left and right arrows for a zero-based index checked against maxIndex_. Taps are
 * forwarded to the delegates given by SetTouchDelegate unless touches have been disabled.
 */
using UnityEngine;

/// <summary>
/// 左右の矢印. 今の位置と最後の位置から矢印を出し分け、タップで登録した処理を呼ぶ.
/// </summary>
public class CmpHuntingPartyArrow : MonoBehaviour
{
	public delegate void ArrowTouchDelegate();

	public GameObject objRightArrow_;
	public GameObject objLeftArrow_;

	private ArrowTouchDelegate rightDelegate_ = null;
	private ArrowTouchDelegate leftDelegate_ = null;
	private int maxIndex_ = 0;
	private bool isTouch_ = true;

	public void SetTouchDelegate(ArrowTouchDelegate _right, ArrowTouchDelegate _left)
	{
		rightDelegate_ = _right;
		leftDelegate_ = _left;
	}

	public void SetMaxIndex(int _max)
	{
		maxIndex_ = _max;
	}

	/// <summary>_index(0から)の位置の矢印にする.</summary>
	public void SetArrow(int _index)
	{
		objLeftArrow_.SetActive(_index > 0);
		// With maxIndex_ 2, index 0 shows only the right arrow, 1 shows both and 2 shows only the
		// left; if SetMaxIndex is never called the right arrow never appears.
		objRightArrow_.SetActive(_index < maxIndex_);
	}

	public void SetEnabledArrowTouch(bool _enabled)
	{
		isTouch_ = _enabled;
	}

	public void TapRightArrow()
	{
		if (isTouch_ && rightDelegate_ != null)
		{
			rightDelegate_();
		}
	}

	public void TapLeftArrow()
	{
		if (isTouch_ && leftDelegate_ != null)
		{
			leftDelegate_();
		}
	}
}
