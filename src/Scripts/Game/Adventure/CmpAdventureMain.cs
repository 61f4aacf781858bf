/*
 * Plays an adventure story page by page from AdventureData. SetData loads the pages and starts at
 * page 0. Each Update runs the next EXESTEP of the current page and sets exeWait_, which stays set
 * until the background, a character or a text tap calls NextExe. The Next step moves on to the
 * following page. Running past the last page calls End, which restores the scene music if the
 * story changed it, frees the adventure resources and destroys this panel. Awake needs CharA and
 * CharB children and the public background and window fields set.
 */
using UnityEngine;

//--------------------------------------------
//アドベンチャーパート本体 (AdventurePanelのスクリプト)
//ストーリーを1ページずつ、背景→キャラ登場→キャラ演出→文章→キャラ退場→背景の順に実行する
//--------------------------------------------
public class CmpAdventureMain : MonoBehaviour {

	public CmpAdventureBackGround cmpBackGround_;          //背景
	public CmpAdventureMainWindowText cmpWindowText_;      //通常の文章ウィンドウ(nomal)
	public CmpAdventureMainWindowText cmpNovelText_;       //ノベル表示(novel_lt, novel_ct, novel_cm)
	public CmpAdventureMainWindowText cmpTitleText_;       //タイトル・地名表示(storytitle, placename)
	private CmpAdventureChar cmpCharL_;                    //左キャラ(CharA)
	private CmpAdventureChar cmpCharR_;                    //右キャラ(CharB)

	public System.Func<int, bool> tapDelegate_;            //タップで進めてよいか(ページ番号)
	public System.Action endDelegate_;                     //ストーリー終了時

	private readonly string bgPath_ = "Image/Sprite/AdventureParts/BackGround/";       //背景スプライト格納場所
	private readonly string charPath_ = "Image/Sprite/AdventureParts/Character/";     //キャラスプライト格納場所
	private readonly float exeTime_ = 0.5f;                //演出の時間

	private enum EXESTEP                                   //ページ内の実行順
	{
		/// <summary>
		/// Members are declared in run order, because Update steps through them with ++ and OnClick
		/// tests Text + 1; inserting a step affects both.
		/// </summary>
		BackGroundStart,
		CharRStart,
		CharLStart,
		CharRProduction,
		CharLProduction,
		Text,
		CharREnd,
		CharLEnd,
		BackGroundEnd,
		Next,
	}

	private AdventureData[] story_;
	private int page_;                                     //実行中のページ
	private EXESTEP exeStep_;                              //次に実行する段階
	private bool exeWait_;                                 //演出の終了(NextExe)待ち
	private CmpAdventureMainWindowText window_;            //今のページの文章ウィンドウ
	private CmpBaseScene cmpBaseScene_;                    //呼び出し元のシーン
	private bool bgmChange_;                               //BGMを変えたかどうか

	void Awake()
	{
		// The children must be named exactly CharA and CharB; the left character is CharA.
		cmpCharL_ = transform.Find("CharA").GetComponent<CmpAdventureChar>();
		cmpCharR_ = transform.Find("CharB").GetComponent<CmpAdventureChar>();
		cmpBackGround_.mainPath(this);
		cmpCharL_.mainPath(this);
		cmpCharR_.mainPath(this);
		// Hides all three text windows until a Text step picks one.
		SetWindow(null);
	}

	void Start()
	{
		// Places the panel at its parent's origin when it first appears.
		transform.localPosition = Vector3.zero;
	}

	void Update()
	{
		// Nothing runs before SetData, or while a step waits for NextExe.
		if(story_ == null || exeWait_)
			return;
		// Reached when NextStart moves past the last page; End clears story_, so this runs only
		// once.
		if(page_ >= story_.Length)
		{
			End();
			return;
		}

		AdventureData data = story_[page_];
		// Set before the step runs. Steps that finish at once clear it again through NextExe or
		// NextStart, so the next frame continues.
		exeWait_ = true;
		// Post-increment: the switch runs the current step while exeStep_ already names the next
		// one. For example, while text waits, exeStep_ is CharREnd (Text + 1).
		switch(exeStep_++)
		{
		case EXESTEP.BackGroundStart:
			// The page's music and sound effect start together with the background.
			PlaySound(data);
			cmpBackGround_.SetBackGround(data.bgName_, data.bgStartExePat_, exeTime_);
			break;
		case EXESTEP.CharRStart:
			// The right character enters before the left, and each character step waits for its
			// own NextExe.
			SetCharacter(cmpCharR_, data.charR_, data.charR_.startExePat_);
			break;
		case EXESTEP.CharLStart:
			SetCharacter(cmpCharL_, data.charL_, data.charL_.startExePat_);
			break;
		case EXESTEP.CharRProduction:
			SetCharacter(cmpCharR_, data.charR_, data.charR_.productionPat_);
			break;
		case EXESTEP.CharLProduction:
			SetCharacter(cmpCharL_, data.charL_, data.charL_.productionPat_);
			break;
		case EXESTEP.Text:
			//文章はタップ待ち、文章の無いシーンはそのまま進む
			SetWindow(GetWindow(data.sceneType_));
			if(window_ != null)
				window_.SetText(data.nameText_, data.mainText_, data.textSpeed_);
			else
				NextExe();
			break;
		case EXESTEP.CharREnd:
			SetCharacter(cmpCharR_, data.charR_, data.charR_.endExePat_);
			break;
		case EXESTEP.CharLEnd:
			SetCharacter(cmpCharL_, data.charL_, data.charL_.endExePat_);
			break;
		case EXESTEP.BackGroundEnd:
			cmpBackGround_.SetBackGround(data.bgName_, data.bgEndExePat_, exeTime_);
			break;
		// Next: NextStart moves to the following page and clears exeWait_, so that page begins on
		// the next frame.
		default:
			NextStart();
			break;
		}
	}

	//ストーリー設定 (_fileNameはResources以下のストーリーデータ)
	public void SetData(string _fileName, string _storyName, CmpBaseScene _cmpBaseScene)
	{
		SetStory(AdventureData.GetData(_fileName, _storyName), _cmpBaseScene);
	}

	//ストーリー設定 ({"story":[...]})
	public void SetData(JsonData _json, CmpBaseScene _cmpBaseScene)
	{
		SetStory(AdventureData.GetData(_json), _cmpBaseScene);
	}

	/// <summary>
	/// page_ starts at -1 so that the increment in NextStart lands on page 0.
	/// </summary>
	private void SetStory(AdventureData[] _story, CmpBaseScene _cmpBaseScene)
	{
		story_ = _story;
		cmpBaseScene_ = _cmpBaseScene;
		page_ = -1;
		NextStart();
	}

	//次のページを開始
	public void NextStart()
	{
		// Resetting the step and the wait flag lets Update begin the new page's first step on the
		// next frame.
		page_++;
		exeStep_ = EXESTEP.BackGroundStart;
		exeWait_ = false;
	}

	//演出が終わったら背景・キャラから呼ばれる
	public void NextExe()
	{
		exeWait_ = false;
	}

	//画面タップ: 文章を流している途中なら全文表示、表示し終えていたら次へ
	public void OnClick()
	{
		// A tap counts only while the Text step is waiting: exeWait_ is set, exeStep_ is one past
		// Text, and a window is shown (charstate pages have none).
		if(!exeWait_ || exeStep_ != EXESTEP.Text + 1 || window_ == null)
			return;
		// When tapDelegate_ answers false for the current page, the tap is ignored.
		if(tapDelegate_ != null && !tapDelegate_(page_))
			return;

		// The first tap completes the typing; a tap after the text is complete releases the wait.
		if(!window_.isEnd)
			window_.SetAllText();
		else
			NextExe();
	}

	public Sprite GetBGSprite(string _bgName)
	{
		return LoadSprite(bgPath_ + _bgName);
	}

	public Sprite GetUnitSprite(string _charName)
	{
		// An empty name means no character: nothing is loaded and null is returned.
		return _charName == string.Empty ? null : LoadSprite(charPath_ + _charName);
	}

	public Sprite GetUnitFaceSprite(string _charName, int _faceIndex)
	{
		// The face path adds _face and the index to the character name, so index 2 loads the name
		// followed by _face2.
		return _charName == string.Empty ? null : LoadSprite(charPath_ + _charName + "_face" + _faceIndex);
	}

	private Sprite LoadSprite(string _path)
	{
		return Singleton<ResourceLoader>.instance.LoadSprite(RCATEGORY.Adventure, _path);
	}

	private void SetCharacter(CmpAdventureChar _cmpChar, AdventureData.CHARSTATE _state, int _pat)
	{
		// Every character effect is given the same exeTime_ of 0.5 s.
		_cmpChar.SetCharacter(_state.name_, _pat, _state.face_, exeTime_);
	}

	private void PlaySound(AdventureData _data)
	{
		// An empty name keeps the current music or plays no effect.
		if(_data.bgmName_ != string.Empty)
		{
			Singleton<SoundManager>.instance.Play(SoundType.BGM, _data.bgmName_);
			// Remembered so that End restores the scene's music only when this story changed it.
			bgmChange_ = true;
		}
		if(_data.seName_ != string.Empty)
			Singleton<SoundManager>.instance.Play(SoundType.SE, _data.seName_);
	}

	private CmpAdventureMainWindowText GetWindow(AdventureData.SCENETYPE _type)
	{
		switch(_type)
		{
		case AdventureData.SCENETYPE.novel_lt:
		case AdventureData.SCENETYPE.novel_ct:
		case AdventureData.SCENETYPE.novel_cm:
			return cmpNovelText_;
		case AdventureData.SCENETYPE.storytitle:
		case AdventureData.SCENETYPE.placename:
			return cmpTitleText_;
		// No window is returned; Update then calls NextExe itself, and the page goes on without a
		// tap.
		case AdventureData.SCENETYPE.charstate:
			return null;
		// Every other scene type, including the normal one, uses the standard window.
		default:
			return cmpWindowText_;
		}
	}

	private void SetWindow(CmpAdventureMainWindowText _window)
	{
		window_ = _window;
		// Only the chosen window stays active; passing null hides all three.
		cmpWindowText_.gameObject.SetActive(cmpWindowText_ == _window);
		cmpNovelText_.gameObject.SetActive(cmpNovelText_ == _window);
		cmpTitleText_.gameObject.SetActive(cmpTitleText_ == _window);
	}

	//ストーリー終了: シーンのBGMに戻し、パネルを消す
	private void End()
	{
		// Cleared first so that Update stops running steps.
		story_ = null;
		if(bgmChange_ && cmpBaseScene_ != null)
			cmpBaseScene_.PlaySceneBGM();
		// Frees every resource loaded under the Adventure category, including the sprites this
		// panel loaded through LoadSprite.
		Singleton<ResourceLoader>.instance.ResourceDestroy(RCATEGORY.Adventure);
		// Unity applies Destroy at the end of the frame, so endDelegate_ below still runs.
		Destroy(gameObject);
		if(endDelegate_ != null)
			endDelegate_();
	}
}

//アドベンチャーパートの表示 (CmpAbilityLearningSceneMainがusingする)
namespace AdventureScenarioView
{
}
