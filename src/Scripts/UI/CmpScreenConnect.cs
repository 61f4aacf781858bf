/*
 * Fades a connection indicator sprite in and out while spinning it, driven by a small state
 * machine in Update. SetVisible(true) activates the object and starts the fade in.
 * SetVisible(false) starts the fade out, after which the End state deactivates the object and
 * returns to Idle.
 */
using UnityEngine;

public class CmpScreenConnect : MonoBehaviour
{
	//!< 表示ステート
	private enum State
	{
		Idle		= 0		//!< 待機
		, Visible				//!< 表示開始
		, View				//!< 表示中
		, Invisible			//!< 非表示開始
		, End				//!< 終了
	}

	[SerializeField]	public	SpriteRenderer		spriteRenderer_									= null;

	private State		state_		= State.Idle;

	private float		counter_		= 0;
	private float		alphaCounter_	= 0;

	Color				color_;

	void OnDestroy ()
	{
		spriteRenderer_			= null;
	}

	// Use this for initialization
	void Start ()
	{
		color_				= new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		state_				= State.Idle;
		counter_			= 0.0f;
		alphaCounter_		= 0.0f;
		SetAlpha(0.0f);
		
		gameObject.SetActive( false );		// 非表示にしておく
	}

	// Update is called once per frame
	void Update ()
	{
		switch( state_ )
		{
		case State.Idle:
			break;

		case State.Visible:
			{
				// alphaCounter_ runs from 0 to 90 at 140 per second, so a full fade takes about
				// 0.64 s. The counter is turned into alpha through CommonUtility.MySin and Ragian.
				alphaCounter_ += Time.unscaledDeltaTime * 140.0f;
				if( 90.0f < alphaCounter_ )
				{
					alphaCounter_ = 90.0f;
					state_ = State.View;
				}

				float	alpha		= CommonUtility.MySin(CommonUtility.Ragian(alphaCounter_));
				SetAlpha(alpha);
			}
			break;
		
		case State.View:
			break;

		case State.Invisible:
			{
				alphaCounter_ -= Time.unscaledDeltaTime * 140.0f;
				if( alphaCounter_ < 0.0f )
				{
					alphaCounter_ = 0.0f;
					state_ = State.End;
				}
				float	alpha	= CommonUtility.MySin(CommonUtility.Ragian(alphaCounter_));
				SetAlpha(alpha);
			}
			break;
			
		case State.End:
			{
				gameObject.SetActive( false );
				alphaCounter_		= 0.0f;
				state_	= State.Idle;
			}
			break;
		}

		// Spins at 360 degrees per second in unscaled time, so the indicator keeps turning even
		// when Time.timeScale is 0. The angle resets to 0 once it passes 360.
		counter_ += Time.unscaledDeltaTime * 360.0f;
		if( 360.0f < counter_ )
		{
			counter_ = 0.0f;
		}
		SetRote(counter_);
	}

	/// <summary>
	/// 表示
	/// </summary>
	/// <param name="_isVisible">true  is 表示</param>
	public void SetVisible(bool _isVisible)
	{
		if (_isVisible == true)
		{
			StartConnect();
		}
		else
		{
			EndConnect();
		}
	}
	
	/// <summary>
	/// 接続開始
	/// </summary>
	private void StartConnect()
	{
		gameObject.SetActive( true );
		state_			= State.Visible;
	}
	
	/// <summary>
	/// 接続終了
	/// </summary>
	private void EndConnect()
	{
		// Ignored while Idle, when the object is already hidden.
		if( State.Idle != state_ )
		{
			state_ = State.Invisible;
		}
	}

	private void SetAlpha(float _alpha)
	{
		color_.a	= _alpha;
		if (spriteRenderer_)
		{
			spriteRenderer_.color = color_;
		}
	}

	private void SetRote(float _rote)
	{
		transform.rotation = Quaternion.Euler(0, 0, _rote);
	}
}
