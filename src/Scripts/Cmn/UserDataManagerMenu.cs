/// <summary>
/// メニューの新着と、端末ごとのローカルプッシュ通知の許可(建設完了・スタミナ回復. 初期値は許可).
/// </summary>
public partial class UserDataManager
{
	/// <summary>フレンドの新着メッセージ(フッターのその他メニューに新着を出す)</summary>
	public bool NewFriendMessage { get; set; }

	/// <summary>
	/// Push permissions are stored on the device through SaveDataManager. A key that has never been
	/// set reads as 1, so both permissions start on.
	/// </summary>
	public bool GetPushPermissionBuild()
	{
		return SaveDataManager.GetInstance().Get(SaveData.SD_INT.push_permission_build, 1) == 1;
	}

	public void SetPushPermissionBuild(bool _permission)
	{
		// true is stored as 1 and false as 0; any stored value other than 1 reads back as off.
		SaveDataManager.GetInstance().Set(SaveData.SD_INT.push_permission_build, _permission ? 1 : 0);
	}

	public bool GetPushPermissionStamina()
	{
		return SaveDataManager.GetInstance().Get(SaveData.SD_INT.push_permission_stamina, 1) == 1;
	}

	public void SetPushPermissionStamina(bool _permission)
	{
		SaveDataManager.GetInstance().Set(SaveData.SD_INT.push_permission_stamina, _permission ? 1 : 0);
	}
}
