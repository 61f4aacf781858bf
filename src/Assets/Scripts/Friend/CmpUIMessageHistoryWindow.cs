/// <summary>
/// 届いたメッセージの履歴ウィンドウ.
/// </summary>
public class CmpUIMessageHistoryWindow : CmpUIWindow
{
	/// <param name="_userName">自分の名前</param>
	public void OpenWindow(string _userName, CmpFriendSceneMain _scene)
	{
		Open();
	}
}
