/*
 * Plays background transitions for the adventure part. SetBackGround picks the new sprite, tints
 * the old-background sprite, and sets up the fade sprite, scale and position for the requested
 * pattern. Update then drives that pattern frame by frame through Move. Each pattern advances
 * actionStartTime_ toward a duration, and when it finishes it returns to Keep and calls
 * cmpMain_.NextExe() so the main script can run its next step. Slide and Shake run in several
 * phases counted by bgNowExe_. mainPath must run before SetBackGround, because cmpMain_ is used
 * for sprite lookup and NextExe.
 */
using UnityEngine;

//--------------------------------------------
//アドベンチャーパート背景エモーション用スクリプト
//Date 2015/9/29
//--------------------------------------------
public class CmpAdventureBackGround : MonoBehaviour {

	public UI2DSprite now2DSprite_;                                       //今現在の背景を入れるスプライト
	public UI2DSprite oldBackGround_;                                     //今少し残っている背景を入れるスプライト
	public UI2DSprite spriteFade_;                                        //フェード用スプライト
	/// <summary>
	/// The int overload of SetBackGround casts straight into this enum, and any value above
	/// FadeOut_Black is turned into Keep there.
	/// </summary>
	public enum BGEXEPAT : int                            //背景エモーション一覧
	{
		Keep = 0,

		Slide = 1,                                        //スライドイン
		FadeIn_Alpha = 2,                                 //フェードイン
		Shake = 3,                                        //シェイク
		FadeOut_White = 4,                                //ホワイトフェードアウト
		FadeOut_Black = 5,                                //ブラックフェードアウト
	}
	/// <summary>
	/// Move runs only while this is not Keep, so setting Keep stops the animation on the next
	/// frame.
	/// </summary>
	private BGEXEPAT bgActtionPat_;

	public static readonly string SPECIAL_TEXT_WHITE = "white";
	public static readonly string SPECIAL_TEXT_BLACK = "black";
	/// <summary>
	/// Names meaning "no background": SetBackGround clears the sprite for these and forces Keep.
	/// </summary>
	public static readonly string[] SPECIAL_TEXT_NONE = new string[] { "0", string.Empty };
	private readonly string bgPath_ = "Image/Sprite/"; //スプライト格納場所
	/// <summary>
	/// Offset written into transform.localPosition. Slide writes only x, Shake writes x and y, and
	/// z is never touched.
	/// </summary>
	private Vector2 bgPosition_;                          //今の背景の座標

	//ゲーム関連変数
	private int bgNowExe_;
	
	//基本情報
	private float actionStartTime_;                        //エモーションを初めてからの時間を計算
	/// <summary>
	/// Slide scales the background by this factor so it overflows the 1280 width. For a 1280-wide
	/// sprite, (1280*1.3-1280)/2 = 192, so it pans from -192 to 192.
	/// </summary>
	private float slideScale_ = 1.3f;                      //画面が横にはみ出るのを防ぐための拡大計算
	/// <summary>
	/// Duration of the current phase. Slide replaces it with 0.5 for its two fade phases.
	/// </summary>
	private float second_;                                 //実行中の時間	
	
	//シェイク関連
	private int numShake_ = 1;                             //シェイクする回数
	/// <summary>
	/// With numShake_ = 1 and speed 0.1, a shake runs 0.05 s out, 0.1 s across and 0.05 s back.
	/// </summary>
	private float shakeDistance_ = 10f;                    //移動距離
	private float shakeSpeed_ = 0.1f;                      //スピード

	/// <summary>
	/// Set by mainPath. It is used for sprite lookup and to signal that an action finished.
	/// </summary>
	private CmpAdventureMain cmpMain_;
	
	
	//起動
	void Start () 
	{
		bgActtionPat_ = BGEXEPAT.Keep;
		bgPosition_ = Vector2.zero;
	}

	void Update () 
	{
		if(bgActtionPat_ != BGEXEPAT.Keep)
			Move();
	}
	
	
	//背景移動
	void Move()
	{
		switch(bgActtionPat_)
		{
		// Slide phases: 0 pans across the scaled sprite over second_, 1 fades spriteFade_ to black
		// over 0.5 s, and 2 fades it back out before finishing.
		case BGEXEPAT.Slide:
			Vector3 moveVector = transform.localPosition;
			if(bgNowExe_ == 0)
			{
				// xMove is half the amount by which the scaled sprite is wider than 1280, so the
				// pan is centred on zero.
				float xMove = (now2DSprite_.localSize.x * slideScale_ - 1280f) /2;
				bgPosition_.x = Mathf.Lerp(-xMove, xMove, actionStartTime_ / second_);
			}
			if(bgNowExe_ == 1)
				spriteFade_.color = new Color(0f, 0f, 0f, Mathf.Lerp(0f, 1f, actionStartTime_ / second_));
			if(bgNowExe_ == 2)
				spriteFade_.color = new Color(0f, 0f, 0f, Mathf.Lerp(1f, 0f, actionStartTime_ / second_));

			// Time advances only after this frame's values are computed from the previous time.
			actionStartTime_ += Time.deltaTime;
			if(actionStartTime_ >= second_)
			{
				switch(bgNowExe_)
				{
				case 0:
					// Phase 0 has ended: show the fade sprite as transparent black for phase 1 to
					// darken.
					spriteFade_.gameObject.SetActive(true);
					spriteFade_.color = new Color(0f, 0f, 0f, 0f);
					second_ = 0.5f;
					break;
				case 1:
					// Under full black, reset position and scale to 1 so phase 2 reveals the
					// background unscaled.
					bgPosition_ = new Vector2(0f, 0f);
					transform.localScale = new Vector3(1f, 1f, 1f);
					spriteFade_.color = new Color(0f, 0f, 0f, 1f);
					second_ = 0.5f;
					break;
				case 2:
					// Phase 2 has ended: hand control back, stop Move and hide the old background.
					cmpMain_.NextExe();
					bgActtionPat_ = BGEXEPAT.Keep;
					oldBackGround_.gameObject.SetActive(false);
					break;
				}
				// This also steps past phase 2, which is harmless because the pattern is already
				// Keep.
				bgNowExe_++;
				actionStartTime_ = 0f;
			}
			
			moveVector.x = bgPosition_.x;
			transform.localPosition = moveVector;
			break;
			
		case BGEXEPAT.FadeIn_Alpha:
			// Keeps the sprite's rgb and raises only alpha from 0 to 1. EndBGAction advances the
			// timer.
			now2DSprite_.color = new Color(now2DSprite_.color.r, now2DSprite_.color.g, now2DSprite_.color.b, Mathf.Lerp(0f, 1f, actionStartTime_ / second_));
			EndBGAction();
			break;
			
		// Vec2(v) is (-v, v). With distance 10, phase 0 moves (0,0)→(10,-10), phase 1 moves
		// (10,-10)→(-10,10), and the last phase returns to (0,0).
		case BGEXEPAT.Shake:
			if(bgNowExe_ == 0)
				ExeShake(Vector2.zero, Vec2(-shakeDistance_), shakeSpeed_/2);
			else if(bgNowExe_ >= numShake_ + 1)
			{
				// The start corner follows the parity of numShake_, so it matches where the last
				// middle phase ended.
				bool ret = ExeShake(Vec2((numShake_ % 2 == 0 || numShake_ == 0 ? -shakeDistance_ : shakeDistance_)), Vector2.zero, shakeSpeed_/2);
				// True only on the frame the final phase completes.
				if(ret)
				{
					cmpMain_.NextExe();
					bgActtionPat_ = BGEXEPAT.Keep;
					oldBackGround_.gameObject.SetActive(false);
				}
			}
			else
			{
				if(bgNowExe_ % 2 == 0)
					ExeShake(Vec2(shakeDistance_), Vec2(-shakeDistance_), shakeSpeed_);
				else
					ExeShake(Vec2(-shakeDistance_), Vec2(shakeDistance_), shakeSpeed_);
			}
			break;
			
		case BGEXEPAT.FadeOut_White:
			// The fade sprite stays opaque when this ends. SetBackGround later reads its red
			// channel to tint the old background.
			spriteFade_.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 1f, actionStartTime_ / second_));
			EndBGAction();
			break;

		case BGEXEPAT.FadeOut_Black:
			spriteFade_.color = new Color(0f, 0f, 0f, Mathf.Lerp(0f, 1f, actionStartTime_ / second_));
			EndBGAction();
			break;
		}
	}



	//背景シェイク
	private bool ExeShake(Vector2 _startPos, Vector2 _endPos, float _second)
	{
		bool ret = false;
		// Both axes use the same fraction. The phase length is passed in rather than taken from
		// second_.
		bgPosition_.x = Mathf.Lerp(_startPos.x, _endPos.x, actionStartTime_ / _second);
		bgPosition_.y = Mathf.Lerp(_startPos.y, _endPos.y, actionStartTime_ / _second);
		
		actionStartTime_ += Time.deltaTime;
		// On completion the offset snaps to the exact end point, the phase counter advances and
		// the timer restarts.
		if(actionStartTime_ >= _second)
		{
			bgPosition_ = _endPos;
			bgNowExe_++;
			actionStartTime_ = 0f;
			ret = true;
		}

		Vector3 newPos = transform.localPosition;
		newPos.x = bgPosition_.x;
		newPos.y = bgPosition_.y;
		transform.localPosition = newPos;

		return ret;
	}

	//背景処理終了
	private void EndBGAction()
	{
		// Shared ending for single-phase patterns. The x reset is only stored here and reaches the
		// transform at the next SetBackGround.
		actionStartTime_ += Time.deltaTime;
		if(actionStartTime_ >= second_)
		{
			bgPosition_.x = 0f;
			actionStartTime_ = 0f;
			cmpMain_.NextExe();
			bgActtionPat_ = BGEXEPAT.Keep;
		}
	}
	
	
	//背景設定
	public void SetBackGround(string _bgName, int _bgPat, float _exeTime)
	{
		// Casts without checking. Values above FadeOut_Black are clamped to Keep by the overload
		// below.
		SetBackGround (_bgName, (CmpAdventureBackGround.BGEXEPAT)_bgPat, _exeTime);
	}

	// 背景設定
	public void SetBackGround(string _bgName, CmpAdventureBackGround.BGEXEPAT _bgPat, float _exeTime)
	{
		//背景を一時的に退避

		oldBackGround_.gameObject.SetActive(true);
		if((int)_bgPat > (int)BGEXEPAT.FadeOut_Black)
			_bgPat = BGEXEPAT.Keep;
		bgActtionPat_ = _bgPat;

		// Opaque white if the fade sprite is bright (red > 0.5), else opaque black. After
		// FadeOut_White the red channel is 1, so the old layer becomes white.
		oldBackGround_.color = spriteFade_.color.r > 0.5 ? new Color(1f, 1f, 1f, 1f) : new Color(0f, 0f, 0f, 1f);

		//セットされる背景特殊文字対応
		if(_bgName == SPECIAL_TEXT_WHITE || _bgName == SPECIAL_TEXT_BLACK)
		{
			// Both colour names load the same sprite. Only the tint below distinguishes white from
			// black.
			now2DSprite_.sprite2D = Singleton<ResourceLoader>.instance.LoadSprite (RCATEGORY.Adventure, bgPath_ + "white");
			now2DSprite_.color = _bgName == "white" ? new Color(1f, 1f, 1f, 1f) : new Color(0f, 0f, 0f, 1f);
		}
		else if(_bgName == "0" || _bgName == string.Empty)
		{
			// An empty or "0" name clears the image and forces Keep, so the default branch below
			// finishes at once.
			bgActtionPat_ = BGEXEPAT.Keep;
			_bgPat = BGEXEPAT.Keep;
			now2DSprite_.sprite2D = null;
		}
		else
		{
			TraceLogUtility.Log( "Get BG Sprite :" + _bgName );

			// Every other name is resolved by the main script and shown untinted.
			now2DSprite_.sprite2D = cmpMain_.GetBGSprite(_bgName);
			now2DSprite_.color = new Color(1f, 1f, 1f, 1f);
		}
		
		// Hidden before every pattern. Only the two fade-out patterns turn it back on.
		spriteFade_.gameObject.SetActive(false);

		// Restarts Slide and Shake at their first phase.
		bgNowExe_ = 0;

		switch(bgActtionPat_)
		{
		case BGEXEPAT.Slide:
			transform.localScale = new Vector3(slideScale_, slideScale_, 1f);
			// Starts at -xMove, matching phase 0's Lerp start. The scale is restored to 1 at the
			// end of Slide phase 1.
			bgPosition_.x = -((now2DSprite_.localSize.x * slideScale_ -1280f)/2);
			break;
		case BGEXEPAT.FadeIn_Alpha:
			oldBackGround_.gameObject.SetActive(false);
			// FadeIn starts fully transparent over a hidden old background.
			now2DSprite_.color = new Color(now2DSprite_.color.r, now2DSprite_.color.g, now2DSprite_.color.b, 0f);
			break;
		case BGEXEPAT.Shake:
			spriteFade_.gameObject.SetActive(false);
			break;
		case BGEXEPAT.FadeOut_White:
			spriteFade_.gameObject.SetActive(true);
			spriteFade_.color = new Color(1f, 1f, 1f, 0f);
			break;
		case BGEXEPAT.FadeOut_Black:
			spriteFade_.gameObject.SetActive(true);
			spriteFade_.color = new Color(0f, 0f, 0f, 0f);
			break;
		default:
			// Keep finishes immediately, and NextExe is called before this method returns.
			cmpMain_.NextExe();
			oldBackGround_.gameObject.SetActive(false);
			break;
		}
		Vector3 moveVector = transform.localPosition;
		moveVector.x = bgPosition_.x;
		transform.localPosition = moveVector;
		
		
		// The timer and duration are set last. The first Move call reads them on the next Update.
		actionStartTime_ = 0f;
		second_ = _exeTime;
	}

	/// <summary>
	/// 特殊文字以外を判定
	/// </summary>
	/// <param name="_text">判定する文字列</param>
	/// <returns>True:特殊文字ではない</returns>
	public static bool CheckSpecialText( string _text )
	{
		// Returns true for null, empty, "white", "black" or any entry of SPECIAL_TEXT_NONE. For
		// example "0" gives true and "bg01" gives false.
		if( _text == null )
			return true;
		if( _text.Length == 0 )
			return true;
		if( _text == SPECIAL_TEXT_WHITE || _text == SPECIAL_TEXT_BLACK )
			return true;

		foreach( string speTxt in SPECIAL_TEXT_NONE )
		{
			if( speTxt == _text )
				return true;
		}

		return false;
	}
	
	
	//Vector2の反転用
	private Vector2 Vec2(float value)                      
	{
		// Vec2(10) gives (-10, 10): only x is negated.
		return new Vector2(-value, value);
	}

	public void mainPath(CmpAdventureMain _cmpMain)
	{
		// Must run before SetBackGround. It also hides the old background.
		cmpMain_ = _cmpMain;
		oldBackGround_.gameObject.SetActive(false);
	}
}
