/// <summary>
/// ユニット強化シーン(UnitStrengthenScene)のメインクラス. 一覧で触ったユニットをユニットウィンドウに出す.
/// </summary>
public class CmpUnitStrengthenSceneMain : CmpBaseScene
{
	// ユニットウィンドウ
	public CmpUnitInfoWindow unitInfoWindow_ = null;
	// チュートリアル中(一覧をスクロールさせない)
	public bool tutorialFlag = false;
	// ユニット一覧
	public UIGrid grid_;
	// 一覧の項目を触った時の処理
	public CmpUnitStrengthenDelegate unitDelegate_;

	public override void _Start()
	{
		LoadUnits();
	}

	/// <summary>
	/// 所持ユニットを読み込んで一覧にする.
	/// </summary>
	private void LoadUnits()
	{
		// On failure the error dialog's button calls LoadUnits again, and each press retries the
		// request. Nothing is added to the grid before a success.
		Singleton<API.Connector>.instance.GetUnitList_server((API.Response _res) =>
		{
			if (!_res.isSuccess())
			{
				Singleton<API.Connector>.instance.LaunchError(_res, uiRootObject_, (Dialog.DialogButtonType _type) => LoadUnits(), false);
				return;
			}
			foreach (API.UnitData unit in _res.ReadUnits(true))
			{
				// Each server unit is converted to AllInOneUnitData and given the shared delegate,
				// which handles touches on its item.
				CmpUnitItem.Create(grid_.gameObject, AllInOneUnitData.Parse(unit), unitDelegate_);
			}
			// The grid is laid out once, after all items are added.
			grid_.Reposition();
		});
	}

	/// <summary>
	/// ユニットウィンドウを開く.
	/// </summary>
	public void SetWindow(AllInOneUnitData _data)
	{
		unitInfoWindow_.SetData(_data, null, null, null);
	}
}
