/*
 * A list row for one owned piece of equipment in the smithy's sell list. SetData stores the item,
 * draw mode and scene, activates the row and sets Init. Update then runs CreateItem once, shows
 * the select and lock frames every frame, and opens an equipment detail window for a press held
 * past LONG_TAP_INTERVAL. A short tap either deselects, opens the sell count window or shows a
 * limit dialog, and the chosen count returns through OnSelectNumDelegate. Lock changes reported by
 * the detail window's closedDelegate_ are passed on to changeLockDelegate_.
 */
using UnityEngine;
using System.Collections;

public class CmpSelectSellEquipItem : MonoBehaviour {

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

    //ドロー時のモード.
    public enum DrawMode 
    {
        Name,
        Rarity,
        Type,
        NUM,
    }

    //ドロー時のモード.
    private DrawMode drawMode_;

    //同期.
    public delegate void OnChangeSelectStateDelegate();
    public delegate void OnChangeLockStateDelegate(int _id,bool _lock);
    //プレハブパス.
    public static readonly string PrefabPath = "Prefabs/Smithy/SelectSellEquipItem";
    //ロングタップ間隔.
    public static readonly float LONG_TAP_INTERVAL = 1.5f;

    //コンポーネント.
    public UISprite spriteIcon_;
    public UILabel labelName_;
    public UILabel labelNum_;
    public GameObject frameLock_;
    public UISprite frameSelect_;
    //AllInOneFitmentData
    public AllInOneFitmentData equipData_ = null;
    //選択
    public bool isSelect_ = false;
    //選択数
    public int selectNum_ = 0;
    //選択可能な上限
    private int maxSelectNum_ = 0;
    //最大装備選択
    private bool maxEquipSelect_ = false;
    //選択状態変更時のデリゲート.
    public OnChangeSelectStateDelegate changeSelectDelegate_;
    //ロック状態変更時のデリゲート.
    public OnChangeLockStateDelegate changeLockDelegate_;
    private CmpSmithyScene scene_;
    //売却装備数選択ウィンドウ.
    public CmpUISelectSellEquipNumWindow sellEquipNumWindow_;
    // 長押し用.
    private bool isTap = false;
    // ロングタップ時間.
    private float longTapTime = 0;

    void OnDestroy()
    {
        spriteIcon_ = null;
        labelName_ = null;
        labelNum_ = null;
        frameLock_ = null;
        equipData_ = null;
        changeSelectDelegate_ = null;
        changeLockDelegate_ = null;
        scene_ = null;
        sellEquipNumWindow_ = null;
        frameSelect_ = null;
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
            // Setting is entered at once, so only one CreateItem coroutine starts for each
            // SetData.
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
            OpenFitmentInfoWindow();
        }
        
        if (isSelect_) {
            frameSelect_.enabled = true;
        } else {
            frameSelect_.enabled = false;
        }
        
        if (equipData_ != null) {
            frameLock_.SetActive(equipData_.lock_);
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
        // The equipment icon also comes from the scene's material atlas. scene_ is set here
        // because Init is reached only through SetData.
        spriteIcon_.atlas = scene_.materialAtlas_;
        if (equipData_ != null) {
            SetMode(drawMode_);
            spriteIcon_.gameObject.SetActive(true);
            spriteIcon_.spriteName = equipData_.master_.imgName_;
            SetSelectNum(selectNum_);
        }
        yield return 0;

        if (equipData_ != null) {
            state_ = State.View;
        } else {
            SetGone();
        }

        yield break;
    }

    //ドロー時のモード.
    public void SetMode(DrawMode _drawMode)
    {
        // Name shows the item name, Type shows the equipment type name and Rarity shows the rarity
        // name of the rank, while any other mode leaves the label as it was. Without master data
        // the label is cleared. drawMode_ is stored in every case so that CreateItem can redraw
        // it.
        if (equipData_ != null && equipData_.master_ != null) {
            switch(_drawMode) {
            case DrawMode.Name:
                labelName_.text = equipData_.master_.name_;
                break;
                
            case DrawMode.Type:
                labelName_.text = SmithyData.Statics.GetEquipTypeName(equipData_.master_.type_.id_);
                break;
                
            case DrawMode.Rarity:
                labelName_.text = SmithyData.Statics.GetEquipRarityName(equipData_.master_.rank_);
                break;
            }
        } else {
            labelName_.text = string.Empty;
        }
        drawMode_ = _drawMode;
    }

    // 選択数を変更.
    public void SetSelectNum(int _selectNum)
    {
        selectNum_ = _selectNum;
        // Shows the selected count against the owned volume through the SmithyData.Statics format.
        // For example, 2 selected of 5 owned passes 2 and 5. equipData_ must be set.
        labelNum_.text = string.Format(SmithyData.Statics.NECESSARY_MATERIAL_VALUE, selectNum_, equipData_.volume_);
    }

    // 計算用に非表示にする.
    public void SetGone()
    {
        state_ = State.Gone;
    }
    
    // 初期化.
    public void SetData(AllInOneFitmentData _equipData, DrawMode _drawMode, CmpSmithyScene _scene)
    {
        // Starts with a selected count of 0.
        SetData(_equipData, _drawMode, _scene, 0);
    }
    
    // 初期化.
    public void SetData(AllInOneFitmentData _equipData, DrawMode _drawMode, CmpSmithyScene _scene, int _selectNum)
    {
        equipData_ = _equipData;
        // The label is drawn here at once, before the row is built, and drawn again in CreateItem.
        SetMode(_drawMode);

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
    
    // 装備選択可能か設定.
    public void SetMaxEquipSelect(bool _maxSelect)
    {
        maxEquipSelect_ = _maxSelect;
    }

    // 選択の変更.
    public void SetSelect(bool _isSelect, bool _runDelegate)
    {
        isSelect_ = _isSelect;
        
        // With _runDelegate false, only this row's flag changes and changeSelectDelegate_ is not
        // called.
        if (_runDelegate && changeSelectDelegate_ != null) {
            changeSelectDelegate_();
        }
    }
    
    // タップ時
    void OnPress(bool _pressed)
    {
        // Presses on an empty row, or while a server request is running, are dropped and cancel
        // any pending long tap.
        if (equipData_ == null) {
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
                // Once the deadline has passed, Update normally opens the window first and clears
                // isTap. This branch catches a release that arrives before Update has run.
                OpenFitmentInfoWindow();
            }
            // ロックされていない時にのみ
            else if (!equipData_.lock_) {
                // 選択中なら解除
                if (isSelect_) {
                    // Tapping a selected row deselects it and notifies the listener, but
                    // selectNum_ is kept.
                    SetSelect(false, true);
                }
                // 未選択中なら数選択へ.
                else if (!maxEquipSelect_) {
                    // 装備売却数選択.
                    if (sellEquipNumWindow_ != null) {
                        // The window is given the current count and the limit from
                        // SetMaxSelectNum, and it reports the chosen count back to
                        // OnSelectNumDelegate.
                        sellEquipNumWindow_.selectNumDelegate_ = OnSelectNumDelegate;
                        sellEquipNumWindow_.OpenWindow(equipData_, selectNum_, maxSelectNum_);
                    }
                }
                // 11種類以上の装備は売れない.
                else {
                    // Shown when SetMaxEquipSelect has flagged the kind limit as reached and this
                    // row is not yet selected.
                    Dialog.DialogItem item = Dialog.DialogManager.CreateDialog("選択した種類の上限超過", string.Empty, "一度に売却できる種類は10個までです。\n11種類以上選択された場合は、数を\n減らしていただくようお願いします。", null, "OK", true, null, false, GameObject.Find("UI Root").transform);
                    item.Show();
                }
            }          
        }
        
        // A press arms the timer and a release disarms it, so the tap handling above runs on the
        // release that follows an armed press.
        isTap = _pressed;
        
        if (isTap) {
            longTapTime = Time.realtimeSinceStartup + LONG_TAP_INTERVAL;
        }
    }
    // ドラッグ
    void OnDrag(Vector2 delta)
    {
        // A drag cancels the pending tap, so scrolling the list neither selects the row nor opens
        // the detail window.
        isTap = false;
    }

    // 選択数が変更された時のデリゲート.
    void OnSelectNumDelegate(AllInOneFitmentData _equipData, int _selectNum)
    {        
        SetSelectNum(_selectNum);

        // A count of 0 only updates the label and does not deselect the row.
        if (_selectNum > 0) {
            SetSelect(true, true);
        }
    }

    //ロック状態変更通信
    void ConnectionChangeLockState(bool _changeLockState)
    {
        if (scene_.isConnect_) {
            return;
        }

        StartCoroutine(_ConnectionChangeLockState(_changeLockState));
    }
    IEnumerator _ConnectionChangeLockState(bool _changeLockState)
    {
        TraceLogUtility.Log("ConnectionChangeLockState : start");
        scene_.ShowLoadingDialog();
        bool res = false;
        scene_.isConnect_ = true;
        Singleton<API.Connector>.instance.UpdateFitment((_res) =>
        {
            scene_.DismissLoadingDialgog();
            if (_res.isSuccess()) {
                TraceLogUtility.Log("ConnectionChangeLockState : success");
                res = true;
                scene_.isConnect_ = false;
                equipData_.lock_ = _changeLockState;
                // ロック中は、選択解除＆数クリア
                if (_changeLockState) {
                    SetSelect(false, true);
                    SetSelectNum(0);
                }
                if (changeLockDelegate_ != null) {
                    changeLockDelegate_(equipData_.master_.id_, _changeLockState);
                }
            } else {
                TraceLogUtility.Log("ConnectionChangeLockState : error");
                res = true;
                scene_.isConnect_ = false;
                Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), (_type) =>
                {
                    if (_type == Dialog.DialogButtonType.Positive) {
                        ConnectionChangeLockState(_changeLockState);
                    }
                }, false);
            }
        }, equipData_.master_.id_, _changeLockState);

        while (!res) {
            yield return 0;
        }
    }

    //装備詳細表示.
    void OpenFitmentInfoWindow()
    {
        // Each call adds a new detail window under the "UI Root" object, built from the prefab at
        // CmpFitmentInfoWindow.prefabPath.
        GameObject obj = NGUITools.AddChild(GameObject.Find("UI Root"), Singleton<ResourceLoader>.instance.LoadPrefab(CmpFitmentInfoWindow.prefabPath));
        CmpFitmentInfoWindow fitmentInfoWindow = obj.GetComponent<CmpFitmentInfoWindow>();

        fitmentInfoWindow.SetBaseScene(scene_);

        // Passes the id and new lock state reported by the window on to this row's lock listener,
        // when one is set.
        fitmentInfoWindow.closedDelegate_ = (_id, _lock)=>{
            if (changeLockDelegate_ != null) {
                changeLockDelegate_(_id, _lock);
            }
        };
        
        fitmentInfoWindow.SetData(equipData_, null);
    }
    
}
