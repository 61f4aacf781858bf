/*
 * Manages a stock of fragment objects that burst out from this object's position with staggered
 * start times. StockSetup is a coroutine that instantiates the fragments one per frame, gives each
 * the sprite and a random launch vector, and leaves them hidden. RequestStartAnimation then
 * reinitializes and shows up to the requested number of fragments, gives each a random delay and
 * resets the timer. Update launches each fragment once its delay passes, and after three seconds
 * hides the whole stock and marks the component idle so that CheckIsWait reports it free again.
 */
using UnityEngine;
using System.Collections;
using Battle;

public class CmpUnitBreakUp : MonoBehaviour {

    public enum Direction {
        Left = 0,
        Down,
        Right,
        Up,
    }

    public CmpBreakUpBlownOff.Type type_;
    public GameObject prefab_;
    public Sprite sprite_;
    /// <summary>
    /// Number of fragments in the current burst, capped at the size of the stock.
    /// </summary>
    public int breakUpObjectCount_ = 0;

    private Direction direction_;
    private GameObject[] breakUpItems_;
    /// <summary>
    /// Per-fragment delay in milliseconds, set to -1 once that fragment has been launched.
    /// </summary>
    private int[] startTimeList_;
    private bool isActive_;
    private float minAngle_;
    private float maxAngle_;
    private TimeKeeper timeKeeper_;
    /// <summary>
    /// Seconds since the burst started, summed from Time.deltaTime.
    /// </summary>
    private float animFrameCounter_;

    private void OnDestroy()
    {
        if (breakUpItems_ != null) {
            for (int i = 0; i < breakUpItems_.Length; i++) {
                breakUpItems_[i] = null;
            }

            breakUpItems_ = null;
        }

        startTimeList_ = null;

        timeKeeper_ = null;
    }

    void Awake() {
        if (prefab_ == null) {
            TraceLogUtility.ErrorLog("CmpUnitBreakUp#Awake Not Found Prefab.");
        }
        // 初期化
        isActive_ = false;

        timeKeeper_ = new TimeKeeper();
    }

    void Start() {
    }

	/// <summary>
	/// Also true before StockSetup has finished, because Awake sets isActive_ to false.
	/// </summary>
	public bool CheckIsWait () {
		return isActive_ == false;
	}

    // ストック生成
    public IEnumerator StockSetup(int _damageAmount) {
        // Setup waits one frame before creating anything.
        yield return 0;

        direction_ = Direction.Left;
        SetAngle(direction_);
        // The stock size equals _damageAmount; later bursts never show more fragments than this.
        breakUpItems_ = new GameObject[_damageAmount];
        for (var i = 0; i < breakUpItems_.Length; ++i) {

            // 物体の生成
            breakUpItems_[i] = GameObject.Instantiate(prefab_);
            // One fragment is created per frame, so a stock of 5 takes about six frames in all.
            yield return 0;

            // 親を設定
            breakUpItems_[i].transform.parent = transform;

            // 画像を切り替え
            SpriteRenderer renderer = breakUpItems_[i].GetComponent<SpriteRenderer>();
            renderer.sprite = sprite_;

            // 物体に値を設定する
            {
                var cmpBlownoff = breakUpItems_[i].GetComponent<CmpBreakUpBlownOff>();
                Vector3 randomVector = CreateRandomVector();

                // startingPoint_ is the unit vector and anchorPoint_ points the same way at 20
                // times the length.
                cmpBlownoff.targetPos_ = transform.position;
                cmpBlownoff.startingPoint_ = randomVector * 1.0f;
                cmpBlownoff.anchorPoint_ = randomVector * 20.0f;
                cmpBlownoff.speed_ = 10.0f;
                cmpBlownoff.deceleration_ = 0.02f;
                cmpBlownoff.type_ = type_;
                cmpBlownoff.Initialize();

                // デフォルト位置の設定
                breakUpItems_[i].transform.localPosition = cmpBlownoff.startingPoint_;
                breakUpItems_[i].SetActive(false);
            }
        }

        isActive_ = false;
    }

    // 開始時間をランダムで設定しておく
    private int RandomStartTime(int _coefficient) {
        // Random.Range with int bounds excludes its upper bound, so the delay falls between 0 and
        // maxTime - 1; Mathf.Max keeps it at 0 or more when maxTime is 0 or below.
        int maxTime = 20 + Mathf.FloorToInt(Mathf.Sin(CommonUtility.Ragian(_coefficient)) * 200.0f);
        int time = Mathf.Max(0, Random.Range(0, maxTime));
        return time;
    }

    public void RequestStartAnimation (int _damageAmount) {
        // 破片の数
        breakUpObjectCount_ = _damageAmount;

        // 破片の数が存在する破片より多くならないようにする
        if (breakUpItems_.Length < breakUpObjectCount_) {
            // Example: a request for 8 with a stock of 5 shows 5 fragments.
            breakUpObjectCount_ = breakUpItems_.Length;
        }

        // 開始時間リストを作成
        startTimeList_ = new int[breakUpObjectCount_];

        // 各物体の設定
        for (var i = 0; i < breakUpObjectCount_; ++i) {
            // Every burst reinitializes the fragment with a new random direction rather than
            // reusing the one from StockSetup.
            var cmpBlownoff = breakUpItems_[i].GetComponent<CmpBreakUpBlownOff>();
            Vector3 randomVector = CreateRandomVector();

            cmpBlownoff.targetPos_ = transform.position;
            cmpBlownoff.startingPoint_ = randomVector * 1.0f;
            cmpBlownoff.anchorPoint_ = randomVector * 20.0f;
            cmpBlownoff.speed_ = 10.0f;
            cmpBlownoff.deceleration_ = 0.02f;
            cmpBlownoff.type_ = type_;
            cmpBlownoff.Initialize();

            // デフォルト位置の設定
            breakUpItems_[i].transform.localPosition = cmpBlownoff.startingPoint_;
            breakUpItems_[i].SetActive(true);

            // 開始時間を決める
            startTimeList_[i] = RandomStartTime(i * 72);
        }

        // 開始！
        isActive_ = true;

        // 時間計測開始
        timeKeeper_.SetTime();
        // The counter restarts at zero so delays are measured from this request.
        animFrameCounter_ = 0.0f;
    }

    /// <summary>
    /// Goes over the whole stock, not only the fragments of the last burst, so every fragment ends
    /// hidden and reinitialized.
    /// </summary>
    private void FinishAnimation() {
        for (var i = 0; i < breakUpItems_.Length; ++i) {
            var cmpBlownoff = breakUpItems_[i].GetComponent<CmpBreakUpBlownOff>();
            if (cmpBlownoff) {
                cmpBlownoff.Initialize();
            }

            breakUpItems_[i].SetActive(false);
        }

        startTimeList_ = null;
    }

    // Update is called once per frame
    void Update() {

        // アニメーションが動いていない場合何もしない
        if (!isActive_) {
            return;
        }

        if (timeKeeper_ != null) {
            animFrameCounter_ += Time.deltaTime;

            // 真面目に確認
            if (startTimeList_ != null) {
                for (var i = 0; i < startTimeList_.Length; ++i) {
                    // Delays are in milliseconds, so the counter is scaled by 1000; at 0.05 s a
                    // fragment with delay 40 launches, and the -1 mark stops a second launch.
                    if (startTimeList_[i] < animFrameCounter_ * 1000 && startTimeList_[i] != -1) {
						if (i < breakUpItems_.Length) {
	                        if (breakUpItems_[i] != null){
	                            breakUpItems_[i].GetComponent<CmpBreakUpBlownOff>().StartAnimation();
	                        }
						}
                        //消化
                        startTimeList_[i] = -1;
                    }
                }
            }

            // 終了チェック
            if (3000 < (animFrameCounter_ * 1000)) {
                FinishAnimation();

                // 終了
                isActive_ = false;
            }
        }
    }

    /// <summary>
    /// The range depends only on type_; for a type not listed, the earlier minimum and maximum stay
    /// as they were.
    /// </summary>
    private void SetAngle(Direction _direction) {
        // 方向は固定
        switch (type_) {
            case CmpBreakUpBlownOff.Type.RandomForce:
                minAngle_ = 225.0f;
                maxAngle_ = 330.0f;
                break;
            case CmpBreakUpBlownOff.Type.MockPhysics:
                minAngle_ = 240.0f;
                maxAngle_ = 300.0f;
                break;
        }
    }

    // ランダムベクトルを作る
    private Vector3 CreateRandomVector() {
        var cVec = new Vector3(0.0f, 0.0f, 0.0f);

        // The angle is drawn from the range set by SetAngle; x is the cosine and y the negated
        // sine, and normalizing makes the result unit length.
        float randomAngle = Random.Range(minAngle_, maxAngle_) % 360.0f;
        float sin = -1.0f * Mathf.Sin(CommonUtility.Ragian(randomAngle));
        float cos = 1.0f * Mathf.Cos(CommonUtility.Ragian(randomAngle));
        cVec.x = cos;
        cVec.y = sin;

        return Vector3.Normalize(cVec);
    }
}
