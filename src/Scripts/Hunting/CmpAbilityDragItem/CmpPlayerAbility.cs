/*
 * Tracks one ability icon in the scroll. Setting wires it to its drag item, the drag root and the
 * unit manager. OnDragStart hands the item to the drag root, and OnDragDropStart records where the
 * icon sat. UseAbility starts the cooldown, reports the action through the unit manager, and puts
 * a dragged icon back. Update counts the cooldown down, and CheckAvailableAbility reports whether
 * it has run out.
 */
using Battle;
using UnityEngine;

/// <summary>
/// バトルで使うアビリティ一つ(スクロールのアイコン). アイコンのドラッグをドラッグの根(CmpUIDragDropRoot)に渡し、
/// 使うとアイコンを戻してクールタイムの間は使えなくする.
/// </summary>
public class CmpPlayerAbility : MonoBehaviour
{
	public PlayerAbility abilityData_;

	private CmpAbilityDragItem dragItem_;
	private CmpUIDragDropRoot dragRoot_;
	private CmpBattleUnitManager unitManager_;
	// 使えるまでの残り秒数
	private float coolTime_;
	// ドラッグ前のアイコンの位置
	private Vector3 iconPos_;
	private bool isDrag_;

	public void Setting(PlayerAbility _ability, CmpAbilityDragItem _item, CmpUIDragDropRoot _root, CmpBattleUnitManager _unitManager)
	{
		abilityData_ = _ability;
		dragItem_ = _item;
		dragRoot_ = _root;
		unitManager_ = _unitManager;
	}

	private void Update()
	{
		if (0.0f < coolTime_)
		{
			coolTime_ -= Time.deltaTime;
		}
	}

	/// <summary>範囲: 落としたマスからのずれ(x, y)の列</summary>
	public int[][] GetAbilityRange()
	{
		switch (abilityData_.data_.range_)
		{
		case Defines.AbilityRange.SINGLE:
		case Defines.AbilityRange.SELF:
			return new[] { new[] { 0, 0 } };
		case Defines.AbilityRange.AROUND:
			// Covers the 3×3 block centred on the drop square, with the centre first.
			return new[] { new[] { 0, 0 }, new[] { -1, 0 }, new[] { 1, 0 }, new[] { 0, -1 }, new[] { 0, 1 }, new[] { -1, -1 }, new[] { 1, -1 }, new[] { -1, 1 }, new[] { 1, 1 } };
		}
		// Any other range yields an empty offset list, so no squares are targeted.
		return new int[0][];
	}

	public bool CheckAvailableAbility()
	{
		// coolTime_ starts at 0, so a new icon is usable at once.
		return coolTime_ <= 0.0f;
	}

	public void UseAbility()
	{
		coolTime_ = abilityData_.data_.cool_time_;
		unitManager_.ShowActionInfo(unitManager_.playerUnit_, abilityData_);
		ReturnIcon();
	}

	public void CancelAbility()
	{
		ReturnIcon();
	}

	public void OnDragStart()
	{
		isDrag_ = true;
		dragRoot_.StartDrag(dragItem_);
	}

	public void OnDragDropStart(GameObject _icon)
	{
		iconPos_ = _icon.transform.localPosition;
	}

	/// <summary>押した・離した. ドラッグせずに離すと取り消し.</summary>
	/// <param name="_isTouch">指による(falseはスクロールへの切り替え)</param>
	public void PressEvent(bool _isPressed, bool _isTouch)
	{
		if (_isPressed)
		{
			// Each press resets isDrag_, so a release with no OnDragStart in between counts as a
			// tap and is cancelled through the drag root.
			isDrag_ = false;
		}
		else if (!isDrag_)
		{
			dragRoot_.PressCancel(dragItem_);
		}
	}

	// ドラッグしたアイコンをスクロールの元の位置に戻す
	private void ReturnIcon()
	{
		// Only a dragged icon was moved, so a tap leaves the position alone. iconPos_ holds a real
		// position only after OnDragDropStart.
		if (isDrag_)
		{
			dragItem_.transform.localPosition = iconPos_;
		}
	}
}
