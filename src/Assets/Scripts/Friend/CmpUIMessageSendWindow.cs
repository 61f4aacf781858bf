/// <summary>
/// フレンドへのメッセージ送信ウィンドウ.
/// </summary>
public class CmpUIMessageSendWindow : CmpUIWindow
{
	/// <param name="_sendUserId">送り先のユーザーID</param>
	public void OpenWindow(int _sendUserId, CmpFriendSceneMain _scene)
	{
		// Opens through the base window; the caller supplies the recipient ID and the scene.
		Open();
	}
}
