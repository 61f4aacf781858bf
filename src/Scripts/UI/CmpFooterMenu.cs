/*
 * Footer menu that shows a new-arrival marker for friend messages, enables or disables all its
 * buttons at once, and moves to the player info scene.
 */
using UnityEngine;

/// <summary>
/// 画面下のメニュー. 新着の表示と、ボタンをまとめて押せなくする.
/// </summary>
public class CmpFooterMenu : MonoBehaviour
{
	public static readonly string PlayerInfoSceneName = "PlayerInfoScene";

	// その他メニューの新着(フレンドのメッセージ)
	public GameObject objNewOther_;

	public void CheckNewArrivals()
	{
		if (objNewOther_)
		{
			// The marker follows UserDataManager.NewFriendMessage and is skipped when no marker
			// object is assigned.
			objNewOther_.SetActive(Singleton<UserDataManager>.instance.NewFriendMessage);
		}
	}

	public void SetEnabledAll(bool _enabled)
	{
		// Passing true includes inactive children, so buttons that are hidden now also get the new
		// state.
		foreach (UIButton button in GetComponentsInChildren<UIButton>(true))
		{
			button.isEnabled = _enabled;
		}
	}

	/// <summary>
	/// プレイヤー情報へ
	/// </summary>
	/// <param name="_beforeLoad">遷移の前に呼ぶ</param>
	public static void GotoPlayerInfoScene(System.Action _beforeLoad)
	{
		if (_beforeLoad != null)
		{
			// _beforeLoad runs before the scene load starts, and may be null.
			_beforeLoad();
		}
		Singleton<FadeManager>.instance.LoadLevel(PlayerInfoSceneName);
	}
}
