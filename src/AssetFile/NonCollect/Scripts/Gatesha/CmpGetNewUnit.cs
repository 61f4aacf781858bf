/*
 * Runs the reveal sequence for a newly obtained unit, either from a gacha result (SetData with
 * API.PresentData) or from a hunt quest (SetData_Hunt with AllInOneUnitData and UnitAsset). Both
 * setup methods fill in the name, speech, rarity panel, rare text and effect, hide them all, and
 * start a two-second timer. Update then steps a state machine: Slide moves the sprite in while
 * TimeKeeper.Speed ramps up, NameOpen grows the name band and then reveals everything, and in Wait
 * the first tap or click opens the unit info window. TapInfoTouchPanel closes that window, whose
 * callback fires finished_delegate_; the gacha path then destroys this object, while the hunt path
 * keeps it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 獲得時のユニットのUI管理用スクリプト
/// </summary>
public class CmpGetNewUnit : MonoBehaviour {

	/// <summary>
	/// 獲得時ユニットUIの終了時 callback
	/// </summary>
	public delegate void getNewUnitFinished ();

	/// <summary>
	/// Invoked from the info window's close callback, after objUnitInfoTouch_ is hidden and before
	/// the window (and, on the gacha path, this object) is destroyed.
	/// </summary>
	public getNewUnitFinished finished_delegate_ = null;

	// 獲得時のユニットSprite
	public UI2DSprite unitSprite_ = null;

	public UILabel label_unitName_ = null;

	/// <summary>
	/// Despite its label name this is a sprite: the setup methods pick its image from realityPanel_
	/// by rarity, and it is shown at the end of NameOpen only when realityOutput_ is true.
	/// </summary>
	public UI2DSprite label_rarity_ = null;

	public UILabel label_serif_		= null;
	public GameObject objNew_		= null;

	/// <summary>
	/// Band whose localScale.y NameOpen grows at 2 per second; once it reaches 1 it is hidden and
	/// NameBack_ is shown in its place.
	/// </summary>
	public Transform firstNameBack_ = null;

	public Transform NameBack_		= null;

	/// <summary>
	/// Shown while the info window is open and hidden again in the window's close callback.
	/// </summary>
	public GameObject objUnitInfoTouch_ = null;

	/// <summary>レアテキスト</summary>
	public GameObject rareText_ = null;
	// エフェクトオブジェクト
	public GameObject effect_ = null;

	/// <summary>
	/// Info window prefab, instantiated by CreateUnitInfo under the object named UI Root and by
	/// CreateUnitInfo_Hunt under this object's parent.
	/// </summary>
	public GameObject preUnitInfo_ = null;
	public GameObject preEffect_R_ = null;
	public GameObject preEffect_SR_ = null;
	public GameObject preEffect_LE_ = null;

	public GameObject realityFont_R_ = null;
	public GameObject realityFont_SR_ = null;
	public GameObject realityFont_LE_ = null;

	/// <summary>
	/// Indexed 0 to 6 in the order N, N_PLUS, R, R_PLUS, SR, SSR, LE, so both setup methods need at
	/// least seven entries.
	/// </summary>
	public Sprite[] realityPanel_ = null;

	private CmpUnitIconEvolution cmpIconEvolution_ = null;

	/// <summary>
	/// States only move forward: Slide to NameOpen when the timer expires, NameOpen to Wait when
	/// the band is fully open, and Wait to Info on the first tap; Update does nothing in Info.
	/// </summary>
	enum State
	{
		Slide,
		NameOpen,
		Wait,
		Info,
	}

	// 獲得したユニット
	private API.PresentData unitData_ = null;

	/// <summary>
	/// Set only by SetData_Hunt; the gacha path works from unitData_ instead.
	/// </summary>
	private AllInOneUnitData allUnitData_ = null;

	/// <summary>
	/// Also set only by SetData_Hunt; CreateUnitInfo falls back to frontSprite_ while this is null.
	/// </summary>
	private UnitAsset unitAssetData_ = null;

	/// <summary>
	/// Supplies koma and icon sprites on the hunt path; if SetUnitOptionAsset was never called,
	/// both stay null in the info window.
	/// </summary>
	private UnitOptionAsset optionAsset_ = null;

	// ユニットデータから作った前面に表示するSprite
	private Sprite frontSprite_ = null;

	// ステート
	private State state_ = State.Slide;

	// ユニット情報表示時に表示するWindow
	private CmpUnitInfoWindow cmpInfo_ = null;

	// 時間用
	private TimeKeeper time_ = new TimeKeeper();

	/// <summary>
	/// Duration of the current timed phase; both setup methods set it to 2 seconds for the slide.
	/// </summary>
	private float second_ = 0.0f;

	/// <summary>ガシャ or 狩り クエスト</summary>
	private bool isGatsha_ = false;


	// 新規で取得した最終評級のユニットを出力するか
	private bool realityOutput_ = true;

	/// <summary>レアテキスト出力するか</summary>
	private bool rareTextOutput_ = true;

	/// <summary>情報画面にした时UI表示深度</summary>
	int infoDepthIndex_ = -1;

	/// <summary>
	/// getter/setter
	/// </summary>
	public int InfoDepthIndex {
		// The default of -1 leaves the info window's prefab depth unchanged; any other value
		// becomes its panel depth, with its inner panels placed at value + 1.
		set { infoDepthIndex_ = value; }
	}

	/// <summary>
	/// Drops references to data, assets and the callback once the component is destroyed.
	/// </summary>
	void OnDestroy() {
		finished_delegate_ = null;
		optionAsset_ = null;
		if( realityPanel_ != null ) {
			for( int i = 0; i < realityPanel_.Length; ++i ) {
				realityPanel_[i] = null;
			}
		}
		unitData_ = null;
		unitAssetData_ = null;
		cmpInfo_ = null;
		time_ = null;
		allUnitData_ = null;
		cmpIconEvolution_ = null;
	}

	private void Update()
	{
		switch(state_)
		{
		// Elapsed time is second_ minus GetTimeLeftSeconds(second_): at 0.5 it gives speed 3.5 and
		// x = Lerp(940, 340, 0.5) = 640. Mathf.Lerp clamps its factor, so from an elapsed value of
		// 1 the sprite holds at x = 340 until the timer ends.
		case State.Slide:				
			// 加速する
			TimeKeeper.Speed(1.0f + (second_ - (float)time_.GetTimeLeftSeconds(second_)) * 5);
			// 移動
			unitSprite_.transform.localPosition = new Vector3(Mathf.Lerp(940f, 340f, second_ - (float)time_.GetTimeLeftSeconds(second_)), unitSprite_.transform.localPosition.y, 0.0f);
			// 時間経過でステート変更
			if(time_.CheckPassageSeconds(second_))
			{
				// こんどはこっちのTimeScaleを変える
				Singleton<SoundManager>.instance.Play(SoundType.SE, SoundResource.CommonSE( SoundResource.SE_COMMON_TYPE.SUCCESS), 1.0f);
				// Resets the speed raised during the slide back to 1 before the timer restarts.
				TimeKeeper.Speed(1.0f);
				time_.SetTime();
				second_ = 2.0f;
				state_ = State.NameOpen;
			}
			break;
		// Growth is 2 units per second of Time.deltaTime, so opening from a scale of 0 takes half
		// a second; the reveal below runs once because the state then becomes Wait.
		case State.NameOpen:
			// 名前背景を広げていく
			float y = firstNameBack_.localScale.y + ( 2.0f * Time.deltaTime );
			firstNameBack_.localScale = new Vector3( 1.0f, y, 1.0f );

			if( firstNameBack_.localScale.y >= 1.0f )
			{
				// 完了したらStateを変更
				firstNameBack_.gameObject.SetActive( false );
				NameBack_.gameObject.SetActive( true );

				// effect
				effect_.SetActive( true );
				objNew_.SetActive( true );
				label_serif_.gameObject.SetActive( true );
				label_unitName_.gameObject.SetActive( true );
				// These two flags are read only here, so SetOutputRreality and SetOutputRareText
				// must be called before the band finishes opening.
				if( realityOutput_ ) {
					label_rarity_.gameObject.SetActive( true );
				}
				// レアテキスト
				if( rareTextOutput_ ) {
					rareText_.SetActive( true );
				}

				// 進化度数アイコン表示
				if( cmpIconEvolution_ != null ) {
					cmpIconEvolution_.gameObject.SetActive( true );
				}

				state_ = State.Wait;
			}
			break;
		case State.Wait:
			// Touch is checked first, and the mouse branch runs only on frames with no touches;
			// either path leaves Wait at once because the create methods set state_ to Info.
			if(Input.touchCount > 0)
			{
				Touch t = Input.GetTouch(0);
				if(t.phase == TouchPhase.Began)
				{
					if( isGatsha_ ) {
						CreateUnitInfo();
					}
					else {
						CreateUnitInfo_Hunt();
					}
				}
			}
			else if(Input.GetMouseButtonDown(0))
			{
				if( isGatsha_ ) {
					CreateUnitInfo();
				}
				else {
					CreateUnitInfo_Hunt();
				}
			}
			break;
		case State.Info:
			break;
		}
	}

	public void SetUnitOptionAsset( UnitOptionAsset _optionAsset ) {
		optionAsset_ = _optionAsset;
	}

	/// <summary>
	/// Prepares the gacha reveal: _big becomes the sliding sprite and _front is kept for the info
	/// window. Each revealed element is configured and then hidden, so that NameOpen can switch
	/// them all on together.
	/// </summary>
	public void SetData( API.PresentData _unit, Sprite _big, Sprite _front )
	{
		isGatsha_ = true;

		state_ = State.Slide;

		unitData_ = _unit;

		frontSprite_ = _front;

		unitSprite_.sprite2D = _big;
		Dictionary<int, MasterUnitData> masterUnitDatas = MasterUnitData.Load();
		// Dictionary indexer: a reward id that is missing from the master data throws
		// KeyNotFoundException.
		MasterUnitData md = masterUnitDatas[ _unit.reward_.id_ ];
		Dictionary<int, MasterUnitLibrary> librarys = MasterUnitLibrary.Load();

		// ユニット名
		label_unitName_.text = md.name_;
		label_unitName_.gameObject.SetActive( false );
		
		Sprite sp = null;
		
		
		GameObject prefab_rareText = null;
		GameObject prefab_effect = null;
		
		
		// N and N_PLUS get only a panel sprite, with no effect or rare text prefab; a rarity
		// outside these seven cases leaves sp null.
		switch( md.rarity_ ) {
		case UnitParam.UNIT_RARITY.N:
			sp = realityPanel_[ 0 ];											
			break;
		case UnitParam.UNIT_RARITY.N_PLUS:
			sp = realityPanel_[ 1 ];
			break;
		case UnitParam.UNIT_RARITY.R:
			sp = realityPanel_[ 2 ];
			prefab_effect = preEffect_R_;
			prefab_rareText = realityFont_R_;
			break;
		case UnitParam.UNIT_RARITY.R_PLUS:
			sp = realityPanel_[ 3 ];
			prefab_effect = preEffect_R_;
			prefab_rareText = realityFont_R_;
			break;
		case UnitParam.UNIT_RARITY.SR:
			sp = realityPanel_[ 4 ];
			prefab_effect = preEffect_SR_;
			prefab_rareText = realityFont_SR_;
			break;
		case UnitParam.UNIT_RARITY.SSR:
			sp = realityPanel_[ 5 ];
			prefab_effect = preEffect_SR_;
			prefab_rareText = realityFont_SR_;
			break;
		case UnitParam.UNIT_RARITY.LE:
			sp = realityPanel_[ 6 ];
			prefab_effect = preEffect_LE_;
			prefab_rareText = realityFont_LE_;
			break;
			
		}
		
		
		Vector3 v = objNew_.transform.localPosition;
		
		v.x = label_unitName_.transform.localPosition.x;
		Vector2 vSize = CmpAdventureMainWindowText.GetTextSize( label_unitName_.text, label_unitName_.fontSize );
		
		v.x -= ( vSize.x / 2f - ( objNew_.GetComponent<UI2DSprite>().width / 2 ) );
		
		objNew_.SetActive( false );
		// Linear search for the library entry matching the unit's collection id; if none matches,
		// label_serif_ keeps whatever text it already had.
		foreach( var lib in librarys.Values ) {
			if( lib.id_ == md.collectionId_ ) {
				label_serif_.text = lib.speech_;
				break;
			}
		}
		label_serif_.gameObject.SetActive( false );
		
		label_rarity_.sprite2D = sp;
		
		// Creates the evolution icon on first use and hides it until NameOpen ends.
		SetUnitIconEvolution( md );
		cmpIconEvolution_.gameObject.SetActive( false );
		
		// The rarity font prefab becomes a child of rareText_ at its origin with unit scale;
		// rareText_ itself stays hidden until the reveal.
		if( prefab_rareText != null ) {
			GameObject o = (GameObject)GameObject.Instantiate( prefab_rareText );
			o.transform.parent		= rareText_.transform;
			o.transform.localScale	= Vector3.one;
			o.transform.localPosition = Vector3.zero;
		}
		rareText_.SetActive( false );		   // レアテキストを非表示に
		label_rarity_.gameObject.SetActive( false );

		if( prefab_effect != null ) {
			
			// NGUITools.AddChild parents the effect under effect_, which is hidden right after and
			// activated at the reveal.
			NGUITools.AddChild( effect_, prefab_effect );
		}
		effect_.SetActive( false );
		
		
		// Starts the 2-second slide timer that Update reads in the Slide state.
		time_.SetTime();
		second_ = 2.0f;
	}

	/// <summary>
	/// Hides this UI by disabling its own UIPanel rather than deactivating the object, so Update
	/// keeps running in the idle Info state.
	/// </summary>
	public void CreateUnitInfo()
	{
		state_ = State.Info;
		
		var ownPanel = this.GetComponent<UIPanel>();
		ownPanel.enabled = false;
		
		
			Singleton<SoundManager>.instance.Play( SoundType.SE, SoundResource.CommonSE( SoundResource.SE_COMMON_TYPE.BUTTON ), 1.0f );
		// The window is parented under the object found by the name UI Root, so that object must
		// exist in the scene.
		GameObject info = NGUITools.AddChild(GameObject.Find("UI Root"), preUnitInfo_);
		cmpInfo_ = info.GetComponent<CmpUnitInfoWindow>();

		// ユニット情報を表示する窓のdepthを調節
		if( infoDepthIndex_ != -1 ) {
			var panel = info.GetComponent<UIPanel>();
			if( panel != null ) {
				panel.depth = infoDepthIndex_;
			}
			if( cmpInfo_ != null ) {
				cmpInfo_.SetPanelsDepth( infoDepthIndex_ + 1, true );	// ステータスアップアイコンがぺらぺらになるので +1 する
			}
		}

		// A non-null color_ on the present data overrides whatever Parse produced.
		AllInOneUnitData ud = AllInOneUnitData.Parse(unitData_);
		if( unitData_.color_ != null ) {
			ud.color_ = unitData_.color_;
		}
		Sprite spKoma = null;
		Sprite spIcon = null;

		IntentManager im = Singleton<IntentManager>.instance;
		IntentManager.Intent intent = im.getIntent("Gatsha");

		// With no Gatsha intent, an empty one is registered and both koma and icon stay null;
		// otherwise the intent's PieceAssets object is cast to UnitOptionAsset, and the cast fails
		// if it is anything else.
		if( intent == null ) {
			intent = new IntentManager.Intent();
			im.putIntent("Gatsha", intent);
		}
		else {
			spKoma = ((UnitOptionAsset)intent.getObject("PieceAssets")).GetUnitKoma(ud.master_.rarity_);
			spIcon = ((UnitOptionAsset)intent.getObject("PieceAssets")).GetIcon(ud.master_.unitType_);
		}

		cmpInfo_.SetMode(CmpUnitInfoWindow.Mode.GATSHA_RESULT);
		Sprite spFront = null;
		// On a pure gacha run unitAssetData_ is null, so the front sprite passed to SetData is
		// used.
		if (unitAssetData_!=null)
		{
			spFront=unitAssetData_.GetFrontSprite();
		}else{
			spFront=frontSprite_;
		}
		cmpInfo_.SetData(ud ,spFront, spKoma, spIcon);

		// On close: hide the touch catcher, notify the caller, then destroy both the window and
		// this reveal object.
		cmpInfo_.delegate_ = () => {
			this.objUnitInfoTouch_.SetActive(false);

			if( finished_delegate_ != null ) {
				finished_delegate_();
			}
			Destroy(info);
			Destroy(this.gameObject);
		};
		objUnitInfoTouch_.SetActive(true);
		// Restarts the timer so TapInfoTouchPanel ignores taps for the first 0.2 seconds after the
		// window opens.
		time_.SetTime();
	}

	/// <param name="_unit">ユニットデータ</param>
	/// <param name="_asset">ユニットのアセット</param>
	public void SetData_Hunt( AllInOneUnitData _unit, UnitAsset _asset )
	{
		// Hunt variant of SetData: the sliding sprite comes from the UnitAsset, and master data is
		// looked up by the unit's own master id.
		isGatsha_ = false;

		state_ = State.Slide;

		allUnitData_ = _unit;
		unitAssetData_ = _asset;

		unitSprite_.sprite2D = _asset.GetBigSprite();
		Dictionary<int, MasterUnitData> masterUnitDatas = MasterUnitData.Load();
		MasterUnitData md = masterUnitDatas[ allUnitData_.master_.id_ ];

		// ユニット名
		label_unitName_.text = md.name_;
		label_unitName_.gameObject.SetActive( false );

		// くじやレアテキストの切り替え
		Sprite sp = null;
		GameObject prefab_rareText = null;
		GameObject prefab_effect = null;
		switch( md.rarity_ ) {
		case UnitParam.UNIT_RARITY.N:
			sp = realityPanel_[ 0 ];
			break;
		case UnitParam.UNIT_RARITY.N_PLUS:
			sp = realityPanel_[ 1 ];
			break;
		case UnitParam.UNIT_RARITY.R:
			sp = realityPanel_[ 2 ];
			prefab_effect = preEffect_R_;
			prefab_rareText = realityFont_R_;
			break;
		case UnitParam.UNIT_RARITY.R_PLUS:
			sp = realityPanel_[ 3 ];
			prefab_effect = preEffect_R_;
			prefab_rareText = realityFont_R_;
			break;
		case UnitParam.UNIT_RARITY.SR:
			sp = realityPanel_[ 4 ];
			prefab_effect = preEffect_SR_;
			prefab_rareText = realityFont_SR_;
			break;
		case UnitParam.UNIT_RARITY.SSR:
			sp = realityPanel_[ 5 ];
			prefab_effect = preEffect_SR_;
			prefab_rareText = realityFont_SR_;
			break;
		case UnitParam.UNIT_RARITY.LE:
			sp = realityPanel_[ 6 ];
			prefab_effect = preEffect_LE_;
			prefab_rareText = realityFont_LE_;
			break;
		}

		// Re-enables the panel that CreateUnitInfo_Hunt turns off; because the hunt close callback
		// leaves this object alive, the same component can be set up again for another unit.
		UIPanel panel = this.GetComponent<UIPanel>();
		panel.enabled = true;
		Singleton<SoundManager>.instance.Play( SoundType.SE, SoundResource.CommonSE( SoundResource.SE_COMMON_TYPE.BUTTON ), 1.0f );

		Vector3 v = objNew_.transform.localPosition;

		v.x = label_unitName_.transform.localPosition.x;
		Vector2 vSize = CmpAdventureMainWindowText.GetTextSize( label_unitName_.text, label_unitName_.fontSize );

		v.x -= ( vSize.x / 2f - ( objNew_.GetComponent<UI2DSprite>().width / 2 ) );

		// 新規の文字
		objNew_.SetActive( false );

		// Cleared first, so a unit with no library entry shows no speech instead of the previous
		// text.
		label_serif_.text = string.Empty;
		MasterUnitLibrary lib = MasterUnitLibrary.GetTargetLibrary( allUnitData_.master_ );
		if( lib != null ) {
			label_serif_.text = lib.speech_;
		}
		label_serif_.gameObject.SetActive( false );

		label_rarity_.sprite2D = sp;

		SetUnitIconEvolution( md );
		cmpIconEvolution_.gameObject.SetActive( false );

		if( prefab_rareText != null ) {
			GameObject o = (GameObject)GameObject.Instantiate( prefab_rareText );
			o.transform.parent		= rareText_.transform;
			o.transform.localScale	= Vector3.one;
			o.transform.localPosition = Vector3.zero;
		}
		rareText_.SetActive( false );		   // レアテキストを非表示に
		label_rarity_.gameObject.SetActive( false );

		if( prefab_effect != null ) {
			NGUITools.AddChild( effect_, prefab_effect );
		}
		effect_.SetActive( false );

		time_.SetTime();
		second_ = 2.0f;
	}

	/// <summary>
	/// Same flow as CreateUnitInfo, but the window goes under this object's parent and the sprites
	/// come from optionAsset_ and unitAssetData_, so SetData_Hunt must have run first.
	/// </summary>
	public void CreateUnitInfo_Hunt()
	{
		state_ = State.Info;

		var ownPanel = this.GetComponent<UIPanel>();
		ownPanel.enabled = false;

		Singleton<SoundManager>.instance.Play( SoundType.SE, SoundResource.CommonSE( SoundResource.SE_COMMON_TYPE.BUTTON ), 1.0f );

		GameObject info = NGUITools.AddChild( this.transform.parent.gameObject, preUnitInfo_ );
		cmpInfo_ = info.GetComponent<CmpUnitInfoWindow>();

		// ユニット情報を表示する窓のdepthを調節
		if( infoDepthIndex_ != -1 ) {
			var panel = info.GetComponent<UIPanel>();
			if( panel != null ) {
				panel.depth = infoDepthIndex_;
			}
			if( cmpInfo_ != null ) {
				cmpInfo_.SetPanelsDepth( infoDepthIndex_ + 1, true );	// ステータスアップアイコンがぺらぺらになるので +1 する
			}
		}
		AllInOneUnitData ud = allUnitData_;
		// The unit's colors are replaced by a one-element array holding the enum's zero value
		// before the data goes to the window.
		ud.color_ = new UnitParam.ATTRIBUTE[1];

		Sprite spKoma = null;
		Sprite spIcon = null;

		if( optionAsset_ != null ) {
			spKoma = optionAsset_.GetUnitKoma( ud.master_.rarity_ );
			spIcon = optionAsset_.GetIcon( ud.master_.unitType_ );
		}

		cmpInfo_.SetMode(CmpUnitInfoWindow.Mode.GATSHA_RESULT);
		cmpInfo_.SetData(ud ,unitAssetData_.GetFrontSprite(), spKoma, spIcon);

		// Unlike the gacha path, only the window is destroyed; this object stays with its panel
		// disabled until SetData_Hunt enables it again.
		cmpInfo_.delegate_ = () => {
			this.objUnitInfoTouch_.SetActive(false);

			if( finished_delegate_ != null ) {
				finished_delegate_();
			}
			Destroy(info);
		};
		objUnitInfoTouch_.SetActive(true);
		time_.SetTime();
	}

	/// <summary>
	/// 進化度数アイコンの設定
	/// </summary>
	/// <param name="_unitData"></param>
	private void SetUnitIconEvolution( MasterUnitData _unitData ) {
		// The icon is created once from the prefab and then reused. Each call resets depth 11,
		// position (595, -240), the large sprite size, width 220 and a hidden back, then applies
		// the unit's current and maximum evolution.
		if( cmpIconEvolution_ == null ) {
			GameObject prefab		= Singleton<ResourceLoader>.instance.LoadPrefab( CmpUnitIconEvolution.PrefabPath );
			GameObject obj			= NGUITools.AddChild( this.gameObject , prefab );
			cmpIconEvolution_		= obj.GetComponent<CmpUnitIconEvolution>();
		}
		cmpIconEvolution_.SetDepth( 11);
		cmpIconEvolution_.transform.localPosition = new Vector3( 595, -240 );
		cmpIconEvolution_.SetSpriteSizeNameL( true );
		cmpIconEvolution_.SetWidth( 220f );
		cmpIconEvolution_.SetEvolution( _unitData.evolutionNow_, _unitData.evolutionMax_, false );
		cmpIconEvolution_.SetBackVisble( false );
	}

	/// <summary>
	/// パネルタップでユニット情報を閉じる処理を行えるようにセットする
	/// </summary>
	public void TapInfoTouchPanel() {
		// Acts only after an info window exists and at least 0.2 seconds have passed since it
		// opened; it then asks the window to close, which triggers that window's close callback.
		if( cmpInfo_ != null && time_.CheckPassageSeconds( 0.2f ) ) {
			Singleton<SoundManager>.instance.Play( SoundType.SE, SoundResource.CommonSE( SoundResource.SE_COMMON_TYPE.BUTTON ), 1.0f );
			cmpInfo_.OnTap_Close();
		}
	}

	/// <summary>
	/// 新規で取得した最終評級のユニットを出力するか
	/// </summary>
	/// <param name="_isOutput"></param>
	public void SetOutputRreality( bool _isOutput ) {
		realityOutput_ = _isOutput;
	}

	/// <summary>レアテキスト出力するか</summary>
	/// <param name="_isOutput">出力するか</param>
	public void SetOutputRareText( bool _isOutput ) {
		rareTextOutput_ = _isOutput;
	}


}
