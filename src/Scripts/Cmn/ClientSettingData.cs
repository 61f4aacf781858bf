/// <summary>
/// 端末の表示設定.
/// </summary>
public class ClientSettingData
{
	/// <summary>ホーム画面の団員の絵</summary>
	public enum HomeUnitImageType
	{
		Front,		// 顔とコマ
		Big,		// 立ち絵
	}

	public HomeUnitImageType homeUnitImageType = HomeUnitImageType.Front;
}
