/// <summary>
/// 無限ダンジョンの開催期間外のお知らせ.
/// </summary>
public class CmpEndlessDungeonNoticeWindow : CmpUIWindow
{
	/// <summary>閉じるボタン</summary>
	public void OnClickClose()
	{
		// Only hides this notice; nothing else changes.
		Close();
	}
}
