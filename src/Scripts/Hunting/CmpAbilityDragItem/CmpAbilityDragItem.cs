using UnityEngine;

/// <summary>
/// ＵＩ定義.
/// </summary>
public class CmpAbilityDragItem : UIDragDropItem 
{
    // モデル操作インスタンス.
    /// <summary>
    /// ＵＩ定義.
    /// </summary>
    public CmpPlayerAbility abilityControl_;

    /// <summary>
    /// OnDragFinish.
    /// </summary>
    public delegate void OnDragFinish();
    /// <summary>
    /// 共有変数.
    /// </summary>
    public OnDragFinish finishDelegate_
    {
        get;
        set;
    }

    /// <summary>
    /// アビリティ情報を取得します オブジェクトを使い回しているので参照のみです
    /// </summary>
    public Battle.PlayerAbility GetAbility()
    {
        return abilityControl_.abilityData_;
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        finishDelegate_ = null;
        abilityControl_ = null;
    }


    /// <summary>
    /// Starts the dragging.
    /// ドラッグ開始
    /// </summary>
    public override void StartDragging()
    {
        base.StartDragging();

        if ( abilityControl_ )
        {
            abilityControl_.OnDragStart();
        }
        else
        {
            TraceLogUtility.ErrorLog("Not");
        }
    }

    /// <summary>
    /// ドラッグ開始.
    /// </summary>
    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();

        if ( abilityControl_ )
        {
            abilityControl_.OnDragDropStart( base.gameObject );
        }
    }

    //-------------------------------------------------------------
    /// <summary>
    /// Raises the drag drop release event.
    /// クリック後、ドラッグアイコンを離した時
    /// </summary>
    /// <param name="surface">Surface.</param>
    protected override void OnDragDropRelease(GameObject surface)
    {
        if(finishDelegate_ != null)
        {
            // The finish callback runs before the clone is destroyed or the base release runs, so
            // it fires in both branches.
            finishDelegate_();
        }

        if (!cloneOnDrag)
        {
            // ドラッグアイコン固有の動きをする為base呼び出し.
            base.OnDragDropRelease(surface);
        }
        else
        {
            // A cloned drag icon is destroyed on release. OnDragDropEnd is called directly and
            // does nothing in this class.
            NGUITools.Destroy( gameObject );
            OnDragDropEnd();
        }        
    }
    
    /// <summary>
    /// Raises the drag drop end event.
    /// クリック後、ドラッグアイコンを離した時、スタートアイコンを離した時
    /// </summary>
    protected override void OnDragDropEnd()
    {
        // NOTE: ドラッグアイコンが重複しないので何もさせない.
    }

    //-------------------------------------------------------------
    /// <summary>
    /// Determines whether this instance is dragging.
    /// ドラッグ判定
    /// </summary>
    /// <returns><c>true</c> if this instance is dragging; otherwise, <c>false</c>.</returns>
    public bool IsDragging()
    {
        return mDragging;
    }

    /// <summary>
    /// Cancel this instance.
    /// ドラッグキャンセル、専用.
    /// </summary>
    public void Cancel()
    {
        // Dropping the stored press and touch means the next OnPress(true) records a fresh touch.
        mPressed = false;
        mTouch = null;
    }

	//-------------------------------------------------------------
	/// <summary>
	/// Raises the press event.
	/// クリックイベント
	/// </summary>
	/// <param name="isPressed">If set to <c>true</c> is pressed.</param>
	protected override void OnPress(bool isPressed)
	{
        // While touch is disabled, presses are ignored completely and the ability control is not
        // told about them.
        if ( HuntingGameManager.instance.isTouchDisable_ )
        {
            return;
        }
		// In NGUI, touch IDs -2 and -3 are the right and middle mouse buttons, so only left clicks
		// and touches get through.
		if ( !interactable || UICamera.currentTouchID == -2 || UICamera.currentTouchID == -3 )
        {
            return;
        }

        if ( isPressed )
        {
            // Only the first press records the touch and arms the hold delay. Repeated press
            // events keep the original touch.
            if ( !mPressed )
            {
                mTouch = UICamera.currentTouch;
                mDragStartTime = RealTime.time + pressAndHoldDelay;
                mPressed = true;
            }
        }
        else if (mPressed && mTouch == UICamera.currentTouch)
        {
            mPressed = false;
            mTouch = null;
        }

        if ( abilityControl_ )
        {
            // The ability control receives the current press state even when this event changed
            // nothing.
            abilityControl_.PressEvent( mPressed, true );
        }
	}

	/// <summary>
	/// Raises the drag start event.
	/// ドラッグ開始イベント
	/// </summary>
	protected override void OnDragStart()
	{
		if (!interactable)
        {
            return;
        }
		if ( !enabled || mTouch != UICamera.currentTouch )
        {
            return;
        }

		// 移動制限がある場合、縦方向のドラッグはキャンセルする.
		if ( restriction != Restriction.None )
        {
            if (restriction == Restriction.Horizontal)
            {
                Vector2 totalDelta = mTouch.totalDelta;
                float mag_x = Mathf.Abs( totalDelta.x );
                float mag_y = Mathf.Abs( totalDelta.y );

                // A mostly vertical drag on a horizontally restricted item is refused. For
                // example, a total delta of (5,12) is cancelled, while equal magnitudes go
                // through.
                if ( mag_x < mag_y )
                {
                    // ドラッグキャンセル.
                    abilityControl_.PressEvent( false, false );
                    return;
                }
            }
        }

        base.OnDragStart();
	}
}
