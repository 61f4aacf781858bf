/*
 * Confirmation window for scrapping selected materials, which also shows and sends the food gained
 * along with the ids, counts and gold cost.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Window(鍛冶屋_素材解体確認): 解体する素材と個数、消費ゴールドと取得食料.
/// </summary>
public class CmpUICheckScrapMaterialNumWindow : CmpUICheckSmithyWindow
{
	/// <summary>labelFood(取得食料).</summary>
	public UILabel labelFood_;

	int food_ = 0;

	public void OpenWindow(List<CmpSelectMaterialItem> _items, int _costGold, int _getFood)
	{
		// The food is kept so that Request can send it after the player presses OK.
		food_ = _getFood;
		labelFood_.text = "" + _getFood;
		OpenMaterialWindow(_items, _costGold);
	}

	protected override void Request(Action<API.Response> _callback)
	{
		Singleton<API.Connector>.instance.ScrapMaterials(_callback, ids_, nums_, gold_, food_);
	}
}
