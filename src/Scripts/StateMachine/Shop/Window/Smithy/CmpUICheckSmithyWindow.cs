/*
 * Shared flow for smithy confirmation windows. A subclass opens the window through OpenWindow or
 * OpenMaterialWindow, which store the ids, counts and gold and fill the labels. OK then calls the
 * subclass's Request, updates the user status on success, and closes with Respond set as the close
 * callback, so results are reported only after the close animation ends. isOverlap_ blocks
 * repeated presses from the first OK until the window is reopened or the error dialog is answered.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Window(鍛冶屋_確認) の共通部分: 何をいくつと金額を表示し、OKでサーバーに送り、成功したら閉じて結果を返す.
/// </summary>
public abstract class CmpUICheckSmithyWindow : CmpUIWindow
{
	// 成功時のデリゲート(ID毎の個数).
	public delegate void OnRespondDelegate(int[] _ids, int[] _nums);

	//============================================================
	// メンバ変数.
	//============================================================
	/// <summary>鍛冶屋メインシーンクラス</summary>
	public CmpSmithyScene scene_;

	/// <summary>labelItems(対象と個数).</summary>
	public UILabel labelItems_;

	/// <summary>labelGold(ゴールド).</summary>
	public UILabel labelGold_;

	/// <summary>成功時のデリゲート.</summary>
	public OnRespondDelegate respondDelegate_ = null;

	/// <summary>対象のIDと個数、ゴールド.</summary>
	protected int[] ids_;
	protected int[] nums_;
	protected int gold_;

	/// <summary>押下制御判定フラグ.</summary>
	bool isOverlap_ = false;

	/// <summary>ウィンドウ表示タスク.</summary>
	protected void OpenWindow(string[] _names, int[] _ids, int[] _nums, int _gold)
	{
		ids_ = _ids;
		nums_ = _nums;
		gold_ = _gold;
		// _names and _nums are paired by index, one line each: names "Iron" and "Wood" with counts
		// 2 and 5 give "Iron ×2" and "Wood ×5" on two lines.
		labelItems_.text = string.Join("\n", _names.Select((_name, i) => _name + " ×" + _nums[i]));
		labelGold_.text = "" + _gold;
		// Reopening clears the lock, since a successful send leaves it set.
		isOverlap_ = false;
		Open();
	}

	/// <summary>選んだ素材で表示.</summary>
	protected void OpenMaterialWindow(List<CmpSelectMaterialItem> _items, int _gold)
	{
		OpenWindow(_items.Select(_item => _item.materialData_.master_.name_).ToArray(), _items.Select(_item => _item.materialData_.master_.id_).ToArray(), _items.Select(_item => _item.selectNum_).ToArray(), _gold);
	}

	/// <summary>サーバーに送る.</summary>
	protected abstract void Request(Action<API.Response> _callback);

	/// <summary>成功を返す.</summary>
	protected virtual void Respond()
	{
		if (respondDelegate_ != null)
		{
			respondDelegate_(ids_, nums_);
		}
	}

	//============================================================
	// UIイベント.
	//============================================================

	/// <summary>決定: 送って、成功したらステータスを更新して閉じる.</summary>
	public void OnClickOKButton()
	{
		// 押下中はなにもしない.
		if (isOverlap_)
		{
			return;
		}
		// The lock is set before the request, so a second OK or a close while the request is
		// pending does nothing.
		isOverlap_ = true;

		scene_.ShowLoadingDialog();
		scene_.isConnect_ = true;
		Request((API.Response _res) =>
		{
			scene_.DismissLoadingDialgog();
			scene_.isConnect_ = false;
			if (_res.isSuccess())
			{
				scene_.SetUserStatus(_res.ReadUserStatus());
				// Respond runs from closeFinishDelegate_, that is, after the close animation.
				closeFinishDelegate_ = Respond;
				Close();
			}
			else
			{
				Singleton<API.Connector>.instance.LaunchError(_res, scene_.parentDialog_, (Dialog.DialogButtonType _type) =>
				{
					// The lock is released on either answer, so the window can be used again. A
					// Positive answer sends the same request again through OnClickOKButton.
					isOverlap_ = false;
					if (_type == Dialog.DialogButtonType.Positive)
					{
						OnClickOKButton();
					}
				});
			}
		});
	}

	/// <summary>やめる.</summary>
	public void OnClickCloseButton()
	{
		// 押下中はなにもしない.
		if (isOverlap_)
		{
			return;
		}
		// Clears any earlier callback so that cancelling never reports a result.
		closeFinishDelegate_ = null;
		Close();
	}
}
