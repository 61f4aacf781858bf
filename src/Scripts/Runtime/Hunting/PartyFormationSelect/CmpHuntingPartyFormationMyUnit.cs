/*
 * Handles touches on the player's own units in the formation scroll list, so a unit can be dragged
 * onto a party slot. Touch down on an item not yet marked FormationSelect records the start point,
 * shows a drag sprite that follows the finger and stores the selection in cmpMain_. A horizontal
 * move beyond 0.25 stops the list from scrolling. Touch up asks cmpMain_.HitCheck for a slot and
 * places the unit when that slot is accepted. Touch up and touch cancel both restore list
 * scrolling, clear the sprite and reset nowSelect to -1.
 */
using UnityEngine;

public class CmpHuntingPartyFormationMyUnit: CmpUnitScrollViewItemDelegate
{
	public CmpHuntingPartyFormationSceneMain cmpMain_;

	public GameObject objNowSelect_;

	private GameObject unitInfoWindow_;

	private Vector3 tapPosition_;

	private bool dragFlag_;

	private bool windowPosSet_;

	private bool windowActiveFlag;

	private Vector2 scrollViewPosition_;

	void Start () 
	{
		// Only y is shifted by this object's local position; x stays the child's own value.
		this.scrollViewPosition_ = this.transform.FindChild("Scroll View").transform.localPosition;
		// 親のポジションを合わせる
		this.scrollViewPosition_.y += this.transform.localPosition.y;
	}

	void Update () 
	{
	}

	public bool HitCheck( Vector3 pos )
	{
		UIPanel scrollViewPanel = this.transform.FindChild("Scroll View").GetComponent<UIPanel>();
		// The area is centred on scrollViewPosition_ with half the view size on each side; the
		// comparisons are strict, so a point exactly on an edge counts as outside.
		Vector2 scrollViewRange = scrollViewPanel.GetViewSize();

		// scroll view の判定
		if(this.scrollViewPosition_.x + (scrollViewRange.x / 2) > pos.x && 
		   this.scrollViewPosition_.x - (scrollViewRange.x / 2) < pos.x &&
		   this.scrollViewPosition_.y + (scrollViewRange.y / 2) > pos.y &&
		   this.scrollViewPosition_.y - (scrollViewRange.y / 2) < pos.y )
		{
			return true;
		}
		return false;
	}

	public override bool OnTouchDown(GameObject _obj, Vector3 _worldPos)
	{
		if(!_obj.transform.FindChild("FormationSelect").gameObject.activeSelf){
			dragFlag_ = false;
			this.tapPosition_ = _worldPos;

			cmpMain_.SetGetUnitSprite(_obj.GetComponent<CmpUnitItem>().sprite_unitImg_.sprite2D);
			// World coordinates are scaled by 100, and the sprite is drawn 20 to the left of and
			// 40 above the touch; OnTouchDrag uses the same mapping.
			cmpMain_.getUnitSprite.transform.localPosition = new Vector3(_worldPos.x * 100 - 20, _worldPos.y * 100 + 40, _worldPos.z);
			// Party ids are offset by 9, so a selection from this list is 9 or more, while drop
			// targets must be below 9, and -1 means nothing is selected.
			cmpMain_.nowSelect = 9 + _obj.GetComponent<CmpUnitItem>().data_.partyId_;

			cmpMain_.selectMyObj = _obj;

			objNowSelect_.SetActive(true);
			objNowSelect_.transform.position = _obj.transform.position;
		}

		// チュートリアルフラグがONならBlock
		if (cmpMain_.tutorialFlag)
		{
			return true;
		}

		return false;
	}

	public override bool OnTouchDrag(GameObject _obj, Vector3 _worldPos, bool _over)
	{
		bool drag = false;
		float moveDistance = 0;
		// Only the absolute horizontal distance counts; for example, a tap at x 1.0 moved to 1.3
		// gives 0.3 and starts the drag.
		if(this.tapPosition_.x > _worldPos.x)
		{
			moveDistance = this.tapPosition_.x - _worldPos.x;
		}else{
			moveDistance = _worldPos.x - this.tapPosition_.x;
		}

		if(!dragFlag_ && moveDistance > 0.25f)
		{
			TraceLogUtility.Log("true");
			_obj.GetComponent<CmpUnitItem>().SetDragScroll(false);
			drag = true;
			dragFlag_ = true;
		}

		cmpMain_.getUnitSprite.transform.localPosition = new Vector3(_worldPos.x * 100 - 20, _worldPos.y * 100 + 40, _worldPos.z);
		// Returns true only on the frame the threshold is first crossed; dragFlag_ is cleared
		// again only by a later touch down.
		return drag;
	}

	public override bool OnTouchUp(GameObject _obj, Vector3 _worldPos, bool _over)
	{
		_obj.GetComponent<CmpUnitItem>().SetDragScroll(true);
		cmpMain_.getUnitSprite.sprite2D = null;
		if(cmpMain_.nowSelect != -1)
		{
			int endPosition = cmpMain_.HitCheck(_worldPos);
			// 拘束されている間と友達のドロップ先は弾く
			if(endPosition != -1 && endPosition < 9 && endPosition != cmpMain_.friendPartyIndex_Copy)
			{
				// 向こう側が空いている場合
				if(cmpMain_.units_Copy[endPosition] == null || cmpMain_.units_Copy[endPosition] != null && !cmpMain_.units_Copy[endPosition].IsPlayer())
				{
					// The unit is placed only when the slot is empty or holds a non-player unit;
					// the item is then marked FormationSelect, so later touch downs on it are
					// ignored.
					cmpMain_.NewParyUnit(endPosition, cmpMain_.nowSelect);
					
					cmpMain_.ResetPartyGroundColor(endPosition);

					_obj.transform.FindChild("FormationSelect").gameObject.SetActive(true);
				}
			}
		}
		objNowSelect_.SetActive(false);
		cmpMain_.nowSelect = -1;

		// Always reports true, whether or not a unit was placed.
		return true;
	}

	public override void OnTouchCancel(GameObject _obj)
	{
		TraceLogUtility.Log("OnTouchCancel");
		_obj.GetComponent<CmpUnitItem>().SetDragScroll(true);
		cmpMain_.nowSelect = -1;
		cmpMain_.getUnitSprite.sprite2D = null;
		objNowSelect_.SetActive(false);
	}
}
