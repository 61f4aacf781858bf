using UnityEngine;

/// <summary>
/// ＵＩ定義.
/// </summary>
public class CmpActionInfo : MonoBehaviour 
{
	/// <summary>
    /// ＵＩ定義.
    /// </summary>
	public UISprite frameSprite_;
	/// <summary>
    /// ＵＩ定義.
    /// </summary>
	private UIWidget frameWidget_;

    // スクロールビュー全体.
	/// <summary>
    /// ＵＩ定義.
    /// </summary>
	public UIScrollView scrollView_;
    // スクロールビュー.
	/// <summary>
    /// ＵＩ定義.
    /// </summary>
	private UIPanel scrollPanel_;
	
    // スクロールビュー内部にあるコンテナ.
	/// <summary>
    /// ＵＩ定義.
    /// </summary>
	public UIWidget container_;
	/// <summary>
    /// ＵＩ定義.
    /// </summary>
	public UILabel nameLabel_;
	/// <summary>
    /// ＵＩ定義.
    /// </summary>
	public UILabel infoLabel_;

	/// <summary>
    /// ＵＩ定義.
    /// </summary>
	public GameObject anchorRight_;
	/// <summary>
    /// ＵＩ定義.
    /// </summary>
	public GameObject anchorLeft_;

	/// <summary>
    /// 共有変数.
    /// </summary>
	private int maxWidth_;
	/// <summary>
    /// 共有変数.
    /// </summary>
	private int containerWidth_;
	/// <summary>
    /// 共有変数.
    /// </summary>
	private enum ChangeState
	{
		Idle,
		Change,
		Resize,
		Anim,
	};

	/// <summary>
    /// 共有変数.
    /// </summary>
	public float scrollSpeed_;
	/// <summary>
    /// 共有変数.
    /// </summary>
	private ChangeState state_;
	/// <summary>
    /// 共有変数.
    /// </summary>
	private bool isSizeOver_;
	/// <summary>
    /// 共有変数.
    /// </summary>
	private float animCounter_;
	/// <summary>
    /// 共有変数.
    /// </summary>
	private Vector3 tempContainerPos_;
	/// <summary>
    /// 共有変数.
    /// </summary>
	private float basePos_;

	/// <summary>
    /// 共有変数.
    /// </summary>
	public CmpUITweenControl tweenControl_;

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy ()
	{
		frameSprite_ = null;
		frameWidget_ = null;
		scrollView_ = null;
		scrollPanel_ = null;
		container_ = null;
		nameLabel_ = null;
		infoLabel_ = null;
		anchorRight_ = null;
		anchorLeft_ = null;
		tweenControl_ = null;
    }

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake ()
	{
        // Both scrollView_ and frameSprite_ are used here without checks, so both must be assigned
        // in the scene.
        scrollPanel_ = scrollView_.GetComponent<UIPanel>();
		frameWidget_ = frameSprite_.GetComponent< UIWidget >();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
        if (anchorLeft_ != null && anchorRight_ != null)
        {
            var right = anchorRight_.transform.localPosition.x;
            var left = anchorLeft_.transform.localPosition.x;
            // The width limit is the distance between the anchors; for example, x = 300 and x =
            // -300 give 600. Without anchors it stays 0, so every text counts as over size and
            // scrolls.
            maxWidth_ = Mathf.FloorToInt(right - left);
        }

		state_ = ChangeState.Idle;
        isSizeOver_ = false;
		// The frame starts hidden and stays hidden while both labels are empty.
		SetVisible( false );
    }

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		switch( state_ )
		{
		case ChangeState.Idle:
			break;
		case ChangeState.Change:
			break;
		case ChangeState.Resize:

			// 入力待ちで初期化しておく
			animCounter_ = 0.0f;
			// The counters are reset every frame in Resize, so each new text starts scrolling from
			// its base position.
			basePos_ = 0.0f;
			
			break;
		case ChangeState.Anim:

            if(isSizeOver_ == true)
            {
                // The counter advances one container width every scrollSpeed_ seconds: width 400
                // with speed 4 moves 100 per second. Unscaled time keeps it moving while the time
                // scale is 0.
                animCounter_ += ( containerWidth_ / scrollSpeed_ ) * Time.unscaledDeltaTime;
                // The first pass moves x from 0 to -width. Later passes start at +width, so with
                // width 400 the text runs from 400 to -400.
                if(containerWidth_ + basePos_ < animCounter_)
                {
                    animCounter_ = 0.0f;
                    basePos_ = containerWidth_;
                }
                float x = -animCounter_ + basePos_;
                TraceLogUtility.Log("x=" + x);

                // 座標を移動（戻す方向に)させる
                if(scrollView_)
                {
		            Vector3 pos = container_.transform.localPosition;
                    pos.x = tempContainerPos_.x + x;
		            container_.transform.localPosition = pos;
                }
            }

			break;
		}
	}


	/// <summary>
	/// Sets the action info.
	/// </summary>
	/// <param name="_name">Name.</param>
	/// <param name="_info">Info.</param>
	public void SetActionInfo( string _name, string _info  )
	{
		state_ = ChangeState.Change;
		nameLabel_.text = _name;

		string space = string.Format( ":　{0}", _info );

		infoLabel_.text = space;

		SetVisible( true );

        // Label widths are estimated at 22 per character. The info text carries two extra
        // characters from its prefix, so "ABC" gives an info width of 110.
        infoLabel_.width = 22 * space.Length;
        nameLabel_.width = 22 * _name.Length;

		Vector3 pos = nameLabel_.transform.localPosition;
		// The name sits left of the info text by the info width plus a 48 gap. The same 48 is
		// added to the container width in SetSize.
		pos.x = -1.0f * ( infoLabel_.width + 48 );
		nameLabel_.transform.localPosition = pos;

		// The coroutine runs up to its first yield inside this call, so state_ is already Resize
		// when this method returns.
		StartCoroutine ("SetSize");
	}

	/// <summary>
	/// Sets the size.
	/// </summary>
	/// <returns>The size.</returns>
	private System.Collections.IEnumerator SetSize()
	{
		state_ = ChangeState.Resize;
		
		yield return 0;
		container_.width = nameLabel_.width + infoLabel_.width + 48;

		containerWidth_ = container_.width;
		// The frame is 70 wider than the container and is capped at maxWidth_. For example, name
		// widths 88 and 220 give a container of 356 and a frame of 426.
		int setWidth = container_.width + 70;
        int height = 0;

		if ( maxWidth_ < setWidth )
		{
			setWidth = maxWidth_;
            isSizeOver_ = true;
		}
        else
        {
            isSizeOver_ = false;
        }

		if( frameWidget_ )
		{
			height	= frameWidget_.height;
			frameWidget_.SetDimensions ( setWidth, height );
		}

		// スクロール領域を設定する
		if( scrollPanel_ )
		{
			// The clip rect is centred on the frame. With setWidth 426 its x is -205, its width
			// 362 and its height 48.
			scrollPanel_.SetRect ( ( setWidth - 16 ) * ( -0.5f ), 0, setWidth - 64, 48 );
		}

		if( scrollView_ )
		{
			scrollView_.ResetPosition();
		}
		yield return 0;
		// The position after ResetPosition and one more frame is the base that the Anim offsets
		// are added to.
		tempContainerPos_ = container_.transform.localPosition;
		state_ = ChangeState.Anim;
	}

	/// <summary>
	/// Sets the visible.
	/// </summary>
	/// <param name="_isVisible">If set to <c>true</c> is visible.</param>
	public void SetVisible( bool _isVisible )
	{
		// Empty text in both labels forces the frame hidden whatever the caller asked for.
		if ( string.IsNullOrEmpty( nameLabel_.text ) && string.IsNullOrEmpty( infoLabel_.text ) )
        {
            _isVisible = false;
        }

		if( frameSprite_ != null )
		{
			Color frame_color = frameSprite_.color;

			if ( _isVisible )
            {
                frame_color.a = 1.0f;
            }
			else
            {
                frame_color.a = 0.0f;
            }
			
			frameSprite_.color = frame_color;
		}
	}

	/// <summary>
	/// Sets the animation.
	/// </summary>
	/// <param name="_play">If set to <c>true</c> play.</param>
	/// <param name="_skip">If set to <c>true</c> skip.</param>
	public void SetAnimation ( bool _play, bool _skip = false )
	{
		if ( tweenControl_ )
		{
			if ( _skip )
            {
                tweenControl_.Skip( _play );
            }
			else
            {
                tweenControl_.Play( _play );
            }
		}
	}
}
