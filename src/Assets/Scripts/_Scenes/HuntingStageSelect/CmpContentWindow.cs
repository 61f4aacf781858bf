/*
 * Lists the areas of one stage. Load fetches the item prefab once into a static field that every
 * window shares, so Load must finish before SetAreaItemList. Each built item is mapped to its area
 * in itemList_, and the click handlers look the area up there. Going back clears the list and
 * shows the parent stage window again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 選んだステージのエリア一覧. エリアを押すとareaSelectDelegate_、項目の委任・情報ボタンはclickInterface_に渡す.
/// </summary>
public class CmpContentWindow : MonoBehaviour
{
	public static readonly string ItemPrefabPath = "Prefabs/HuntingStage/AreaItem";

	private static GameObject itemPrefab_ = null;

	// エリアの状態(HuntingStage.STATUSの順)
	private static readonly string[] StatusText = { "未開放", string.Empty, "クリア", "完全制覇" };

	public UIGrid grid_;
	public UILabel stageNameLabel_;

	public Action<HuntingStage.SubHuntArea> areaSelectDelegate_ = null;
	public AreaItemInterface clickInterface_ = null;
	public string parentStageName_ = string.Empty;
	public CmpStageWindow parentWindow_ = null;

	private Dictionary<GameObject, HuntingStage.SubHuntArea> itemList_ = new Dictionary<GameObject, HuntingStage.SubHuntArea>();

	/// <summary>項目のプレハブを読み込む</summary>
	public static IEnumerator Load()
	{
		return CmpStageWindow.LoadItemPrefab(ItemPrefabPath, _prefab => itemPrefab_ = _prefab);
	}

	/// <summary>エリアの消費スタミナ(スタミナ半分のボーナス中は半分、切り上げ)</summary>
	public static int GetStamina(HuntingStage.SubHuntArea _area)
	{
		// Rounded up: 15 stamina with the bonus costs 8, and 10 costs 5.
		return _area.bonus_type_ == HuntingStage.BONUS_TYPE.Stamina0_5 ? Mathf.CeilToInt(_area.stamina_ / 2.0f) : _area.stamina_;
	}

	public void SetVisible(bool _visible)
	{
		gameObject.SetActive(_visible);
	}

	public void Clear()
	{
		CmpStageWindow.ClearItems(itemList_);
	}

	/// <summary>ステージのエリアを並べて出す</summary>
	public void SetAreaItemList(HuntingStage.SubHuntStage _stage)
	{
		// Old items are removed first, so one stage's list never mixes with the last.
		Clear();
		parentStageName_ = _stage.name_;
		stageNameLabel_.text = _stage.name_;
		foreach (HuntingStage.SubHuntArea area in _stage.area_)
		{
			GameObject item = NGUITools.AddChild(grid_.gameObject, itemPrefab_);
			item.name = "Area_" + area.id_;
			// The prefab must have children named Name, Stamina, Status and Bonus; Find with a
			// plain name looks only at direct children.
			item.transform.Find("Name").GetComponent<UILabel>().text = area.name_;
			item.transform.Find("Stamina").GetComponent<UILabel>().text = "スタミナ " + GetStamina(area);
			item.transform.Find("Status").GetComponent<UILabel>().text = StatusText[(int)area.status_];
			item.transform.Find("Bonus").GetComponent<UILabel>().text = area.bonus_type_ == HuntingStage.BONUS_TYPE.Stamina0_5 ? "スタミナ半分" : string.Empty;
			item.GetComponent<UIButton>().isEnabled = area.status_ != HuntingStage.STATUS.Lock;
			itemList_[item] = area;
		}
		grid_.Reposition();
		SetVisible(true);
	}

	/// <summary>エリアの項目を押した(未開放は押せない)</summary>
	public void OnClickItem(GameObject _item)
	{
		// Locked areas have their button disabled, so this check ignores them.
		if (_item.GetComponent<UIButton>().isEnabled)
		{
			areaSelectDelegate_(itemList_[_item]);
		}
	}

	/// <summary>項目の委任ボタン</summary>
	public void OnClickDelegation(GameObject _item)
	{
		clickInterface_.OnClickAreaItemDelegation(itemList_[_item]);
	}

	/// <summary>項目の情報ボタン</summary>
	public void OnClickInformation(GameObject _item)
	{
		clickInterface_.OnClickAreaItemInformation(itemList_[_item]);
	}

	/// <summary>戻る: ステージ一覧に戻す</summary>
	public void OnClickBack()
	{
		SetVisible(false);
		Clear();
		parentWindow_.SetVisible(true);
	}
}
