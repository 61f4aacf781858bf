using System.Collections;
using UnityEngine;

/// <summary>
/// ＵＩ定義.
/// </summary>
public class CmpAbilityScrollControl : MonoBehaviour
{
    /// <summary>
    /// ＵＩ定義.
    /// </summary>
    public CmpUIAbilityScroll scrollView_;
    /// <summary>
    /// ＵＩ定義.
    /// </summary>
    public UIWrapContent wrapContent_;
    /// <summary>
    /// ＵＩ定義.
    /// </summary>
    public GameObject abilityListObject_;

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    private void OnDestroy()
    {
        scrollView_ = null;
        wrapContent_ = null;
        abilityListObject_ = null;
    }


    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        if(!scrollView_)
        {
            TraceLogUtility.ErrorLog("CmpAbilityScrollControl#Awake Not Attach Component for \"CmpUIAbilityScroll\".");
        }

        if(!wrapContent_)
        {
            TraceLogUtility.ErrorLog("CmpAbilityScrollControl#Awake Not Attach Component for \"UIWrapContent\".");
        }

        if(!abilityListObject_)
        {
            TraceLogUtility.ErrorLog("CmpAbilityScrollControl#Awake Not Attach Component for \"GameObject\".");
        }
    }


    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        // CmpUIAbilityScroll代理先登録.
        if(scrollView_ != null)
        {
            // The callback is set in Start so the Awake checks have already logged a missing
            // scroll view.
            scrollView_.intervalPosDelegate_ = OnIntervalPosition;
        }
    }


    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
    }

    /// <summary>
    /// ループ設定.
    /// アビリティ設定後に使用します。
    /// </summary>
    /// <param name="_isLoop">ループするなら <c>true</c>.</param>
    public void SetLoop(bool _isLoop)
    {
        // With looping, NGUI's UIWrapContent treats equal minIndex and maxIndex as having no index
        // limits. Without looping, wrapping is off and the index range is -9 to 0.
        if(_isLoop)
        {
            wrapContent_.enabled = true;
            wrapContent_.minIndex = 0;
            wrapContent_.maxIndex = 0;
        }
        else
        {
            wrapContent_.enabled = false;
            wrapContent_.minIndex = -9;
            wrapContent_.maxIndex = 0;
        }

        // 待機してから初期化後、待機して実際に動かす動きを入れる.
        StartCoroutine(LoopSetup());
    }

    /// <summary>
    /// ループセットアップ.
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoopSetup()
    {
        // Alignment waits one frame after SetLoop, and the reset, nudge and animation wait one
        // more.
        yield return 0;

        if(scrollView_ != null)
        {
            scrollView_.AlignmentContentItem();
        }

        yield return 0;
        scrollView_.scrollView.ResetPosition();
        scrollView_.scrollView.MoveRelative(new Vector3(0.0f, -1.0f, 0.0f));
        scrollView_.UiScrollAnimation();
    }

    /// <summary>
    /// アビリティアイテムの追加.
    /// </summary>
    /// <param name="_item">追加対象アビリティアイテム</param>
    public void AddAbilityItem(ref GameObject _item)
    {
        // アイテムを追加
        _item.transform.parent = abilityListObject_.transform;
    }

    /// <summary>
    /// ソートの再チェック.
    /// </summary>
    public void ResetSort()
    {
        // リサイクラーソート.
        wrapContent_.SortBasedOnScrollMovement();

        // ソートを待ってから位置の再補正
        StartCoroutine("Reset");
    }

    /// <summary>
    /// リセット.
    /// </summary>
    /// <returns></returns>
    private IEnumerator Reset()
    {
        // ResetSort starts this by name, so renaming the method breaks that call without a compile
        // error.
        yield return 0;
        
        // The second sort happens only in loop mode, where wrapping is enabled.
        if(wrapContent_.enabled)
        {
            wrapContent_.SortBasedOnScrollMovement();
        }
        
        scrollView_.scrollView.ResetPosition();

        scrollView_.SettingContentItem( true );

        scrollView_.scrollView.MoveRelative(new Vector3(0.0f, -1.0f, 0.0f));

        scrollView_.UiScrollAnimation();
    }

    /// <summary>
    /// Sets the draggable.
    /// 自身でのスクロールできる状態にセットする.
    /// </summary>
    /// <param name="_isDrag">判定されるなら <c>true</c>、しないなら <c>false</c>.</param>
    public void SetDraggable( bool _isDrag )
    {
        if ( scrollView_ )
        {
            scrollView_.SetDraggable( _isDrag );
        }
    }

    /// <summary>
    /// GetDraggable.
    /// </summary>
    public bool GetDraggable()
    {
        if ( scrollView_ )
        {
            return scrollView_.GetDraggable();
        }
        
        return false;
    }

    /// <summary>
    /// On carousel intervel position.
    /// 自動移動ポジションに到着した際の再生イベント.
    /// </summary>
    public void OnIntervalPosition()
    {
        // The scroll sound plays only while the list accepts drags.
        if(GetDraggable())
        {
            // アビリティスクロールSE
            var seType = SoundResource.SE_HUNT_TYPE.ABILITY_SCROLL;
            var seName = SoundResource.HuntSE(seType);
            Singleton<SoundManager>.instance.Play(SoundType.SE, seName, 1.0f);
        }
    }

    /// <summary>
    /// スクロールの有効化.
    /// </summary>
    /// <param name="_isScroll">スクロールする時は　<c>true</c>、しない時は <c>false</c>.</param>
    public void SetScrollable( bool _isScroll )
    {
        if ( scrollView_ )
        {
            // Disabling the scroll component stops its behaviour but leaves the items where they
            // are.
            scrollView_.enabled = _isScroll;
        }
    }
}
