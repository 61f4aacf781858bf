/*
 * Represents one unit list entry. Create instantiates the prefab under a parent, fills the name
 * label and starts an asynchronous icon load. NGUI press and drag messages are forwarded to
 * itemDelegate_, and the item turns off its own drag-scrolling while the delegate has claimed a
 * press. isPress_ and isOver_ track one touch, so the release can report whether it was a drag.
 */
using UnityEngine;

/// <summary>
/// ユニット一覧の項目一つ. 押す・ドラッグ・離すをitemDelegate_に渡す.
/// </summary>
public class CmpUnitItem : MonoBehaviour
{
	public static readonly string PrefabPath = "Prefabs/UnitCustom/UnitItem";

	public UI2DSprite sprite_unitImg_;
	public AllInOneUnitData data_;
	public CmpUnitScrollViewItemDelegate itemDelegate_;

	private bool isPress_ = false;
	private bool isOver_ = false;	// ドラッグした

	/// <summary>_parentの下に項目(Unit_可有ユニットID)を作る. 名前とレベル、アイコンを出す.</summary>
	public static CmpUnitItem Create(GameObject _parent, AllInOneUnitData _data, CmpUnitScrollViewItemDelegate _delegate)
	{
		CmpUnitItem item = NGUITools.AddChild(_parent, Singleton<ResourceLoader>.instance.LoadPrefab(PrefabPath)).GetComponent<CmpUnitItem>();
		item.name = "Unit_" + _data.partyId_;
		item.data_ = _data;
		item.itemDelegate_ = _delegate;
		item.transform.Find("Name").GetComponent<UILabel>().text = _data.master_.name_ + " Lv" + _data.lv_;
		UnitAsset.Load(_data.master_.imgName_, delegate(UnitAsset _asset)
		{
			// The item may be destroyed before the asset arrives; Unity's bool check on item skips
			// the assignment in that case.
			if (_asset.isSuccess() && item)
			{
				_asset.ReadIconSprite();
				item.sprite_unitImg_.sprite2D = _asset.GetIconSprite();
			}
		});
		return item;
	}

	public void SetDragScroll(bool _enable)
	{
		UIDragScrollView drag = GetComponent<UIDragScrollView>();
		if (drag)
		{
			drag.enabled = _enable;
		}
	}

	private static Vector3 TouchPosition()
	{
		return Camera.main.ScreenToWorldPoint(UICamera.currentTouch.pos);
	}

	// NGUIのメッセージ
	void OnPress(bool _pressed)
	{
		if (!itemDelegate_)
		{
			return;
		}
		isPress_ = _pressed;
		if (_pressed)
		{
			isOver_ = false;
			// OnTouchDown returning true means the delegate takes the touch, so scrolling stays
			// off until release.
			SetDragScroll(!itemDelegate_.OnTouchDown(gameObject, TouchPosition()));
		}
		else
		{
			itemDelegate_.OnTouchUp(gameObject, TouchPosition(), isOver_);
			SetDragScroll(true);
		}
	}

	void OnDrag(Vector2 _delta)
	{
		if (itemDelegate_ && isPress_)
		{
			isOver_ = true;
			itemDelegate_.OnTouchDrag(gameObject, TouchPosition(), isOver_);
		}
	}

	void OnDisable()
	{
		// A press still held when the object is disabled is reported as a cancel instead of a
		// touch-up.
		if (itemDelegate_ && isPress_)
		{
			isPress_ = false;
			itemDelegate_.OnTouchCancel(gameObject);
		}
	}
}
