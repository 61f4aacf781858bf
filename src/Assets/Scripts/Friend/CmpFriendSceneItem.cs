using UnityEngine;
using Dialog;

/// <summary>
/// フレンド画面の一覧の項目一つ(プレイヤー名・リーダーのユニット).
/// タブごとのボタン: フレンドはメッセージと詳細(詳細から解除)、通知は承認・拒否、申請中は取消、検索は申請.
/// </summary>
public class CmpFriendSceneItem : MonoBehaviour
{
	public UILabel nameLabel_;
	public UILabel levelLabel_;
	public UI2DSprite iconSprite_;
	public UI2DSprite typeSprite_;
	/// <summary>
	/// Exactly one of the four button groups is active, chosen by the tab passed to SetData.
	/// </summary>
	public GameObject friendButtons_;
	public GameObject notificationButtons_;
	public GameObject requestButtons_;
	public GameObject searchButtons_;

	private API.FriendData friend_;
	private CmpFriendSceneMain.Tab tab_;
	private CmpFriendSceneMain scene_;

	/// <summary>
	/// _icon and _optionAsset may be null. With no leader unit, the level label and type icon stay
	/// empty.
	/// </summary>
	public void SetData(API.FriendData _friend, CmpFriendSceneMain.Tab _tab, Sprite _icon, CmpFriendSceneMain _scene, UnitOptionAsset _optionAsset)
	{
		friend_ = _friend;
		tab_ = _tab;
		scene_ = _scene;
		nameLabel_.text = _friend.userName_;
		levelLabel_.text = (_friend.unit_ != null) ? "Lv " + _friend.unit_.lv_ : string.Empty;
		iconSprite_.sprite2D = _icon;
		typeSprite_.sprite2D = (_friend.unit_ != null && _optionAsset != null) ? _optionAsset.GetIcon(_friend.unit_.master_.unitType_) : null;
		friendButtons_.SetActive(_tab == CmpFriendSceneMain.Tab.Friend);
		notificationButtons_.SetActive(_tab == CmpFriendSceneMain.Tab.Notification);
		requestButtons_.SetActive(_tab == CmpFriendSceneMain.Tab.Request);
		searchButtons_.SetActive(_tab == CmpFriendSceneMain.Tab.Search);
	}

	/// <summary>詳細ボタン. フレンドなら詳細ウィンドウから解除できる.</summary>
	public void OnTapInfo()
	{
		if (tab_ == CmpFriendSceneMain.Tab.Friend)
		{
			// Only the Friend tab hands OnTapRemove to the info window, so removal is possible
			// only from there.
			scene_.CreateInfoWindow(friend_, OnTapRemove);
		}
		else
		{
			scene_.CreateInfoWindow(friend_);
		}
	}

	public void OnTapMessage()
	{
		scene_.TapMessageSendButton(friend_.userId_);
	}

	public void OnTapRemove()
	{
		Confirm("フレンド解除", "さんをフレンドから解除します。", CmpFriendSceneMain.ConnectType.Remove);
	}

	public void OnTapApprove()
	{
		Confirm("フレンド承認", "さんのフレンド申請を承認します。", CmpFriendSceneMain.ConnectType.Approve);
	}

	public void OnTapRefuse()
	{
		Confirm("フレンド承認", "さんのフレンド申請を拒否します。", CmpFriendSceneMain.ConnectType.Refuse);
	}

	public void OnTapCancel()
	{
		Confirm("フレンド申請", "さんへのフレンド申請を取り消します。", CmpFriendSceneMain.ConnectType.Cancel);
	}

	public void OnTapRequest()
	{
		// Search results are not confirmed here. The scene first checks the friend list and then
		// builds its own confirm dialog.
		scene_.RequestSearchFriend(friend_.userId_, friend_);
	}

	// 確認ダイアログ(いいえ/はい). はいでシーンが通信する
	private void Confirm(string _title, string _message, CmpFriendSceneMain.ConnectType _type)
	{
		// The scene is the dialog listener. SetWindow stores the id and type that its "はい" handler
		// acts on.
		DialogItem dialog = DialogManager.CreateDialog(_title, string.Empty, friend_.userName_ + _message + "\nよろしいですか?", "いいえ", "はい", true, scene_, false, GameObject.Find("UI Root").transform);
		scene_.SetWindow(dialog, friend_.userId_, _type);
	}
}
