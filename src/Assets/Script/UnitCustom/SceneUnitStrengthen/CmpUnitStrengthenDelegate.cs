/*
 * Handles touches on unit items in a scroll list. OnTouchDown stamps timer_, and OnTouchUp sends
 * the item's data to cmpMain_.SetWindow only for a quick release that was not dragged.
 */
using UnityEngine;

public class CmpUnitStrengthenDelegate : CmpUnitScrollViewItemDelegate
{
    private TimeKeeper timer_ = new TimeKeeper();

    public CmpUnitStrengthenSceneMain       cmpMain_;

	//=================================================================
	//	継承関数
	//=================================================================
    public override bool OnTouchDown(GameObject _obj, Vector3 _worldPos)
    {
        timer_.SetTime();

        // During the tutorial the press returns true instead of false.
        if(cmpMain_.tutorialFlag)
        {
            return true;
        }

        return false;
    }

    public override bool OnTouchDrag(GameObject _obj, Vector3 _worldPos, bool _over)
    {
        return false;
    }

    public override bool OnTouchUp(GameObject _obj, Vector3 _worldPos, bool _over)
    {
        // A release counts as a tap only when the 1-second check on timer_ fails and _over is
        // false; the touched object must carry CmpUnitItem.
        if (!timer_.CheckPassageSeconds(1.0f) && !_over)
        {
            cmpMain_.SetWindow(_obj.GetComponent<CmpUnitItem>().data_);
        }

        return false;
    }

    public override void OnTouchCancel(GameObject _obj)
    {
    }
}
