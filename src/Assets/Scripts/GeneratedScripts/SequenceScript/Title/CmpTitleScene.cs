/*
 * Logs in once per tap, copies the login bonus and hunt-friend rewards into UserDataManager, then
 * loads the home scene.
 */
using UnityEngine;

/// <summary>
/// タイトル画面. タップでログインし、ユーザー基本情報、ログインボーナス、友軍の報酬を受け取ってホームへ.
/// </summary>
public class CmpTitleScene : CmpBaseScene
{
	private bool isLogin_ = false;

	public void OnPressTitle()
	{
		// isLogin_ drops repeat taps while a request is pending. A failure clears it, so the error
		// dialog's retry can call OnPressTitle again.
		if (isLogin_)
		{
			return;
		}
		isLogin_ = true;
		Singleton<API.Connector>.instance.Login((API.Response _res) =>
		{
			if (!_res.isSuccess())
			{
				isLogin_ = false;
				Singleton<API.Connector>.instance.LaunchError(_res, uiRootObject_, _type => OnPressTitle(), false);
				return;
			}
			new API.UserBasicData(_res.json_.GetJson("user_basic"));

			UserDataManager user = Singleton<UserDataManager>.instance;
			JsonData bonus = _res.json_.GetJson("login_bonus");
			// Lb_Data records whether a bonus came. When none did, the Lb_ item fields keep their
			// earlier values.
			user.Lb_Data = bonus != null;
			if (bonus != null)
			{
				user.Lb_BonusLoginCount = bonus.GetInt("count");
				user.Lb_ItemType = bonus.GetInt("type");
				user.Lb_ItemId = bonus.GetInt("id");
				user.Lb_ItemCount = bonus.GetInt("volume");
			}
			JsonData friend = _res.json_.GetJson("hunt_friend");
			user.Login_HuntFriendData = friend != null;
			if (friend != null)
			{
				user.Login_HuntFriendCount = friend.GetInt("count");
				user.Login_HuntFriendPoint = friend.GetInt("point");
			}
			Singleton<FadeManager>.instance.LoadLevel("HomeScene");
		});
	}
}
