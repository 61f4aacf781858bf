/*
 * Shows the confirmation for a gacha draw paid with friend points or spirit stones. A SetData_
 * variant stores the gacha id, count and first-draw type and shows whether the player can afford
 * it. Yes starts the scene's _ExeGatshaResult coroutine once. This window's own _ExeGatshaResult
 * sends the draw request, waits for the response, stores the new balances and presents, and
 * reports a code.
 */
using System;
using System.Collections;
using UnityEngine;
using API;

/// <summary>
/// ガチャを引く確認ウィンドウ(Prefabs/Gatsha/GatshaConfirmationWindow).
/// 「はい」でガチャトップの_ExeGatshaResultを動かし、そこから呼ばれる_ExeGatshaResultでガチャを引く.
/// </summary>
public class CmpGatshaConfirmationWindow : CmpUIWindow
{
	public UILabel messageLabel_;	// 何を何回引くか
	public UILabel pointLabel_;		// 所持 → 引いた後
	public GameObject yesButton_;
	public GameObject noButton_;

	private CmpGatshaSceneMain scene_ = null;
	private int gashaId_ = 0;
	private int count_ = 0;
	private int firstType_ = 0;
	private bool isTap_ = false;

	/// <summary>友軍Pで引く.</summary>
	/// <param name="_firstType">0:通常 1:初回 2:1日1回目</param>
	/// <param name="_owned">所持している友軍P</param>
	public void SetData_Friend(CmpGatshaSceneMain _scene, int _gashaId, string _name, int _count, int _firstType, int _owned, int _cost)
	{
		SetData(_scene, _gashaId, _name, _count, _firstType, _owned, _cost, "友軍P");
	}

	/// <summary>精霊石で引く.</summary>
	public void SetData_Stone(CmpGatshaSceneMain _scene, int _gashaId, string _name, int _count, int _firstType, int _owned, int _cost)
	{
		SetData(_scene, _gashaId, _name, _count, _firstType, _owned, _cost, "精霊石");
	}

	private void SetData(CmpGatshaSceneMain _scene, int _gashaId, string _name, int _count, int _firstType, int _owned, int _cost, string _pointName)
	{
		scene_ = _scene;
		gashaId_ = _gashaId;
		count_ = _count;
		firstType_ = _firstType;

		// 足りなければ引けない
		bool enough = _count > 0 && _owned >= _cost;
		messageLabel_.text = enough ? _name + "を" + _count + "回引きますか？" : _pointName + "が足りません。";
		// Owning 500 with cost 300 shows "500 → 200"; when points are short the right side is a
		// dash.
		pointLabel_.text = _pointName + " " + _owned + " → " + (enough ? (_owned - _cost).ToString() : "-");
		yesButton_.SetActive(enough);
	}

	/// <summary>チュートリアルでは「いいえ」を押せない.</summary>
	public void SetTutorial()
	{
		noButton_.SetActive(false);
	}

	public void OnClickYesButton()
	{
		// isTap_ blocks repeat taps and is not cleared anywhere in this class; the state check
		// ignores taps until the window is in its View state.
		if (isTap_ || state_ != State.View)
		{
			return;
		}
		isTap_ = true;
		scene_.StartCoroutine(scene_._ExeGatshaResult());
	}

	public void OnClickNoButton()
	{
		// No is ignored once yes has started a draw, so the window is not destroyed after that
		// point.
		if (isTap_)
		{
			return;
		}
		closeFinishDelegate_ = () => { Destroy(gameObject); };
		Close();
	}

	/// <summary>
	/// ガチャを引く通信. 成功なら-1、失敗ならサーバーのエラーコード(通信できなければ-2)を_callbackに返す.
	/// </summary>
	public IEnumerator _ExeGatshaResult(Action<int> _callback)
	{
		Response res = null;
		Singleton<Connector>.instance.ExeGashapon((Response _res) => { res = _res; }, gashaId_, count_, firstType_);
		// Polls once per frame, so the coroutine ends only after the connector callback has run.
		while (res == null)
		{
			yield return null;
		}
		if (res.isSuccess())
		{
			// 払った後の友軍Pと精霊石
			UserStatusData status = res.ReadUserStatus();
			Singleton<UserDataManager>.instance.FriendPoint = status.friend_point_;
			Singleton<UserDataManager>.instance.SpiritStone = status.sstone_;
			// 引いたユニットは結果画面へ
			Singleton<IntentManager>.instance.getIntent("Gatsha").putObject("PresentList", res.ReadPresents());
			_callback(-1);
		}
		else
		{
			_callback(res.resultInfo_ == null ? -2 : res.resultInfo_.err_code_);
		}
	}
}
