/*
 * Generic dialog view. SetText fills its labels, and every button, background tap or close tap is
 * forwarded as Positive or Negative to the DialogItem linked to it, which decides whether to
 * close.
 */
using UnityEngine;

/// <summary>
/// ダイアログの基底クラス.
/// ボタンが押されたらDialog.DialogItemに押されたボタンを返す.
/// </summary>
public class CmpUIDialog : CmpUIWindow
{
	public UILabel subTitleLabel_;
	public UILabel messageLabel_;
	public UILabel positiveLabel_;
	public UILabel negativeLabel_;
	public GameObject negativeButton_;
	public GameObject closeButton_;

	internal Dialog.DialogItem dialogItem_ = null;
	// 背景タップで閉じるか
	internal bool isTouchClose_ = false;

	/// <summary>
	/// 文言を設定する. _negativeがnullなら否定ボタンは出さない.
	/// </summary>
	public void SetText(string _title, string _subTitle, string _message, string _negative, string _positive)
	{
		SetTitle(_title);
		subTitleLabel_.text = _subTitle;
		messageLabel_.text = _message;
		positiveLabel_.text = _positive;
		negativeLabel_.text = _negative;
		// A null negative text hides the button, which gives a dialog with only one button.
		negativeButton_.SetActive(_negative != null);
	}

	public void OnClickPositiveButton()
	{
		OnClickButton(Dialog.DialogButtonType.Positive);
	}

	public void OnClickNegativeButton()
	{
		OnClickButton(Dialog.DialogButtonType.Negative);
	}

	/// <summary>
	/// 閉じるボタン・背景のタップ (否定として返す)
	/// </summary>
	public void OnClickCloseButton()
	{
		// Background taps also arrive here, so they count as Negative only when touch-close is
		// allowed or the close button is visible.
		if (isTouchClose_ || closeButton_.activeSelf)
		{
			OnClickButton(Dialog.DialogButtonType.Negative);
		}
	}

	private void OnClickButton(Dialog.DialogButtonType _type)
	{
		// 表示中のみ受け付ける
		if (state_ == State.View && dialogItem_ != null)
		{
			dialogItem_.OnClickButton(_type);
		}
	}
}
