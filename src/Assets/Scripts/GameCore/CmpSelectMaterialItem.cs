/*
 * A list row for one owned material in the smithy's sell or scrap lists. SetData stores the
 * material and scene, activates the row and sets Init. Update then runs CreateItem once, redraws
 * the background and lock frame every frame, and turns a press held past LONG_TAP_INTERVAL into a
 * lock toggle. A short tap either deselects, opens the sell or scrap count window for the current
 * Mode, or shows a limit dialog, and the chosen count returns through OnSelectNumDelegate. Lock
 * requests use the scene's isConnect_ flag to block presses and new requests while one is running.
 */
using UnityEngine;
using System.Collections;

public class CmpSelectMaterialItem : MonoBehaviour {

    // 今のステート.
    private State state_ = State.Idle;
    // ステート.
    enum State {
        Idle, 
        Init, 
        Setting, 
        View, 
        Gone, 
    }
    // モード.
    public enum Mode {
        Sell, 
        Scrap,
    }

    //同期.
    public delegate void OnChangeSelectStateDelegate();
    public delegate void OnChangeLockStateDelegate(int _id,bool _lock);
    //プレハブパス.
    public static readonly string PrefabPath = "Prefabs/Smithy/SelectMaterialItem";
    //ロングタップ間隔.
    public static readonly float LONG_TAP_INTERVAL = 1.5f;

    //コンポーネント.
    public UILabel labelName_;
    public UILabel labelNum_;
    public UISprite spriteIcon_;
    public GameObject frameLock_;
    public UISprite spriteBG_;
    //AllInOneMaterialData
    public AllInOneMaterialData materialData_ = null;
    //選択
    public bool isSelect_ = false;
    //選択数
    public int selectNum_ = 0;
    //選択可能な上限
    private int maxSelectNum_ = 0;
    //最大素材選択
    private bool maxMaterialSelect_ = false;
    //選択状態変更時のデリゲート.
    public OnChangeSelectStateDelegate changeSelectDelegate_;
    //ロック状態変更時のデリゲート.
    public OnChangeLockStateDelegate changeLockDelegate_;
    private CmpSmithyScene scene_;
    //売却素材数選択ウィンドウ.
    public CmpUISelectSellMaterialNumWindow sellMaterialNumWindow_;
    //解体素材数選択ウィンドウ.
    public CmpUISelectScrapMaterialNumWindow scrapMaterialNumWindow_;
    // 長押し用.
    private bool isTap = false;
    // ロングタップ時間.
    private float longTapTime = 0;
    private Mode mode_ = Mode.Sell;

    void OnDestroy()
    {
        labelName_ = null;
        labelNum_ = null;
        spriteIcon_ = null;
        frameLock_ = null;
        materialData_ = null;
        changeSelectDelegate_ = null;
        changeLockDelegate_ = null;
        scene_ = null;
        sellMaterialNumWindow_ = null;
        scrapMaterialNumWindow_ = null;
        spriteBG_ = null;
    }
    
    void Awake () {
        Init();
    }
    
    // 初回フレーム開始直前.
    void Start () {
        
    }
    
    // 一秒間に60回呼び出し(60FPS).
    void Update () 
    {
        switch (state_) {
        case State.Init:
            StartCoroutine(CreateItem());
            // Switching to Setting at once stops the coroutine from being started again on later
            // frames.
            state_ = State.Setting;
            break;
            
        case State.Gone:
            gameObject.SetActive(false);            
            state_ = State.Idle;
            break;
        }

        // ロングタップ.
        if (isTap && longTapTime < Time.realtimeSinceStartup) {
            isTap = false;
            ConnectionChangeLockState(!materialData_.lock_);
        }

        if (isSelect_) {
            spriteBG_.spriteName = "av_frame_001";
        } else {
            spriteBG_.spriteName = "upb_window_black2";
        }

        if (materialData_ != null) {
            // This is redrawn every frame, so a lock change written by the server callback appears
            // without an explicit refresh.
            frameLock_.SetActive(materialData_.lock_);
        } else {
            frameLock_.SetActive(false);
        }
    }

    private void Init()
    {
        state_ = State.Idle;
        isSelect_ = false;
    }

    // 作る.
    IEnumerator CreateItem()
    {
        // Init is reached only through SetData, so scene_ has already been set when this runs.
        spriteIcon_.atlas = scene_.materialAtlas_;
        if (materialData_ != null) {
            labelName_.text = materialData_.master_.name_;
            spriteIcon_.spriteName = materialData_.master_.iconName_;
            SetSelectNum(selectNum_);
        }
        yield return 0;

        if (materialData_ != null) {
            state_ = State.View;
        } else {
            SetGone();
        }

        yield break;
    }

    // 選択数を変更.
    public void SetSelectNum(int _selectNum)
    {
        selectNum_ = _selectNum;
        // Shows the selected count against the owned volume with the format from
        // SmithyData.Statics. For example, 3 selected of 12 owned passes 3 and 12. materialData_
        // must be set.
        labelNum_.text = string.Format(SmithyData.Statics.NECESSARY_MATERIAL_VALUE, selectNum_, materialData_.volume_);
    }

    // 計算用に非表示にする.
    public void SetGone()
    {
        state_ = State.Gone;
    }

    public void SetMode(Mode _mode)
    {
        mode_ = _mode;
    }

    // 初期化.
    public void SetData(AllInOneMaterialData _materialData, CmpSmithyScene _scene)
    {
        SetData(_materialData, _scene, 0);
    }

    // 初期化.
    public void SetData(AllInOneMaterialData _materialData, CmpSmithyScene _scene, int _selectNum)
    {
        materialData_ = _materialData;

        scene_ = _scene;

        selectNum_ = _selectNum;

        // Activating the object lets Update run and pick up the Init state on its next frame.
        gameObject.SetActive(true);
        state_ = State.Init;
    }
    
    // 選択可能な上限を設定.
    public void SetMaxSelectNum(int _maxSelectNum)
    {
        maxSelectNum_ = _maxSelectNum;
    }

    public void SetMaxMaterialSelect(bool _maxSelect)
    {
        maxMaterialSelect_ = _maxSelect;
    }
    
    
    //選択ボタン
    public void OnItemClick()
    {
    }

    // 選択の変更.
    public void SetSelect(bool _isSelect, bool _runDelegate)
    {
        isSelect_ = _isSelect;
        
        // Passing false changes only this row's flag and does not call changeSelectDelegate_.
        if (_runDelegate && changeSelectDelegate_ != null) {
            changeSelectDelegate_();
        }
    }
    
    // タップ時
    void OnPress(bool _pressed)
    {
        // Presses on an empty row, or while a server request is running, are dropped and cancel
        // any pending long tap.
        if (materialData_ == null) {
            isTap = false;
            return;
        }

        if (scene_ != null && scene_.isConnect_) {
            isTap = false;
            return;
        }

        // 選択の確定.
        if (isTap) {

            // ロングタップ検知
            if (!_pressed && longTapTime < Time.realtimeSinceStartup) {
                // Once the deadline has passed, Update normally toggles the lock first and clears
                // isTap. This branch covers a release that reaches OnPress before Update has seen
                // the expired deadline.
                ConnectionChangeLockState(!materialData_.lock_);
            }
            // ロックされていない時にのみ
            else if (!materialData_.lock_) {
                // 選択中なら解除
                if (isSelect_) {
                    // Tapping a selected row deselects it and notifies the listener, but
                    // selectNum_ is kept.
                    SetSelect(false, true);
                }
                // 未選択中なら数選択へ.
                else if (!maxMaterialSelect_) {

                    // 売却の場合
                    if (mode_ == Mode.Sell && sellMaterialNumWindow_ != null) {
                        // The window is given the current count and the limit from
                        // SetMaxSelectNum, and it reports the chosen count back to
                        // OnSelectNumDelegate.
                        sellMaterialNumWindow_.selectNumDelegate_ = OnSelectNumDelegate;
                        sellMaterialNumWindow_.OpenWindow(materialData_, selectNum_, maxSelectNum_);
                    }
                    // 解体の場合
                    else if (mode_ == Mode.Scrap && scrapMaterialNumWindow_ != null) {
                        scrapMaterialNumWindow_.selectNumDelegate_ = OnSelectNumDelegate;
                        scrapMaterialNumWindow_.OpenWindow(materialData_, selectNum_, maxSelectNum_);
                    }
                }
                // 11種類以上の素材は選択できない.
                else {
                    // The limit dialog differs between modes only in the verb for selling or
                    // scrapping.
                    string modeText = (mode_ == Mode.Sell) ? "売却" : "解体";
                    Dialog.DialogItem item = Dialog.DialogManager.CreateDialog("選択した種類の上限超過", string.Empty, "一度に" + modeText + "できる種類は10個までです。\n11種類以上選択された場合は、数を\n減らしていただくようお願いします。", null, "OK", true, null, false, GameObject.Find("UI Root").transform);
                    item.Show();
                }
            }          
        }

        // A press arms the long-tap timer and any release clears it, so the tap handling above
        // runs on the release that follows an armed press.
        isTap = _pressed;
        
        if (isTap) {
            longTapTime = Time.realtimeSinceStartup + LONG_TAP_INTERVAL;
        }
    }
    // ドラッグ
    void OnDrag(Vector2 delta)
    {
        // Dragging cancels the pending tap, so scrolling the list neither selects the row nor
        // toggles the lock.
        isTap = false;
    }

    // 選択数が変更された時のデリゲート.
    void OnSelectNumDelegate(AllInOneMaterialData _materialData, int _selectNum)
    {        
        SetSelectNum(_selectNum);

        // A count of 0 only updates the label and leaves the selection as it is.
        if (_selectNum > 0) {
            SetSelect(true, true);
        }
    }

    //ロック状態変更通信
    void ConnectionChangeLockState(bool _changeLockState)
    {
        // Returns without a request while scene_.isConnect_ is set, so a second lock request
        // cannot start during one that is running.
        if (scene_.isConnect_) {
            return;
        }

        StartCoroutine(_ConnectionChangeLockState(_changeLockState));
    }
    IEnumerator _ConnectionChangeLockState(bool _changeLockState)
    {
        TraceLogUtility.Log("ConnectionChangeLockState : start");
        scene_.ShowLoadingDialog();
        // The callback sets res in both outcomes, and the loop at the end keeps the coroutine
        // running until then.
        bool res = false;
        scene_.isConnect_ = true;
        Singleton<API.Connector>.instance.UpdateMaterial((_res) =>
        {
            scene_.DismissLoadingDialgog();
            if (_res.isSuccess()) {
                TraceLogUtility.Log("ConnectionChangeLockState : success");
                res = true;
                scene_.isConnect_ = false;
                materialData_.lock_ = _changeLockState;
                // ロック中は、選択解除＆数クリア
                if (_changeLockState) {
                    // A newly locked material drops out of the selection and its count returns to
                    // 0, and the listener is told through changeSelectDelegate_.
                    SetSelect(false, true);
                    SetSelectNum(0);
                }
                if (changeLockDelegate_ != null) {
                    changeLockDelegate_(materialData_.master_.id_, _changeLockState);
                }
            } else {
                TraceLogUtility.Log("ConnectionChangeLockState : error");
                res = true;
                // The flag is cleared before the error dialog, so a positive answer can start a
                // fresh request for the same target lock state.
                scene_.isConnect_ = false;
                Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), (_type) =>
                {
                    if (_type == Dialog.DialogButtonType.Positive) {
                        ConnectionChangeLockState(_changeLockState);
                    }
                }, false);
            }
        }, materialData_.master_.id_, _changeLockState);

        while (!res) {
            yield return 0;
        }
    }

    
}
