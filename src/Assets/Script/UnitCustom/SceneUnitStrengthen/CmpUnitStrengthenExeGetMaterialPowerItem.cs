/*
 * A two-layer power bar for one material stat: the blue bar shows the current power and the red
 * bar the power after the chosen materials. SetData sets the bars from the current power, and
 * Renewal stretches the red bar for added power. StartProduction makes Update grow the blue bar
 * toward the red one and returns how long that takes.
 */
using UnityEngine;

public class CmpUnitStrengthenExeGetMaterialPowerItem : MonoBehaviour
{
	//===================================================
	//　public,protected変数
	//===================================================
    public static readonly string PrefabPath = @"Prefabs/UnitCustom/GetMaterialPowerItem";
    public UISprite spriteBarRed_;
    public UISprite spriteBarBlue_;
    public UILabel labelNumMaterial_;
    public UILabel labelNumMax_;
    public UILabel labelName_;
    
	//===================================================
	//　private変数
	//===================================================
    private int myPower_ = 0;
    private int numMax_ = 0;
    private int powerId_ = 0;
    private bool  productionFlag_ = false;
    private float actionStartTime_;
    private float second_;

    /// <summary>
    /// The full bar length. Both bars are sized to it and shown through their x scale from 0 to 1.
    /// </summary>
    private float barWidth_ = 405.0f;

	//===================================================
	//　Unity関係
	//===================================================
    void OnDestroy()
    {
        spriteBarRed_ = null;
        spriteBarBlue_ = null;
        labelNumMaterial_ = null;
        labelNumMax_ = null;
        labelName_ = null;
    }

    void Start()
    {
    }

    void Update()
    {
        if (productionFlag_)
        {
            // For example, power 100 of 400 gives (int)40500/400 = 101, a scale of about 0.249.
            int length = (int)(myPower_ * barWidth_) / numMax_;
            // t runs from 0 to 1 over second_. When second_ is 0 the result is NaN and that frame
            // is skipped.
            float x = Mathf.Lerp((float)length / barWidth_, spriteBarRed_.transform.localScale.x, actionStartTime_ / second_);

            //@対処
            if(!float.IsNaN(x))
            {
                spriteBarBlue_.transform.localScale = new Vector3(x, 1.0f, 1.0f);
            }

            actionStartTime_ += Time.deltaTime;
            // At the end, the blue bar snaps to the red bar's exact scale.
            if (actionStartTime_ >= second_)
            {
                spriteBarBlue_.transform.localScale = spriteBarRed_.transform.localScale;
                productionFlag_ = false;
            }
        }
    }

	//===================================================
	//　初期化関係
	//===================================================
    public void SetData(int _myPower, int _maxPower, string _powerName)
    {
        productionFlag_ = false;

        labelName_.text = _powerName;

        labelNumMax_.text = (_myPower >= _maxPower)? "-": _maxPower + string.Empty;
        numMax_ = _maxPower;
        myPower_ = _myPower;
        labelNumMaterial_.text = _myPower.ToString();
        spriteBarRed_.SetDimensions((int)barWidth_, 53);
        spriteBarRed_.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);

        int length = (int)(_myPower * barWidth_) / _maxPower;
        // Clamped so that power above the maximum fills the bar exactly.
        if (length >= barWidth_) { length = (int)barWidth_; }
        spriteBarBlue_.SetDimensions((int)barWidth_, 53);
        
        float scale = (float)length / barWidth_;
        spriteBarBlue_.transform.localScale = new Vector3(scale, 1.0f, 1.0f);
    }
    
	//===================================================
	//　通常関係
	//===================================================
    public void Renewal(int _plusPower)
    {
        // The label and the red bar show current plus added power. Reaching the maximum fills the
        // bar and sets the max label to "-".
        int sumPower = myPower_ + _plusPower;
        int length = (int)(sumPower * barWidth_) / numMax_;
        if (sumPower >= numMax_) { length = (int)barWidth_; }

        labelNumMax_.text = (sumPower >= numMax_)? "-": numMax_ + string.Empty;
        labelNumMaterial_.text = sumPower.ToString();
        spriteBarRed_.SetDimensions((int)barWidth_, 53);

        float scale = (float)length / barWidth_;
        spriteBarRed_.transform.localScale = new Vector3(scale, 1.0f, 1.0f);
    }

    public float StartProduction()
    {
        actionStartTime_ = 0.0f;
        // Takes three seconds per full bar length; for example, red at 0.75 and blue at 0.25 gives
        // 1.5 seconds.
        second_ = (spriteBarRed_.transform.localScale.x - spriteBarBlue_.transform.localScale.x) * 3.0f;
        productionFlag_ = true;
        return second_;
    }
}
