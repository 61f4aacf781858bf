/*
 * Shows a result window listing newly learned abilities. SetData builds the text and resets state,
 * then Update drives a fade-in, a gauge animation, a character-by-character reveal, a blinking
 * wait and a fade-out. The gauge reports completion through gaugeEnd, which starts the reveal.
 * TapScreen either reveals all remaining text at once or, once everything is shown, starts
 * closing. When more than ten lines are expected, a second state machine in Update scrolls the
 * clipped view so newer lines stay visible, and with the fade skip flag the window waits in Idle
 * until StartOpenGage is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmpAbilityLearningResultWindow : MonoBehaviour 
{
	//文字列の改行数
	private const int stringMax_ = 25;

	public delegate void FinishedDelegate();

	public enum Statu
	{
		Idle,				// 待機中
		FadeIn,
		Open,
		OpenGauge,	// ゲージアニメーション中

		TextDraw,		// 文字
		Stop,				// ポーズ中
		Close,			// 閉じている更新中
	};

	public FinishedDelegate finishedDelegate_;	// 破棄時のdelegate

	public UILabel label_text_;					// テキスト文字

	public UILabel label_Arrow_;

	public UI2DSprite sp_black_;

	public UIScrollView scrollView_;

	public UIDragScrollView dragScrollView_;

	public GameObject gauge_;

	public UISprite textTopArrow_;

	// スクロールアニメの間隔時間(秒)
	private readonly float SCROLL_ANIM_SECOND = 0.4f;

	/// <summary>
	/// Line count above which scrolling is used; with 12 abilities, isScrollIndex_ becomes 12 - 10
	/// = 2 and the view starts shifted.
	/// </summary>
	private readonly int SCROLL_ON_INDEX = 10;
	// スクロールスワイプ状態.
	public enum ScrollStatu
	{
		Idle,       // 待機中
		ScrollSetup,
		Scroll,     // スクロールスワイプ中
	};

	TimeKeeper time_			= new TimeKeeper();

	CmpAbilityLearningResultWindow.Statu statu_;

	CmpGaugeManager cmpGaugeScript_;

	List<GameObject> arrowList_		= new List<GameObject>();

	/// <summary>
	/// Positive only when SetData got more abilities than SCROLL_ON_INDEX; zero or negative means
	/// no scrolling.
	/// </summary>
	int isScrollIndex_			= 0;	// スクロール入るかどうかのインデックス.

	/// <summary>
	/// Rows passed so far during the reveal, counting both newlines in the text and wraps added by
	/// SetText; it places row arrows and scroll targets.
	/// </summary>
	int breakCount_				= 0;

	int stringCount_			= 0;

	bool setAllTextFlag_		= false;

	/// <summary>
	/// Remaining text that still holds the △ row markers; SetText consumes it in step with
	/// alphaText_, which has no markers, so both line up again after each marker is dropped.
	/// </summary>
	string drawTextAll_;

	string drawText_;

	string alphaText_;

	bool fadeSkip_;

	// スクロールステータス.
	private CmpAbilityLearningResultWindow.ScrollStatu scrollStatu_ = CmpAbilityLearningResultWindow.ScrollStatu.Idle;
	// スクロールスワイプ開始時Y座標.
	private float SetStartScrollPosY_	= 0.0f;
	// スクロールスワイプ終了時Y座標.
	private float SetEndScrollPosY_		= 0.0f;
	// スクロールへの遷移時間計測.
	private float scrollAnimCounter_	= 0.0f;
	// スクロールバーのBoxコライダー
	private BoxCollider[] scrollBarBoxColliders_ = null;


	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch(statu_)
		{
			case Statu.Idle:	// 待機中
			{
			}
			break;

			case Statu.FadeIn:	// 開くまで
			{
				// Alpha is 1 minus what GetTimeLeftSeconds returns for a one-second span, the
				// reverse of the Close case, and is pinned to opaque once the second has passed.
				sp_black_.color = new Color(1, 1, 1, (1.0f - (float)time_.GetTimeLeftSeconds(1.0) ));

				if(time_.CheckPassageSeconds(1.0))
				{
					sp_black_.color = Color.white;

					statu_ = CmpAbilityLearningResultWindow.Statu.Open;
				}
			}
			break;

			case Statu.Open:	// 開く
			{
				dragScrollView_.gameObject.SetActive(false);
				scrollView_.verticalScrollBar.gameObject.SetActive(false);

				// Example with fontSize 20 and spacingY 4 (line height 24) and isScrollIndex_ 2:
				// the offset is (24 * 2 + 8) / 2 = 28, so the panel moves to y = -28 and its clip
				// offset to +28, the NGUI pairing that shifts content while the clip area stays
				// put.
				if(isScrollIndex_ > 0)
				{
					float transformPosY = (((float)label_text_.fontSize + label_text_.spacingY) * (float)isScrollIndex_ + 8.0f) / 2.0f;
					scrollView_.transform.localPosition = new Vector2(0, -(transformPosY));
					scrollView_.panel.clipOffset = new Vector2(0.0f, transformPosY);
				}
				else
				{
					scrollView_.transform.localPosition = new Vector2(0, -(0.4f));
					scrollView_.panel.clipOffset = new Vector2(0.0f, 0.4f);
				}

				time_.SetTime();

				GameObject objGauge = (GameObject)Instantiate(gauge_);
				objGauge.transform.parent	= this.sp_black_.transform;
				objGauge.transform.localScale	= Vector3.one;		
				objGauge.transform.localPosition = Vector3.zero;		
				cmpGaugeScript_				= objGauge.GetComponent<CmpGaugeManager>();
				// OpenGauge has no case in Update; that state ends only when the gauge calls
				// gaugeEnd.
				cmpGaugeScript_.SetData(gaugeEnd);

				statu_ = Statu.OpenGauge;

				Singleton <SoundManager>.instance.Play(SoundType.SE, SoundResource.CommonSE( SoundResource.SE_COMMON_TYPE.LV_UP1 ), 1.0f );
			}
			break;

			case Statu.TextDraw:	// 文字描画
			{
				// One character per 0.08 seconds; SetText resets the timer at its end.
				if (setAllTextFlag_ == false && time_.CheckPassageSeconds(0.08f)) 
				{
					SetText(1);
				}
			}
			break;

			case Statu.Stop:		// ポーズ中
			{
				if(time_.CheckPassageSeconds(0.5))
				{
					// Blinks the continue arrow every half second until TapScreen moves to Close.
					label_Arrow_.gameObject.SetActive(!label_Arrow_.gameObject.activeSelf);
					time_.SetTime();
				}
			}
			break;

			case Statu.Close:		// 閉じる
			{
				sp_black_.color = new Color(1, 1, 1, (float)(time_.GetTimeLeftSeconds(1.0)));

				if(time_.CheckPassageSeconds(1.0))
				{
					sp_black_.color = Color.clear;
					statu_			= Statu.Idle;

					// The delegate runs before the gauge instance made in Open is destroyed and
					// the window deactivated.
					if(finishedDelegate_ != null)
					{
						finishedDelegate_();
					}

					Destroy(cmpGaugeScript_.gameObject);

					gameObject.SetActive(false);
				}

			}
			break;
		}

		switch(scrollStatu_)
		{
		case ScrollStatu.Idle:	// 待機中
			break;
			
		case ScrollStatu.ScrollSetup:
			{
				// The start point is read from the current clip offset, so a new target set
				// mid-animation continues from where the view is.
				SetStartScrollPosY_ = this.scrollView_.panel.clipOffset.y;
				scrollAnimCounter_ = 0.0f;
				scrollStatu_ = ScrollStatu.Scroll;					
			}
			break;

		case ScrollStatu.Scroll:
			{
				scrollAnimCounter_ += Time.deltaTime;

				float pos;

				// Lerp clamps t to 1; the last frame snaps exactly to the end and returns to Idle,
				// and the panel position and clip offset are again set as a mirrored pair.
				pos = Mathf.Lerp(SetStartScrollPosY_, SetEndScrollPosY_ , (scrollAnimCounter_ / SCROLL_ANIM_SECOND) );

				if(scrollAnimCounter_ >= SCROLL_ANIM_SECOND)
				{
					pos = SetEndScrollPosY_;
					scrollStatu_ = ScrollStatu.Idle;
				}

				scrollView_.transform.localPosition = new Vector2(0, -pos);
				scrollView_.panel.clipOffset = new Vector2(0.0f, pos);
				scrollView_.UpdateScrollbars();
			}
			break;
		}
	}

	// データセット
	public void SetData(AllInOnePartyAbilityData _getAbility,bool _fadeSkip = false)
	{
		// Wraps a single ability in a one-element array so both overloads share the array path.
		AllInOnePartyAbilityData[] getAbility = new AllInOnePartyAbilityData[1];
		getAbility[0] = _getAbility;

		SetData(getAbility,_fadeSkip);
	}

	// データセット
	public void SetData(AllInOnePartyAbilityData[] _getAllAbility,bool _fadeSkip = false)
	{
		fadeSkip_ = _fadeSkip;

		string setString = string.Empty;

		float maxFontSize = 0;
		for(int i = 0;i < _getAllAbility.Length;++i)
		{
			// Each ability becomes one line starting with the △ marker; the widest measured line
			// sets maxFontSize, which places the arrow.
			string name = "△[能力名【" + _getAllAbility[i].master_.name_ + "】のラーニング完了]";
			float fontSize = CmpAdventureMainWindowText.GetTextSize(
				name,
				label_text_.fontSize
			).x;

			if(fontSize > maxFontSize)
				maxFontSize = fontSize;

			setString += name;

			if(i < _getAllAbility.Length - 1)
			{
				setString += "\n";
			}
		}

		label_text_.text = string.Empty;
		label_text_.pivot = UIWidget.Pivot.Left;
		label_text_.SetDimensions(
			label_text_.width,
			50
		);
		label_text_.transform.localPosition = new Vector2(label_text_.transform.localPosition.x,0);

		alphaText_ = setString;
		// alphaText_ is the same text without markers and is what the label shows, while
		// drawTextAll_ keeps the markers to signal where row arrows go.
		alphaText_ = alphaText_.Replace("△",string.Empty);

		drawTextAll_ = setString;
		drawText_ = string.Empty;

		Vector2 textSize = CmpAdventureMainWindowText.GetTextSize(
			alphaText_,
			label_text_.fontSize
		);

		label_Arrow_.gameObject.SetActive(true);
		label_Arrow_.transform.parent = this.scrollView_.transform;
		label_Arrow_.transform.localPosition = 
			new Vector3(
				(maxFontSize / 2) + (label_Arrow_.width / 2 + 5.0f),
				-textSize.y / 2 + (label_Arrow_.height / 2 + 5.0f)
			);
		label_Arrow_.gameObject.SetActive(false);

		setAllTextFlag_		= false;


		// With fade skip the black sprite is made opaque at once and the window stays Idle until
		// StartOpenGage moves it to Open.
		if(fadeSkip_)
		{
			statu_ = Statu.Idle;
			sp_black_.color	= Color.white;
		}
		else
		{
			statu_ = Statu.FadeIn;
		}

		scrollStatu_ = ScrollStatu.Idle;
		time_.SetTime();

		// Arrow clones from an earlier run are destroyed, so a reused window starts with none.
		for(int i = 0;i < arrowList_.Count;++i)
		{
			Destroy(arrowList_[i]);
		}
		textTopArrow_.gameObject.SetActive(false);
		arrowList_.Clear();
		breakCount_		= 0;
		stringCount_	= 0;

		gameObject.SetActive(true);

		// For example, 3 abilities give 3 - 10 = -7, so no scrolling.
		isScrollIndex_	= _getAllAbility.Length - SCROLL_ON_INDEX;
	}

	void SetText(int _numWord)
	{
		int setTextCount = 0;

		// A count of 0 becomes -1; setTextCount only rises when _numWord is at least 1, so the
		// loop never matches and runs until the text is used up, which is how TapScreen reveals
		// everything.
		if(_numWord == 0)
			_numWord = -1;

		while(setTextCount != _numWord)
		{					
			// 改行文字の場合
			if(drawTextAll_[0] == '\n')
			{
				breakCount_++;
				stringCount_ = 0;
			}

			// 文字数が上限に達した場合
			if(stringCount_ > stringMax_)
			{
				// The wrap newline goes only into drawText_, not into alphaText_.
				drawText_ += '\n';
				breakCount_++;
				stringCount_ = 0;
			}

			// 文字コードを調べる
			if(drawTextAll_[0] == '△')
			{
				// 最初の△だったら
				if(textTopArrow_.gameObject.activeInHierarchy == false)
				{
					label_text_.text = alphaText_;
					label_text_.pivot = UIWidget.Pivot.TopLeft;
					label_text_.text = string.Empty;

					textTopArrow_.gameObject.SetActive(true);
					textTopArrow_.transform.localPosition = new Vector3(
						label_text_.transform.localPosition.x - textTopArrow_.localSize.x,
						label_text_.transform.localPosition.y - label_text_.fontSize / 2,
						0
					);
				}
				else
				{
					// Later markers get a clone of the top arrow placed breakCount_ line heights
					// lower, kept in arrowList_ so SetData can remove it.
					GameObject arrowObject = (GameObject)Instantiate(textTopArrow_.gameObject);
					arrowObject.transform.parent = textTopArrow_.transform.parent;
					arrowObject.transform.localScale = Vector3.one;
					UISprite arrowSprite = arrowObject.GetComponent<UISprite>();
					arrowList_.Add(arrowObject);
					arrowSprite.transform.localPosition = new Vector3(
						label_text_.transform.localPosition.x - arrowSprite.localSize.x,
						label_text_.transform.localPosition.y- label_text_.fontSize / 2 - (label_text_.fontSize + label_text_.spacingY)*breakCount_,
						0
					);

					if(isScrollIndex_ > 0)
					{
						// Scrolling starts once a row arrow reaches row 10 or lower. With base
						// offset 28 and line height 24, breakCount_ 10 gives a target of 28 - 24 *
						// (11 - 10) = 4, and breakCount_ 11 gives -20.
						float scrollPosY = label_text_.transform.localPosition.y - ((label_text_.fontSize + label_text_.spacingY) * SCROLL_ON_INDEX);

						if(arrowSprite.transform.localPosition.y <= scrollPosY)
						{
							float transformPosY = (((float)label_text_.fontSize + label_text_.spacingY) * (float)isScrollIndex_ + 8.0f) / 2.0f;
							transformPosY -= ((label_text_.fontSize + label_text_.spacingY) * ((breakCount_ + 1) - SCROLL_ON_INDEX));
							SetScrollAnim(transformPosY);
						}
					}
				}

				// Drops the marker so drawTextAll_ lines up with alphaText_ again before one
				// character is moved across.
				drawTextAll_ = drawTextAll_.Remove(0,1);
			}

			drawText_ += alphaText_[0];
			alphaText_ = alphaText_.Remove(0,1);
				
			drawTextAll_ = drawTextAll_.Remove(0,1);

			// 文字数のカウント
			stringCount_++;

			// The unrevealed rest sits inside an NGUI colour tag with zero alpha, so it keeps its
			// place in the layout but is not visible.
			label_text_.text = drawText_ + "[00000000]" + alphaText_+ "[-]";

			// 文字列が0になったら
			if(drawTextAll_.Length <= 0)
			{
				// At the end the flag is set, the state becomes Stop, any pending scroll is
				// cancelled, and when scrolling is used the drag area and scrollbar are enabled
				// and the view jumps to its final offset.
				label_Arrow_.gameObject.SetActive(true);
				setAllTextFlag_ = true;
				statu_ = Statu.Stop;

				scrollStatu_ = ScrollStatu.Idle;

				if(isScrollIndex_ > 0)
				{
					dragScrollView_.gameObject.SetActive(true);
					scrollView_.verticalScrollBar.gameObject.SetActive(true);

					float transformPosY = (((float)label_text_.fontSize + label_text_.spacingY) * (float)isScrollIndex_ + 8.0f) / 2.0f;
					transformPosY -= ((label_text_.fontSize + label_text_.spacingY) * ((breakCount_ + 1) - SCROLL_ON_INDEX));
					scrollView_.transform.localPosition = new Vector2(0, -(transformPosY));
					scrollView_.panel.clipOffset = new Vector2(0.0f, transformPosY);
				}

				time_.SetTime();

				// The hidden part is dropped from the label, and the continue arrow is placed
				// right of the label on the last row.
				label_text_.text = drawText_;

				label_Arrow_.transform.localPosition = new Vector3(
																	label_text_.transform.localPosition.x + label_text_.localSize.x + label_Arrow_.localSize.x / 2,
																	label_text_.transform.localPosition.y - textTopArrow_.localSize.y / 2 - ((label_text_.fontSize + label_text_.spacingY)*breakCount_),
																	label_Arrow_.transform.localPosition.z
				);

				// Reparented to the scroll view's parent, so later scrolling no longer moves it.
				label_Arrow_.transform.parent = scrollView_.transform.parent;

				break;
			}

			if(_numWord >= 1)
				setTextCount++;
		}

		// Plays once per call, so a tap that finishes the text plays it once for all characters.
		Singleton <SoundManager>.instance.Play(SoundType.SE, SoundResource.CommonSE( SoundResource.SE_COMMON_TYPE.TEXT ), 1.0f );

		time_.SetTime();
	}

	void SetScrollAnim(float _posY)
	{
		SetEndScrollPosY_ = _posY;
		scrollStatu_ = ScrollStatu.ScrollSetup;
	}

	/// <summary>
	/// スクロールバーのBoxコライダーを設定.
	/// </summary>
	/// <param name="_isActive">If set to <c>true</c> is active.</param>
	public void SetBarBoxCollider(bool _isActive)
	{
		// Colliders are looked up on the first call and cached; later calls only toggle them.
		if (this.scrollBarBoxColliders_ == null) {
			this.scrollBarBoxColliders_ = this.scrollView_.verticalScrollBar.GetComponentsInChildren<BoxCollider>();
		}

		if (this.scrollBarBoxColliders_ != null) {
			foreach (BoxCollider boxCollider in this.scrollBarBoxColliders_) {
				boxCollider.enabled = _isActive;
			}
		}
	}


	void PlayEndSE()
	{
		Singleton <SoundManager>.instance.Play(SoundType.SE, SoundResource.CommonSE( SoundResource.SE_COMMON_TYPE.BUTTON ), 1.0f );
	}

	#region 画面遷移が完了した時に呼ばれる

	public void StartOpenGage()
	{
		// Acts only for a window set up with fade skip that is still Idle; otherwise FadeIn
		// reaches Open by itself.
		if(fadeSkip_)
		{
			if(statu_ == Statu.Idle)
			{
				statu_ = Statu.Open;
			}
		}
	}

	#endregion
	#region ゲージコールバック

	private void gaugeEnd()
	{
		// 文字を出して行きます
		statu_ = Statu.TextDraw;
	}

	#endregion

	// タッチ時に呼ばれる
	public void TapScreen()
	{
		if(statu_ == Statu.TextDraw)
		{
			// Taps are ignored once all text is set but the state has not yet changed.
			if(setAllTextFlag_)
				return;

			SetText(0);
		}
		// ポーズ中なら
		else if(statu_ == Statu.Stop)
		{
			// Closing restarts the timer so the one-second fade-out starts from this tap.
			statu_ = Statu.Close;
			time_.SetTime();
			PlayEndSE();
		}
	}
}
