/*
 * Button types, listener contracts, per-dialog state and the dialog factory. DialogManager creates
 * or wraps a CmpUIDialog in a DialogItem, which links itself to the view. A button press goes to
 * OnClickButton, then to the click callback, and then to Dismiss. When the close animation ends,
 * the dismiss callback runs, and dialogs made from the prefab are destroyed.
 */
using UnityEngine;

namespace Dialog
{
	public enum DialogButtonType
	{
		Positive = 0,
		Negative,
	}

	/// <summary>
	/// ダイアログの結果を受け取る.
	/// OnClickDialogがtrueを返したらダイアログを閉じ、閉じ終わったらOnDismissDialogを呼ぶ.
	/// </summary>
	public interface DialogCallbackListener
	{
		bool OnClickDialog(int _id, DialogButtonType _type);
		void OnDismissDialog(int _id);
	}

	public delegate bool OnClickDialogDelegate(int _id, DialogButtonType _type);
	public delegate void OnDismissDialogDelegate(int _id);

	/// <summary>
	/// 作成したダイアログ一つ分.
	/// </summary>
	public class DialogItem
	{
		/// <summary>
		/// A shared counter across all dialogs, so every DialogItem gets a new id, starting at 1.
		/// </summary>
		private static int lastId_ = 0;

		public int id_;
		/// <summary>
		/// Stays Negative until a button is pressed.
		/// </summary>
		public DialogButtonType lastButtonType_ = DialogButtonType.Negative;

		private CmpUIDialog dialog_;
		private OnClickDialogDelegate clickDelegate_;
		private OnDismissDialogDelegate dismissDelegate_;
		// CreateDialogで作ったものは閉じたら破棄する
		private bool isDestroyOnDismiss_;

		public DialogItem(CmpUIDialog _dialog, OnClickDialogDelegate _click, OnDismissDialogDelegate _dismiss, bool _isDestroyOnDismiss)
		{
			id_ = ++lastId_;
			dialog_ = _dialog;
			// The back link lets the view send its button presses to this item.
			dialog_.dialogItem_ = this;
			clickDelegate_ = _click;
			dismissDelegate_ = _dismiss;
			isDestroyOnDismiss_ = _isDestroyOnDismiss;
		}

		public void Show()
		{
			dialog_.gameObject.SetActive(true);
			dialog_.Open();
		}

		public void Dismiss()
		{
			// The dismiss callback is attached here, so it runs only after the close animation.
			dialog_.closeFinishDelegate_ = OnCloseFinish;
			dialog_.Close();
		}

		public void Destroy()
		{
			// The Unity null check also covers a view that has already been destroyed, and
			// clearing dialog_ makes a second call do nothing.
			if (dialog_)
			{
				Object.Destroy(dialog_.gameObject);
			}
			dialog_ = null;
		}

		public void SetPanelDepth(int _depth)
		{
			dialog_.GetComponent<UIPanel>().depth = _depth;
		}

		internal void OnClickButton(DialogButtonType _type)
		{
			lastButtonType_ = _type;
			// With no click callback, any button closes the dialog. Otherwise the callback returns
			// false to keep the dialog open.
			if (clickDelegate_ == null || clickDelegate_(id_, _type))
			{
				Dismiss();
			}
		}

		private void OnCloseFinish()
		{
			if (dismissDelegate_ != null)
			{
				dismissDelegate_(id_);
			}
			// Dialogs placed in the scene are only closed, so they can be shown again.
			if (isDestroyOnDismiss_)
			{
				Destroy();
			}
		}
	}

	/// <summary>
	/// 汎用ダイアログ(タイトル・サブタイトル・本文・否定/肯定ボタン)を作る.
	/// </summary>
	public static class DialogManager
	{
		public static readonly string PrefabPath = "Prefabs/CommonUI/Dialog";

		/// <summary>
		/// プレハブを先に読み込んでおく.
		/// </summary>
		public static void Load()
		{
			// Loads the prefab in advance so that the first CreateDialog does not load it.
			Singleton<ResourceLoader>.instance.LoadPrefab(PrefabPath);
		}

		/// <param name="_negative">否定ボタンの文言 (nullならボタンなし)</param>
		/// <param name="_isTouchClose">背景タップで閉じる</param>
		/// <param name="_isCloseButton">閉じるボタンを出す</param>
		public static DialogItem CreateDialog(string _title, string _subTitle, string _message, string _negative, string _positive,
			bool _isTouchClose, DialogCallbackListener _listener, bool _isCloseButton, Transform _parent)
		{
			// The listener's two methods are wrapped as delegates. A null listener gives no
			// callbacks, so any button just closes the dialog.
			return CreateDialog(_title, _subTitle, _message, _negative, _positive, _isTouchClose,
				_listener == null ? null : new OnClickDialogDelegate(_listener.OnClickDialog),
				_listener == null ? null : new OnDismissDialogDelegate(_listener.OnDismissDialog),
				_isCloseButton, _parent);
		}

		public static DialogItem CreateDialog(string _title, string _subTitle, string _message, string _negative, string _positive,
			bool _isTouchClose, OnClickDialogDelegate _click, OnDismissDialogDelegate _dismiss, bool _isCloseButton, Transform _parent)
		{
			GameObject obj = NGUITools.AddChild(_parent.gameObject, Singleton<ResourceLoader>.instance.LoadPrefab(PrefabPath));
			CmpUIDialog dialog = obj.GetComponent<CmpUIDialog>();
			dialog.SetText(_title, _subTitle, _message, _negative, _positive);
			dialog.isTouchClose_ = _isTouchClose;
			dialog.closeButton_.SetActive(_isCloseButton);
			// true means the prefab copy is destroyed after it closes.
			return new DialogItem(dialog, _click, _dismiss, true);
		}

		/// <summary>
		/// シーンに置いたダイアログを使う.
		/// </summary>
		public static DialogItem CustomDialog(CmpUIDialog _dialog, DialogCallbackListener _listener)
		{
			// The listener must not be null here. false keeps the scene's dialog object alive
			// after it closes.
			return new DialogItem(_dialog, _listener.OnClickDialog, _listener.OnDismissDialog, false);
		}
	}
}
