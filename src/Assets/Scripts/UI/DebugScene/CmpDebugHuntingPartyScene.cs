/*
 * Debug party setup. On start it builds one clickable label per master unit in a list that is then
 * hidden. An editor row opens the list, and clicking a unit gives it to that row and hides the
 * list again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// DebugHuntingPartyScene用 パーティ編成. 行(CmpDebugHuntingPartyEditor)のユニットをマスターの一覧から選ぶ.
/// </summary>
public class CmpDebugHuntingPartyScene : CmpBaseScene
{
	// ユニット選択リスト
	public GameObject panel_list_;

	// 一覧の項目とそのユニット
	Dictionary<GameObject, MasterUnitData> units_ = new Dictionary<GameObject, MasterUnitData>();

	CmpDebugHuntingPartyEditor lastSelect_;

	public override void _Start()
	{
		UIGrid grid = panel_list_.GetComponentInChildren<UIGrid>();
		foreach (MasterUnitData data in MasterUnitData.Load().Values)
		{
			GameObject item = NGUITools.AddChild(grid.gameObject);
			item.name = "Unit_" + data.id_;
			item.AddComponent<UILabel>().text = data.name_;
			// The collider is added after the label so it has a widget to size to, which makes the
			// label clickable.
			NGUITools.AddWidgetCollider(item);
			UIEventListener.Get(item).onClick = OnClickUnit;
			units_[item] = data;
		}
		grid.Reposition();

		panel_list_.SetActive(false);
	}

	public void OpenSelector(CmpDebugHuntingPartyEditor _editor)
	{
		lastSelect_ = _editor;

		panel_list_.SetActive(true);
	}

	// 一覧のユニットを押したとき
	public void OnClickUnit(GameObject _item)
	{
		// Relies on OpenSelector having run first, since the list stays hidden until then and
		// lastSelect_ is set only there.
		lastSelect_.SetUnit(units_[_item]);

		panel_list_.SetActive(false);
	}
}
