/*
 * Confirmation window for selling selected materials, which reuses the base's material display and
 * sends the sale to the server.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Window(鍛冶屋_素材売却確認): 売る素材と個数、取得ゴールド.
/// </summary>
public class CmpUICheckSellMaterialNumWindow : CmpUICheckSmithyWindow
{
	public void OpenWindow(List<CmpSelectMaterialItem> _items, int _gold)
	{
		OpenMaterialWindow(_items, _gold);
	}

	protected override void Request(Action<API.Response> _callback)
	{
		// ids_, nums_ and gold_ are the values that OpenMaterialWindow stored.
		Singleton<API.Connector>.instance.SellMaterials(_callback, ids_, nums_, gold_);
	}
}
