/*
 * A list row for one craftable equipment recipe, driven by a small state machine in Update.
 * SetData stores the recipe and flags, activates the object and sets Init. The next Update starts
 * CreateItem, which fills the label and event icon, waits a frame, then moves to View, or to Gone
 * when there is no data, which deactivates the row. Selection is mirrored onto the select frame
 * every frame, and clicks are reported through clickDelegate_ with the stored position.
 */
using UnityEngine;
using System.Collections;

public class CmpSelectCreateEquipItem : MonoBehaviour {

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

    //同期.
    public delegate void OnItemClickDelegate(MasterFitmentData _fitmentData,int _position);
    //プレハブパス.
    public static readonly string PrefabPath = "Prefabs/Smithy/SelectCreateEquipItem";

    //コンポーネント.
    public UILabel labelEquipName_;
    public GameObject frameSelect_;
    public GameObject imageIcon_;
    private int position_ = 0;
    //MasterFitmentData
    public MasterFitmentData fitmentData_ = null;
    //選択
    private bool isSelect_ = false;
    private bool isOpenRecipe_ = false;
    private bool enoughMaterial_ = false;
    //クリックコールバック.
    public OnItemClickDelegate clickDelegate_;

    void OnDestroy()
    {
        labelEquipName_ = null;
        frameSelect_ = null;
        fitmentData_ = null;
        imageIcon_ = null ;
        clickDelegate_ = null;
    }

    void Awake () {
        Init();
    }

    // 初回フレーム開始直前.
    void Start () {

    }

    // 一秒間に60回呼び出し(60FPS).
    void Update () {

        switch (state_) {
            case State.Init:
                StartCoroutine(CreateItem());
                // Moving to Setting at once keeps the coroutine from being started again on the
                // following frames.
                state_ = State.Setting;
                break;
            
            case State.Gone:
                gameObject.SetActive(false);            
                state_ = State.Idle;
                break;
        }
        
        // The frame is toggled only when it differs from isSelect_, so SetSelect can be called at
        // any time and the frame catches up on the next Update.
        if (isSelect_ && !frameSelect_.activeSelf) {
            frameSelect_.SetActive(true);
        } else if (!isSelect_ && frameSelect_.activeSelf) {
            frameSelect_.SetActive(false);
        }
    }

    private void Init()
    {
        state_ = State.Idle;
        isSelect_ = false;
    }

    IEnumerator CreateItem()
    {

        if (fitmentData_ != null) {

            // Until the recipe is open the name stays as the unknown placeholder and is grey. An
            // open recipe is white only when enoughMaterial_ is true.
            labelEquipName_.text = SmithyData.Statics.EQUIP_NAME_UNKNOWN;
            if (isOpenRecipe_) {
                labelEquipName_.text = fitmentData_.name_;
            }
            if (isOpenRecipe_) {
                if (!enoughMaterial_) {
                    labelEquipName_.color = Color.gray;
                }  else {
                    labelEquipName_.color = Color.white;
                }
            } else {
                labelEquipName_.color = Color.gray;
            }

            if (fitmentData_.eventFlag_ == 1) {
                imageIcon_.SetActive(true);
            } else {
                 imageIcon_.SetActive(false);
            }

        }
        yield return 0;

        if (fitmentData_ != null) {
            state_ = State.View;
        } else {
            SetGone();
        }

        yield break;
    }

    public void SetGone()
    {
        state_ = State.Gone;
    }

    public void SetData(MasterFitmentData _fitmentData, int _position, bool _enoughMaterial, bool _isOpenRecipe)
    {
        fitmentData_ = _fitmentData;
        position_ = _position;
        enoughMaterial_ = _enoughMaterial;
        isOpenRecipe_ = _isOpenRecipe;

        gameObject.SetActive(true);
        state_ = State.Init;
    }

    //選択ボタン
    public void OnItemClick()
    {
        // Clicks on the row that is already selected are ignored, so reselecting it does not
        // notify the listener again.
        if (!isSelect_ && clickDelegate_ != null) {
            clickDelegate_(fitmentData_, position_);
        }   
    }

    // 選択を解除.
    public void SetSelect(bool _isSelect)
    {
        isSelect_ = _isSelect;
    }

}
