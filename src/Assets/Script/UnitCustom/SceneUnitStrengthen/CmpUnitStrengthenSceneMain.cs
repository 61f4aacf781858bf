/// <summary>
/// ユニット強化シーン(UnitStrengthenScene)のメインクラス. 一覧で触ったユニットをユニットウィンドウに出す.
/// </summary>
public class CmpUnitStrengthenSceneMain : CmpBaseScene
{
	// ユニットウィンドウ
	public CmpUnitInfoWindow unitInfoWindow_ = null;
	// チュートリアル中(一覧をスクロールさせない)
	public bool tutorialFlag = false;

	/// <summary>
	/// ユニットウィンドウを開く.
	/// </summary>
	public void SetWindow(AllInOneUnitData _data)
	{
		unitInfoWindow_.SetData(_data, null, null, null);
	}
}
