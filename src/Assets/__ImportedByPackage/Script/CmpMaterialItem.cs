/*
 * List cell for a material or a fitment. It shows the name, count and icon, and forwards touches
 * to a CmpMaterialDelegate. Start looks up the delegate, first among the parents and then on
 * RootObject/Script. OnTouchDragOver sets a drag flag; while the flag is set, Update forwards a
 * drag every frame. OnTouchUp passes the flag along with the release and then clears it.
 */
using UnityEngine;

public class CmpMaterialItem : MonoBehaviour
{
    public UILabel      name_;
    public UILabel      value_;
    public UISprite     icon_;
    public GameObject   frameLock_;

    public UIDragScrollView dragScrollView_;

    private AllInOneMaterialData    materialData_;
    private AllInOneFitmentData     fitmentData_;
    private CmpMaterialDelegate     delegate_;
    /// <summary>
    /// True from a drag-over until the next touch-down or touch-up.
    /// </summary>
    private bool                    dragFlag_;

    private void Start()
    {
        delegate_ = GetDelegateObject();
    }

    public void OnDestroy()
    {
        // Drops the atlas reference when the cell is destroyed.
        icon_.atlas = null;
    }

    //ドラッグフラグON時に毎フレーム呼ばれる
    private void Update()
    {
        if(dragFlag_)
        {
            OnTouchDrag();
        }
    }

    //=================================================================
    //  UI設定
    //=================================================================
    public void SetData_Question()
    {
        // Placeholder for an unknown entry: a masked name, a count of zero and no icon.
        name_.text = "■■■■";
        value_.text = "0";
        icon_.spriteName = string.Empty;
        
        // Hooks the cell's drag-scroll to the nearest parent scroll view the first time it has
        // none.
        if(dragScrollView_.scrollView == null)
        {
            SetDragScrollView(GetComponentInParent<UIScrollView>());
        }
    }

    //=================================================================
    //  UI設定
    //=================================================================
    public void SetData(AllInOneMaterialData _data, UIAtlas _atlas = null)
    {
        // Uses the stored volume_ as the count.
        SetData(_data, _data.volume_, _atlas);
    }

	public void SetData(AllInOneMaterialData _data, int _num, UIAtlas _atlas = null)
    {
        //value
        name_.text = _data.master_.name_;
        value_.text = _num.ToString();

        // A null atlas keeps the current one, and only the sprite name changes.
        if(_atlas != null)
        {
            icon_.atlas = _atlas;
        }
        icon_.spriteName = _data.master_.iconName_;

        materialData_ = _data;
        if(frameLock_ != null)
        {
            // The lock frame follows the material's lock_ flag; the fitment path leaves it as it
            // was.
            frameLock_.SetActive(materialData.lock_);
        }

        if(dragScrollView_.scrollView == null)
        {
            SetDragScrollView(GetComponentInParent<UIScrollView>());
        }
    }

    public void SetData(AllInOneFitmentData _data, UIAtlas _atlas = null)
    {
        SetData(_data, _data.volume_, _atlas);
    }

	public void SetData(AllInOneFitmentData _data, int _num, UIAtlas _atlas = null)
    {
        //value
        name_.text = _data.master_.name_;
        value_.text = _num.ToString();

        if(_atlas != null)
        {
            icon_.atlas = _atlas;
        }
        icon_.spriteName = _data.master_.imgName_;

        // Only this reference is set; materialData_ keeps any earlier value.
        fitmentData_ = _data;

        if(dragScrollView_.scrollView == null)
        {
            SetDragScrollView(GetComponentInParent<UIScrollView>());
        }
    }

    public void SetDragScrollView(UIScrollView _scrollView)
    {
        dragScrollView_.scrollView = _scrollView;
    }

    //=================================================================
    //  接続
    //=================================================================
    //TouchDownした時に呼ばれるデリゲート
    public void OnTouchDown()
    {
        dragFlag_ = false;
        // Passes this cell's GameObject and the pointer's world position.
        delegate_.OnTouchDown(gameObject, GetTouchWorldPosition());
    }

    //ドラッグ中に呼ばれるデリゲート
    public void OnTouchDrag()
    {
        delegate_.OnTouchDrag(gameObject, GetTouchWorldPosition());
    }

    //TouchUpした瞬間に呼ばれるデリゲート
    public void OnTouchUp()
    {
        delegate_.OnTouchUp(gameObject, GetTouchWorldPosition(), dragFlag_);
        dragFlag_ = false;
    }

    public void OnTouchDragOver()
    {
        dragFlag_ = true;
    }

    /// <summary>
    /// Converts the mouse position at a depth of 1 through Camera.main.
    /// </summary>
    private Vector3 GetTouchWorldPosition()
    {
        //座標変換
        return Camera.main.ScreenToWorldPoint(new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 1f));
    }

    /// <summary>
    /// Returns null when neither search finds the component.
    /// </summary>
    private CmpMaterialDelegate GetDelegateObject()
    {
        CmpMaterialDelegate script = null;
        script = GetComponentInParent<CmpMaterialDelegate>();
        if(script != null)
        {
            return script;
        }

        GameObject delegateObj = GameObject.Find("RootObject/Script");
        if(delegateObj != null)
        {
            script = delegateObj.GetComponent<CmpMaterialDelegate>();
        }

        if(script != null)
        {
            return script;
        }

        return script;
    }

    public AllInOneMaterialData materialData { get { return materialData_; }}
    public AllInOneFitmentData fitmentData { get { return fitmentData_; }}
    
    /// <summary>
    /// The cell counts as locked only when the lock frame exists and is active.
    /// </summary>
    public bool IsLock()
    {
        if(frameLock_ == null)
        {
            return false;
        }

        return frameLock_.activeSelf;
    }
}
