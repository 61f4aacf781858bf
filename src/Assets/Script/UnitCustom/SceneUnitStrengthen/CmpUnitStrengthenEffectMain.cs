/*
 * Plays a looping strengthen effect: a center ball sprite and five small copies of the same
 * sprite, each flying from a random point to the ball and then respawning. SetData must run first,
 * to assign the sprite and build the hidden child renderers. StartEffect then shows the ball and
 * starts every item, and Update moves each item every frame while production_ is set.
 */
using UnityEngine;

public class CmpUnitStrengthenEffectMain : MonoBehaviour
{
    //=====================================================
    //  public,protected変数
    //=====================================================
    public static readonly string Prefab = @"Prefabs/UnitCustom/StrengthenEffect";
    public SpriteRenderer         centerBall_;

    //=====================================================
    //  private変数
    //=====================================================
    private bool                production_ = false;
    private Sprite              defaultSprite_;
    private EffectItem[]        effectItems_;

    //=====================================================
    //  Unity関連
    //=====================================================
    private void Start()
    {
    }

    private void OnDestroy()
    {
        if(effectItems_ != null)
        {
            for(int i = 0; i < effectItems_.Length; ++i)
            {
                effectItems_[i] = null;
            }

            effectItems_ = null;
        }
    }

    private void Update()
    {
        if(production_ && effectItems_ != null)
        {
            for(int i = 0; i < effectItems_.Length; ++i)
            {
                effectItems_[i].Update();
            }
        }
    }

    //=====================================================
    //  初期設定
    //=====================================================
    public void SetData(Sprite _sprite)
    {
        defaultSprite_ = _sprite;
        // This is the number of flying copies. Each gets its own child GameObject under
        // centerBall_ at the ball's origin, so its local position is relative to the ball.
        int numEffect = 5;

        //Ball
        centerBall_.sprite = defaultSprite_;
        // The ball stays hidden until StartEffect.
        centerBall_.gameObject.SetActive(false);

        //effect
        effectItems_ = new EffectItem[numEffect];
        for(int i = 0; i < numEffect; ++i)
        {
            GameObject effectObject = new GameObject();
            effectObject.transform.parent = centerBall_.transform;
            effectObject.transform.localPosition = Vector3.zero;

            SpriteRenderer renderer = effectObject.AddComponent<SpriteRenderer>();
            effectItems_[i] = new EffectItem(renderer, defaultSprite_);
        }
    }

    //=====================================================
    //  通常
    //=====================================================
    public void StartEffect()
    {
        // Only the first call does anything, because production_ is never cleared here.
        if(!production_)
        {
            centerBall_.gameObject.SetActive(true);

            if(effectItems_ != null)
            {
                for(int i = 0; i < effectItems_.Length; ++i)
                {
                    effectItems_[i].StartProduction();
                }
            }

            production_ = true;
        }
    }

    //=====================================================
    //  保持クラス
    //=====================================================
    public class EffectItem
    {
        /// <summary>
        /// Each EffectItem starts inside a 4x4 square around the ball, moves in a straight line to
        /// the ball's center over a random 1 to 3 seconds, and then restarts.
        /// </summary>
        private SpriteRenderer      renderer_;
        private bool                production_;
        private Vector3             startPos_;

        private float time_;
        private float second_;

        //=================================================
        //  初期設定
        //=================================================
        public EffectItem(SpriteRenderer _renderer, Sprite _sprite)
        {
            renderer_ = _renderer;
            renderer_.sprite = _sprite;
            // Hidden until StartProduction.
            renderer_.gameObject.SetActive(false);
        }

        //=================================================
        //  通常
        //=================================================
        public void StartProduction()
        {
            renderer_.gameObject.SetActive(true);

            float scale = UnityEngine.Random.Range(0.5f, 0.1f);
            renderer_.transform.localScale = new Vector3(scale, scale, scale);

            float x = UnityEngine.Random.Range(0.0f, 4.0f);
            float y = UnityEngine.Random.Range(0.0f, 4.0f);
            // x and y are drawn in 0..4 and shifted by -2, giving a start between -2 and 2 on each
            // axis.
            renderer_.transform.localPosition = new Vector3(x - 2.0f, y - 2.0f, 0.0f);

            startPos_ = renderer_.transform.localPosition;

            time_ = 0.0f;
            // The flight time for this pass.
            second_ = UnityEngine.Random.Range(1.0f, 3.0f);

            production_ = true;
        }

        public void Update()
        {
            if(production_)
            {
                time_ += Time.deltaTime;

                // t = time_/second_ runs from 0 to 1. For example, a start of (1.5, -1) with
                // second_ 2 is at (0.75, -0.5) after 1 second. Mathf.Lerp clamps t, so a late
                // frame lands exactly on the center.
                float x = Mathf.Lerp(startPos_.x, 0.0f, time_ / second_);
                float y = Mathf.Lerp(startPos_.y, 0.0f, time_ / second_);
                renderer_.transform.localPosition = new Vector3(x, y, 0.0f);

                if(time_ >= second_)
                {
                    production_ = false;

                    // Respawns at once with a new random scale, start point and duration, so the
                    // loop has no end.
                    StartProduction();
                }
            }
        }
    }
}
