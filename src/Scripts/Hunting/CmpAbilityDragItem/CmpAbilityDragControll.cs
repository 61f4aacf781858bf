/*
 * Turns a drag of an ability icon onto the hunting map into either a cast or a cancel. The sibling
 * CmpUIDragDropRoot reports drag start, move, finish and cancel events, and the map square under
 * the pointer is found with a 2D raycast. While dragging, the squares the ability would hit are
 * coloured. On drop, the code checks pause, tutorial, seal/silence and availability rules, then
 * either spawns effect objects for the target squares or cancels. OnDragStart must run first,
 * because the later handlers read abilityRange_, areaPos_ and isDragging_, which it sets.
 */
using System.Collections;
using UnityEngine;
using Battle;

/// <summary>
/// ＵＩ定義.
/// </summary>
public class CmpAbilityDragControll : MonoBehaviour, DragItemListener
{
    /// <summary>
    /// ＵＩ定義.
    /// </summary>
    public CmpSquares cmpSquares_;
    /// <summary>
    /// ＵＩ定義.
    /// </summary>
    public CmpPlayerManager cmpPlayerManager_;
    /// <summary>
    /// ＵＩ定義.
    /// </summary>
    public CmpBattleUnitManager cmpUnitManager_;
    /// <summary>
    /// ＵＩ定義.
    /// </summary>
    public GameObject abilityEffectArea_;
    /// <summary>
    /// ＵＩ定義.
    /// </summary>
    public CmpGuideArrow arrow_;
    /// <summary>
    /// ＵＩ定義.
    /// </summary>
    public CmpAbilityShortageEffect shortageEffect_;

    /// <summary>
    /// 前提リソースのパス.
    /// </summary>
    private static readonly string PrefabName = "Prefabs/Hunting/Parts/Effect";

    /// <summary>
    /// 共有変数.
    /// </summary>
    public static readonly long SquareColorIndex = 99L;
    /// <summary>
    /// 共有変数.
    /// </summary>
    private CmpUIDragDropRoot dragRoot_;
    /// <summary>
    /// 共有変数.
    /// </summary>
    private CmpAbilityDragItem abilityDragItem_;
    /// <summary>
    /// 共有変数.
    /// </summary>
    private int[][] abilityRange_;
    /// <summary>
    /// 共有変数.
    /// </summary>
    private SquaresPosition[] areaPos_ = null;
    /// <summary>
    /// 共有変数.
    /// </summary>
    private SquaresPosition currentPos_;
    /// <summary>
    /// 共有変数.
    /// </summary>
    private GameObject effectPrefab_;
    /// <summary>
    /// 共有変数.
    /// </summary>
    private bool isDragging_ = false;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // Drag events reach this class only because it registers itself as the listener of the
        // CmpUIDragDropRoot on the same GameObject. If that component is missing, the error is
        // logged and no drag callbacks arrive.
        dragRoot_ = transform.GetComponent<CmpUIDragDropRoot>();

        // コンポーネントの検出と、依存情報の注入.
        if ( !dragRoot_ )
        {
            TraceLogUtility.ErrorLog( "CmpAbilityDragControll#Awake Not Found Component. <CmpUIDragDropRoot>" );
        }
        else
        {
            dragRoot_.listener_ = this;
        }

        // A missing effect area is only logged here. UseAbility later parents every spawned effect
        // object under this transform.
        if ( !abilityEffectArea_ )
        {
            TraceLogUtility.ErrorLog( "CmpAbilityDragControll#Awake Not Found Object. <abilityEffectArea_>" );
        }


        // 前提リソース.
        effectPrefab_ = Singleton<ResourceLoader>.instance.LoadPrefab( RCATEGORY.Hunting, PrefabName );
        // UseAbility instantiates this prefab once for each affected square, so a failed load
        // shows up there rather than here.
        if ( !effectPrefab_ )
        {
            TraceLogUtility.ErrorLog( "CmpAbilityDragControll#Awake Not Found Prefab. <effectPrefab_>" );
        }

        // ドラッグ状態を不可に
        isDragging_ = false;

    }


    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
    }


    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    private void OnDestroy()
    {
        // Clears every cached reference, including each slot of the highlighted-square array, so
        // nothing from the last drag is held after destruction.
        abilityDragItem_ = null;
        dragRoot_ = null;
        if(areaPos_ != null)
        {
            for(int i = 0; i < areaPos_.Length; i++)
            {
                areaPos_[i] = null;
            }
        }
        areaPos_ = null;
        abilityRange_ = null;
        currentPos_ = null;
        shortageEffect_ = null;
        cmpUnitManager_ = null;
        cmpPlayerManager_ = null;
    }


    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
    }


    /// <summary>
    /// セットドラッグオブジェクトの可視フラグ.
    /// </summary>
    /// <param name="_visible">可視フラグ（true:表示/false:非表示）</param>
    private void SetDragObjVisible(bool _visible)
    {
        // アビリティ適用色の描画状態を変更する
        cmpSquares_.SetFieldMeshVisible(_visible);

        // ガイド矢印
        if (_visible)
        {
            // The guide arrow is started only when showing. Hiding turns off the field mesh but
            // makes no call on the arrow.
            arrow_.Run(abilityDragItem_.gameObject);
        }
    }


    /// <summary>
    /// Raises the drag start event.
    /// ドラッグ開始イベント
    /// </summary>
    /// <param name="_dragIcon">Drag.</param>
    public void OnDragStart(CmpAbilityDragItem _dragIcon)
    {
        // abilityRange_ holds one [dx, dy] offset pair per entry, relative to the square under the
        // pointer. areaPos_ gets one slot per offset to remember which square each offset
        // coloured, so it can be cleared later.
        abilityDragItem_ = _dragIcon;
        abilityRange_ = _dragIcon.abilityControl_.GetAbilityRange();
        // 領域情報の初期化.
        areaPos_ = new SquaresPosition[abilityRange_.Length];
        for( int i = 0; i < areaPos_.Length; i++)
        {
            areaPos_[i] = null;
        }
        // Resetting the current square means the first OnDragging on the map always paints, even
        // if it lands where the last drag ended.
        currentPos_ = null;
        // ドラッグ状態を可能に
        isDragging_ = true;

        // デバッグ文字列
        print(name + " OnDragStart()");

		// アビリティドラッグ開始SE
		var seType = SoundResource.SE_HUNT_TYPE.ABILITY_DRAG;
		// Plays the drag-start sound effect once per drag, at full volume.
		var seName = SoundResource.HuntSE(seType);
		Singleton<SoundManager>.instance.Play(SoundType.SE, seName, 1.0f);


        // オブジェクト内の、エリア表示を可視状態に
        SetDragObjVisible(true);
    }


    /// <summary>
    /// Raises the dragging event.
    /// ドラッグ中イベント
    /// </summary>
    /// <param name="_dragIcon">Drag icon.</param>
    /// <param name="_worldPos">World position.</param>
    public void OnDragging(CmpAbilityDragItem _dragIcon, Vector3 _worldPos)
    {
        // When the pointer is off the map, the method returns and the previous highlight stays as
        // it was.
        SquaresPosition squaresPosition 
            = DragPositionCheck(_worldPos);

        if(squaresPosition == null)
        {
            return;
        }

        // 自分周辺の場合は、色をつけない
        if(_dragIcon.abilityControl_.abilityData_.data_.range_ == Defines.AbilityRange.SELF)
        {
            // SELF-range abilities are never coloured, because UseAbility anchors them to the
            // player's square rather than the drop point.
            return;
        }

        // 現在の場所と変わらなかったら、動かない
        if (currentPos_ != null)
        {
            // Repainting happens only when the pointer moves to a different square, so staying on
            // one square does not clear and recolour every frame.
            if( squaresPosition.x == currentPos_.x 
                && squaresPosition.y == currentPos_.y )
            {
                return;
            }
        }
        
        currentPos_ = squaresPosition;
        // The old colours must be cleared before the loop below overwrites the areaPos_ slots,
        // because clearing reads those same slots.
        DeleteColorForAbilityRange();

        // 適用範囲
        for ( int i = 0; i < abilityRange_.Length; i++ )
        {
            // The offset is added to the current square. For example, pointer square (3,4) with
            // offset (-1,0) gives target (2,4).
            int x = currentPos_.x + abilityRange_[i][0];
            int y = currentPos_.y + abilityRange_[i][1];

            if ( cmpSquares_ )
            {
                // 存在チェックの位置情報を取得
                cmpSquares_.SetSquarePosition(ref areaPos_[i], x, y );

                // A slot that is still null after SetSquarePosition is not coloured.
                // DeleteColorForAbilityRange skips such slots in the same way.
                if ( areaPos_[i] != null )
                {
                    // The same SquareColorIndex and PartyAction option are passed to
                    // ClearSquareColor, so this pair identifies the colouring to remove.
                    cmpSquares_.SetSquareColor( 
                        SquareColorIndex,
                        CmpSquareColorManager.SquareOption.PartyAction,
                        areaPos_[i],
                        CmpSquareColorManager.Size.Large,
                        false );
                }
            }
        }
    }
        

    /// <summary>
    /// ドラッグ終了時.
    /// 入力したラインから、ドラッグアイコンを離した時のイベント処理
    /// </summary>
    /// <param name="_dragIcon">ドラッグアイコン</param>
    /// <param name="_worldPos">マップ中のワールド座標位置</param>
    public void OnDragFinish(CmpAbilityDragItem _dragIcon, Vector3 _worldPos)
    {
        // 適用色を消す
        DeleteColorForAbilityRange();
        
        // 位置からオブジェクトを見つける
        SquaresPosition squaresPosition 
            = DragPositionCheck(_worldPos);

        // The drop square, possibly null, becomes currentPos_. This is the position later passed
        // to UseAbility.
        currentPos_ = squaresPosition;

        // ドラッグ中断
        if (squaresPosition == null)
        {
            // A drop off the map cancels the ability and hides the area display.
            print("isDragging to false : OnDragFinish 1");
            isDragging_ = false;
            CancelAbility();
            return;
        }

        // ポーズ中
        if(HuntingGameManager.instance.isPause)
        {
            // A drop while the game is paused is refused in the same way as an off-map drop.
            print("isDragging to false : OnDragFinish 2");
            isDragging_ = false;
            CancelAbility();
            return;
        }
        
        // ドラッグ状態が不可
        if (!isDragging_)
        {
            // ポーズ画面などで、本来不可能な場合があるので
            CancelAbility();
            // isDragging_ can already be false here if DragCancel ran during the drag. In that
            // case the drop only cancels.
            return;
        }

        // アビリティ発動
        if (_dragIcon.abilityControl_.CheckAvailableAbility())
        {
            // チュートリアル
            if ( Singleton<UserDataManager>.instance.IsTutorial() )
            {
                // キャラのレンジ補正チュートリアル
                if( Singleton<UserDataManager>.instance.CompareTutorial( TutorialState.State_10, 1 ) )
                {
                    // プレイヤーキャラの周辺には使えないように
                    SquareStayInfo info = cmpSquares_.GetSquareInfo( squaresPosition );
                    // In this tutorial step, the drop counts only on a square holding an enemy
                    // unit. An empty square or a party unit cancels.
                    if ( info != null && info.currentUnit_ != null && info.currentUnit_.unitType_ == UnitType.Enemy )
                    {
                        // OK
                    }
                    else
                    {
                        print("isDragging to false : OnDragFinish 3");
                        isDragging_ = false;
                        CancelAbility();
                        return;
                    }

                }
                // 効果対象切り替えチュートリアル
                else if ( Singleton<UserDataManager>.instance.CompareTutorial( TutorialState.State_11, 3 ) )
                {
                    // In this tutorial step, every drop is refused.
                    print("isDragging to false : OnDragFinish 4");
                    isDragging_ = false;
                    CancelAbility();
                    return;
                }
                // 範囲専用アビリティチュートリアル
                else if ( Singleton<UserDataManager>.instance.CompareTutorial( TutorialState.State_11, 4 ) )
                {
                    // 敵キャラにのみ使えるように
                    SquareStayInfo info = cmpSquares_.GetSquareInfo( squaresPosition );
                    if ( info != null && info.currentUnit_ != null && info.currentUnit_.unitType_ == UnitType.Enemy )
                    {
                        // OK
                    }
                    else
                    {
                        print("isDragging to false : OnDragFinish 5");
                        isDragging_ = false;
                        CancelAbility();
                        // A refused drop in this tutorial step also sets the tutorial step number
                        // back to 3.
                        Singleton<UserDataManager>.instance.tutorial.StateNumber = 3;
                        return;
                    }

                }
            }

            // 封印・沈黙状態のチェック.
            if (cmpPlayerManager_ != null)
            {
                CmpBattlePartyUnit player = cmpPlayerManager_.playerUnit_;

                if (player != null && player.buffManager_ != null)
                {
                    // Sealing blocks every ability, while silence blocks only abilities whose
                    // GetIsMagic is true.
                    if (player.buffManager_.CheckSealed() ||
                        (_dragIcon.GetAbility().GetIsMagic() && player.buffManager_.CheckSilence()))
                    {
                        print("isDragging to false : OnDragFinish 6");
                        isDragging_ = false;
                        CancelAbility();

                        // 使用不能エフェクト
                        if (shortageEffect_)
                        {
                            SquareStayInfo info = cmpSquares_.GetSquareInfo(squaresPosition);

                            if (info != null)
                            {
                                // The seal/silence feedback effect plays at the world position of
                                // the drop square, if that square has info.
                                shortageEffect_.StartEffect(CmpAbilityShortageEffect.Type.SILENT_SEALED, info.square_.gameObject.transform.position);
                            }
                        }

                        return;
                    }
                }
            }

            // アビリティ発動
            UseAbility(currentPos_);
        }
        else
        {
            // 取り消し
            CancelAbility();

            // 使用不能エフェクト
            if (shortageEffect_)
            {
                // This branch is reached when CheckAvailableAbility fails. It cancels and shows
                // the MP/cooldown shortage effect at the drop square.
                SquareStayInfo info = cmpSquares_.GetSquareInfo(squaresPosition);
                if (info != null)
                {
                    shortageEffect_.StartEffect(CmpAbilityShortageEffect.Type.MP_COOLTIME, info.square_.gameObject.transform.position);
                }
            }
        }

        // ドラッグ状態を不可に
        print("isDragging to false : OnDragFinish 7");
        // Reached after a cast or after the unavailable branch. The early returns above skip this
        // line, but their CancelAbility call already hides the display.
        isDragging_ = false;

        // オブジェクト内の、エリア表示を不可視状態に
        SetDragObjVisible(false);
    }

    /// <summary>
    /// Raises the drag cancel event.
    /// １回ドラッグした後、キャンセルした場合のイベント処理
    /// </summary>
    /// <param name="_dragIcon">Drag.</param>
    /// <param name="_isDragging">Is dragging.</param>
    public void OnDragCancel(CmpAbilityDragItem _dragIcon, bool _isDragging)
    {
        // 変化してしまった場合(ドラッグ中).
        if (_isDragging)
        {
            // After a real drag, only the square colours are removed. The ability is not cancelled
            // and the area display stays visible.
            DeleteColorForAbilityRange();
        }
        // 変化がなかった場合(押してすぐ離した).
        else
        {
            // For a press released without moving, the ability is cancelled and the display
            // hidden.
            CancelAbility();
            SetDragObjVisible( false );
        }
    }

    /// <summary>
    /// Drags the cancel.
    /// 特殊な状況下で、ドラッグ動作を停止する場合
    /// </summary>
    public void DragCancel()
    {
        // Acts only while a drag is active. It cancels the ability, clears isDragging_ so a later
        // OnDragFinish just cancels, and forwards the cancel to the drag root.
        print("DragCancel() " + name);

        if (isDragging_)
        {
            CancelAbility();

            // ドラッグ状態を不可に
            isDragging_ = false;

            if (dragRoot_)
            {
                dragRoot_.DragCancel();
            }
        }
    }


    /// <summary>
    /// アビリティの適用範囲領域の色を消去する
    /// </summary>
    private void DeleteColorForAbilityRange()
    {
        // Requires areaPos_ to have been created by OnDragStart; until then this loop would
        // dereference a null array.
        for(int i = 0; i < areaPos_.Length; i++)
        {
            SquaresPosition pos = areaPos_[i];
            if(pos == null)
            {
                continue;
            }

            if(cmpSquares_)
            {
                cmpSquares_.ClearSquareColor(
                    SquareColorIndex, 
                    CmpSquareColorManager.SquareOption.PartyAction,
                    pos
                );
            }
        }
    }


    /// <summary>
    /// アビリティキャンセル.
    /// </summary>
    private void CancelAbility()
    {
        // Hides the area display first, then tells the ability control to cancel, if an item was
        // cached by OnDragStart.
        SetDragObjVisible(false);
        if ( abilityDragItem_ != null )
        {
            abilityDragItem_.abilityControl_.CancelAbility();
        }
    }


    /// <summary>
    /// アビリティの利用.
    /// </summary>
    /// <param name="_pos">座標</param>
    private void UseAbility(SquaresPosition _pos)
    {
        // プレイヤー情報.
        CmpBattleUnitBase player = cmpUnitManager_.playerUnit_;

        // 対象となる範囲の情報を所得する.
        ArrayList squareInfos 
            = cmpSquares_.CheckTargetSquares_GetInfo( 
                        _pos,
                        abilityRange_);

        // 対象となるキャラクター情報を取得する。
        ArrayList characters = new ArrayList();

        // 範囲情報取得.
        PlayerAbility data = abilityDragItem_.abilityControl_.abilityData_;

        // For ranged abilities, one effect object is spawned for each non-null square info
        // returned for the drop position and range.
        if(data.data_.range_ != Defines.AbilityRange.SELF)
        {
	        for( int i = 0; i < squareInfos.Count; i++ )
	        {
	            SquareStayInfo info = ( SquareStayInfo )squareInfos[i];

	            // Null entries in the returned list are skipped and get no effect object.
	            if ( info == null )
	            {
	                continue;
	            }

	            // 効果エフェクトに送る用
	            ArrayList effectInfo = new ArrayList();
	            effectInfo.Add( info );
	            ArrayList effectUnit = new ArrayList();

	            bool isArrival = false;
	            
	            // The characters list collects units already handled in this cast.
	            if ( info.currentUnit_ != null )
	            {
	                // 一つ目の対象キャラクター情報を照会する。
	                for( int j = 0; j < characters.Count; j++ )
	                {
	                    CmpBattleUnitBase unit = ( CmpBattleUnitBase )characters[j];
	                    // Equals is the test used to decide whether a unit was already collected.
	                    if ( info.currentUnit_.Equals( unit ) )
	                    {
	                        // When a unit standing on several target squares has already been
	                        // collected, isArrival blocks it from this square's effectUnit. Only
	                        // the first of its squares passes it to an effect.
	                        isArrival = true;
	                    }
	                }
	            }

	            // 照会して登場しない場合、対象キャラクター情報に追加する。
	            if ( !isArrival )
	            {
	                // When the square has no unit, isArrival stays false, so the square's null
	                // unit reference is added to both lists.
	                characters.Add( info.currentUnit_ );
	                effectUnit.Add(info.currentUnit_);
	            }

	            // 画面上にエフェクトを追加する。
	            GameObject effectObj = Instantiate( effectPrefab_ ) as GameObject;
	            effectObj.transform.parent = abilityEffectArea_.transform;
	            CmpPlayerAbilityEffect eff = effectObj.GetComponent< CmpPlayerAbilityEffect >();

	            // エフェクトの初期化を呼び出す。
	            SquareStayInfo setInfo = ( SquareStayInfo )effectInfo[ 0 ];
	            // The effect takes the square's local x and y but keeps the z of the freshly
	            // spawned object.
	            Vector3 localPosition = setInfo.square_.transform.localPosition;
	            localPosition.z = effectObj.transform.localPosition.z;

	            effectObj.transform.localPosition = localPosition;

	            // Each effect receives its single square, the units assigned to it, the ability
	            // data and the caster.
	            eff.Initialize( data.effectPrefab_, effectInfo, effectUnit, data, player );

	            eff.AnimationPlay();
	        }
        
        }
        else
        {
            // プレイヤー位置を基準に範囲情報を所得して使うように.
            squareInfos = cmpSquares_.CheckTargetSquares_GetInfo(
                        player.currentPos_,
                        abilityRange_);

            // For SELF abilities the target list is built around the player's own square, and only
            // its first entry is used.
            SquareStayInfo info = ( SquareStayInfo )squareInfos[0];
            if( info == null )
            {
                // do nothing
            }
            else
            {
                // 効果エフェクトに送る用
                ArrayList effectInfo = new ArrayList();
                effectInfo.Add( info );

                // 画面上にエフェクトを追加する。
                GameObject effectObj = Instantiate( effectPrefab_ ) as GameObject;
                effectObj.transform.parent = abilityEffectArea_.transform;
                Vector3 localPosition = info.square_.transform.localPosition;
                localPosition.z = effectObj.transform.localPosition.z;
                // The SELF effect is lifted 0.64 local units above the square; the ranged effects
                // above get no such offset.
                localPosition.y += 0.64f;
                effectObj.transform.localPosition = localPosition;
                CmpPlayerAbilityEffect eff = effectObj.GetComponent< CmpPlayerAbilityEffect >();


                // エフェクトの初期化を呼び出す。
                eff.Initialize( data.effectPrefab_, effectInfo, null, data, player);

                eff.AnimationPlay();

            }
        }

        // The ability control's UseAbility runs after all effect objects are spawned and started.
        if (abilityDragItem_ != null)
        {
            abilityDragItem_.abilityControl_.UseAbility();
        }
    }


    /// <summary>
    /// ドロップ先ＵＩ位置チェック.
    /// </summary>
    /// <returns><c>true</c>バックボタン付近、<c>false</c>その他</returns>
    /// <param name="_pos">位置情報</param>
    public bool AbilityCancelCheck(Vector3 _pos)
    {
        // バック用Uiを取得
        int backUpLayer = 1 << LayerMask.NameToLayer("UI");

        // ドラッグした場所に何があるかを取得
        RaycastHit2D hit = Physics2D.Raycast((Vector2)_pos, Vector2.zero, 20.0f, backUpLayer);
        // A raycast with zero direction works as a point test at _pos against colliders on the UI
        // layer. Any hit counts as a drop on the cancel area.
        if (hit)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// ドラッグ位置ＵＩ座標マップから [SquaresPosition] チェック.
    /// </summary>
    /// <returns>[SquaresPosition]</returns>
    /// <param name="_pos">ＵＩ座標</param>
    public SquaresPosition DragPositionCheck(Vector3 _pos)
    {
        // マップのレイヤーを取得
        int battleMapView = 1 << LayerMask.NameToLayer("Map");

        // ドラッグした場所に何があるかを取得
        RaycastHit2D hit = Physics2D.Raycast((Vector2)_pos, Vector2.zero, 20.0f, battleMapView);
        // The same point test on the Map layer returns the collider hit. cmpSquares_ maps that
        // object to a square position, and the method returns null when nothing is hit.
        if (hit)
        {
            GameObject obj = hit.collider.gameObject;
            SquaresPosition pos = cmpSquares_.getSquarePosition(obj);

            return pos;
        }

        return null;
    }

}
