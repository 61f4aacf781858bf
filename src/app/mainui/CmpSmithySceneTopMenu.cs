/*
 * Four button handlers for the smithy's top menu: each one only passes its own DrawType to the
 * scene_ set in the inspector, which does the actual switch of view, and the menu keeps no state
 * of its own.
 */
using UnityEngine;

/// <summary>
/// 鍛冶場のトップメニュー: 各画面へのボタン.
/// </summary>
public class CmpSmithySceneTopMenu : MonoBehaviour
{
	// スミス画面.
	public CmpSmithyScene scene_;

	// 装備作成.
	public void OnClickButtonEquipCreate()
	{
		scene_.ChangeDrawType(CmpSmithyScene.DrawType.EquipCreate);
	}

	// 装備売却.
	public void OnClickButtonEquipSell()
	{
		scene_.ChangeDrawType(CmpSmithyScene.DrawType.EquipSell);
	}

	// 素材売却.
	public void OnClickButtonMaterialSell()
	{
		scene_.ChangeDrawType(CmpSmithyScene.DrawType.MaterialSell);
	}

	// 素材解体.
	public void OnClickButtonMaterialScrap()
	{
		scene_.ChangeDrawType(CmpSmithyScene.DrawType.MaterialScrap);
	}
}
