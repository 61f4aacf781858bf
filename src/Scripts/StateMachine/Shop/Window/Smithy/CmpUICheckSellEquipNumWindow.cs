/*
 * Confirmation window for selling selected equipment, which sends the ids, counts and gold gained
 * to the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Window(鍛冶屋_装備売却確認): 売る装備と個数、取得ゴールド.
/// </summary>
public class CmpUICheckSellEquipNumWindow : CmpUICheckSmithyWindow
{
	public void OpenWindow(List<CmpSelectSellEquipItem> _items, int _gold)
	{
		// All three arrays are built from the same list in the same order, so index i of the
		// names, ids and counts refers to one item.
		OpenWindow(_items.Select(_item => _item.equipData_.master_.name_).ToArray(), _items.Select(_item => _item.equipData_.master_.id_).ToArray(), _items.Select(_item => _item.selectNum_).ToArray(), _gold);
	}

	protected override void Request(Action<API.Response> _callback)
	{
		Singleton<API.Connector>.instance.SellFitments(_callback, ids_, nums_, gold_);
	}
}
