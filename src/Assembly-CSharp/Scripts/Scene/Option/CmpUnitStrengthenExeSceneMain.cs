/*
 * Drives the unit-strengthen confirmation screen. SetBaseUnit reads the base unit and cost from
 * the shared "UnitStrengthen" intent, loads its sprite assets asynchronously and fills the
 * base-unit panel. SetAfterLevel previews the level the selected materials would give.
 * TapGoStrengthen checks gold before handing off through delegate_goStrengthen_. _UnitStrengthen
 * loads the result sprites, sends the server request, deducts the cost locally and reports the new
 * unit through a StrengthenDelegate. SetBaseUnit must run first, because it fetches the button
 * components and the intent that the later methods use.
 */
#define SB_DEBUG

using UnityEngine;
using Soldam;
using System.Collections;
using System.Collections.Generic;
using API;

/// <summary>
/// ユニット強化確認シーンのメインクラスです。
/// </summary>
public class CmpUnitStrengthenExeSceneMain :
	MonoBehaviour
{
	//*******************************************************************//
	// delegate宣言
	//*******************************************************************//
	public delegate void SetFinishedBaseUnit();
	public delegate void UnitLoadedDelegate();
	public delegate void GoStrengthen();
	public GoStrengthen delegate_goStrengthen_ = null;
	/// <summary>
	/// Called only on a successful response, with the parsed unit, the preloaded upgrade sprite
	/// bundle and the response's "success_type" value.
	/// </summary>
	public delegate void StrengthenDelegate( API.UnitData _afterUnit, SpriteAsset _asset, int _success );
	public delegate void MaxSelectExpDelegate();
	/// <summary>
	/// Invoked by SetAfterLevel only when the preview first reaches the level cap, not on every
	/// call while it stays capped.
	/// </summary>
	public MaxSelectExpDelegate maxSelectExpDelegate_ = null;
	//*******************************************************************//
	// メンバ変数
	//*******************************************************************//

	/// <summary>
	/// ユニット(Key:IMG_Name Value:ユニットアセット)
	/// </summary>
	private Dictionary<string, UnitAsset> unitAssetList_ = null;

	/// <summary>
	/// Supplies the piece (koma) sprite for a rarity; it is set only inside SetBaseUnit's load
	/// callback.
	/// </summary>
	private UnitOptionAsset unitOptionAsset_ = null;

	// 強化確認ウィンドウ
	public CmpUnitStrengthenExeConfirmationWindow confirmationWindow_ = null;
	// ベースユニット
	public CmpUnitStrengthenExeBaseUnit cmpBaseUnit_ = null;
	// 強化結果揺れウィンドウ
	public CmpUnitStrengthenChangeColorWindow changeColorWindow_ = null;
	// 強化結果入手経験値ウィンドウ
	public CmpUnitStrengthenGetMaterialPowerWindow getMaterialPowerWindow_ = null;
	// ゴールドバー
	public CmpHomeStatusBar cmpGoldBar_ = null;
	// ベースシーン
	private CmpBaseScene cmpBase_ = null;
	// UIラベル
	public UILabel label_cost_ = null;
	public UISprite sprite_strengthenButton_ = null;
	private UIButton button_strengthenButton_ = null;
	private UILabel label_strengthenButton_ = null;

	// 強化結果用プレハブ
	public GameObject preResultWindow_;

	// 金
	private int myGold_;
	// 強化金額
	private int cost_;
	// 強化したか
	private bool strengthenExe_;
	// 最大経験値を選択しているか。
	private bool maxSelecExp_;

	/// <summary>
	/// Shared store under the key "UnitStrengthen"; this class reads "BaseUnitData" and "Cost" from
	/// it.
	/// </summary>
	private IntentManager.Intent intent_ = null;

	// ユニットLvを+25できるユニット
	private AllInOneUnitData baseUnit_ = null;
	/// <summary>
	/// Shown by SetBaseUnit when the base unit's level cap is below 100, with objHintColor_ hidden
	/// at the same time.
	/// </summary>
	public GameObject objHintLvCapPlus_;
	//ユニットの色が変わるかもしれないかできるユニット
	public GameObject objHintColor_;
	//*******************************************************************//
	// メンバ関数
	//*******************************************************************//
	/// <summary>
	/// 終了処理
	/// ※Destroy時に呼ばれるので
    /// このクラスのDestroyオブジェクト破棄時も
    /// 同時に解放しちゃって下さい。
	/// </summary>
	public void OnDestroy()
	{
		// DictionaryのClear忘れるなよ！！
		if( unitAssetList_ != null )
		{
			unitAssetList_.Clear();
			unitAssetList_ = null;
		}

		if( unitOptionAsset_ != null )
		{
			// The option asset has its own Clear, so it is released here as well as the
			// dictionary.
			unitOptionAsset_.Clear();
			unitOptionAsset_ = null;
		}

		// 色変化効果
		changeColorWindow_ = null;
		// 経験値獲得量
		getMaterialPowerWindow_ = null;

		// LvCap＋25ユニットのヒント
		objHintLvCapPlus_ = null;
		//色が変わるユニットのヒント
		objHintColor_ = null;
	}

	/// <summary>
	/// 開始処理
	/// </summary>
	public void Start()
	{

	}

	/// <summary>
	/// ベースシーン設定
	/// </summary>
	/// <param name="_cmpBase"></param>
	/// <returns></returns>
	public void SetBaseScene( CmpBaseScene _cmpBase )
	{
		cmpBase_ = _cmpBase;
	}

	/// <summary>
	/// ベースユニットの設定を行います。
	/// </summary>
	/// <returns></returns>
	public void SetBaseUnit( SetFinishedBaseUnit _finished, bool _attribute )
	{
		unitAssetList_ = new Dictionary<string, UnitAsset>();

		// Loads the result-window prefab synchronously into the public field, replacing any
		// inspector value.
		preResultWindow_ = Singleton<ResourceLoader>.instance.LoadPrefab( "Prefabs/UnitCustom/StrengthenResultWindow" );

		button_strengthenButton_ = this.sprite_strengthenButton_.GetComponent<UIButton>();
		// Expects a child named "Text" holding a UILabel under the strengthen button sprite.
		label_strengthenButton_ = sprite_strengthenButton_.transform.FindChild( "Text" ).GetComponent<UILabel>();

		strengthenExe_ = false;
		maxSelecExp_ = false;

		cost_ = 0;
		// Reads the current gold into myGold_, which TapGoStrengthen later compares with cost_.
		SetGold();

		IntentManager im = Singleton<IntentManager>.instance;
		intent_ = im.getIntent( "UnitStrengthen" );
		// If no intent exists yet, an empty one is stored and then read back, so intent_ is the
		// instance held by the manager.
		if(intent_==null)
		{
			intent_ = new IntentManager.Intent();
			im.putIntent( "UnitStrengthen", intent_ );
			intent_ = im.getIntent( "UnitStrengthen" );
		}
		AllInOneUnitData baseUnitData = (AllInOneUnitData)intent_.getObject( "BaseUnitData" );

		// With no base unit in the intent, no asset load starts and _finished is never called.
		if( baseUnitData != null ){
			
			string imgName = baseUnitData.master_.imgName_;

			if( !unitAssetList_.ContainsKey ( imgName ) )
			{
				UnitAsset.Load( imgName,
				                (UnitAsset _data) => {
					// _finished runs only after both the unit asset and the option asset have
					// loaded; a failed unit load leaves it uncalled.
					if( _data.isSuccess() ) {
						UnitOptionAsset.Load( (UnitOptionAsset _data2)=>{
							unitOptionAsset_ =_data2;

							_data.ReadFrontSprite();
							
							// The front sprite is read before the bundle is closed, so the sprite
							// is taken while the bundle is still open.
							_data.CloseBundle();
							
							unitAssetList_.Add( imgName, _data );
						
							cmpBaseUnit_.SetData( baseUnitData, _attribute, unitAssetList_[imgName].GetFrontSprite(), unitOptionAsset_.GetUnitKoma(baseUnitData.master_.rarity_) );

							_finished(); 
						}, true );
					}
				});
			}
		}

		// Runs right away, before the async loads finish; a missing "Cost" gives 0, which grays
		// the button.
		SetCost( intent_.getInt( "Cost", 0 ) );

		baseUnit_ = baseUnitData;

		if( baseUnit_ != null && baseUnit_.lvCap_ < 100 )
		{
			if( objHintLvCapPlus_ != null )
			{
				objHintLvCapPlus_.SetActive( true );
			}

			if( objHintColor_ != null )
			{
				objHintColor_.SetActive( false );
			}
		}
	}

	private void SetGold()
	{
		myGold_ = Singleton<UserDataManager>.instance.Gold;
		cmpGoldBar_.SetData( Singleton<UserDataManager>.instance.MaxGold, myGold_, true );
	}

	/// <summary>
	/// 強化を実行します。
	/// </summary>
	/// <returns> 強化結果 </returns>
	public IEnumerator
		_UnitStrengthen( StrengthenDelegate _delegate, AllInOneUnitData[] _units, AllInOneMaterialData _material, AllInOneFitmentData _fitment, int _volume )
	{
		bool res = false;

		yield return 0;

		SpriteAsset asset = null;
		// Three rank-up sprites are read and the bundle closed; the loop below waits until the
		// callback sets res.
		SpriteAsset.Load( SpriteAsset.BUNDLE.unit_upgrade,
		                 (SpriteAsset _data) => {
			_data.ReadSprite( "upb_lankupmin_2" );	
			_data.ReadSprite( "upb_lankupmin_3" );	
			_data.ReadSprite( "upb_lankupmin_1" );	

			_data.CloseBundle();
			asset = _data;
			res = true;
		} );

		while( res == false ){
			yield return 0;
		}

		Singleton<Connector>.instance.StrengthenUnit( ( Response _res ) => {

			if( _res.isSuccess() ) 
			{
				UnitData unid = new UnitData( _res.json_.GetJson( "unit" ) );
				TraceLogUtility.Log ( "id:"+unid.id_+",lv:"+unid.lv_+",exp:"+unid.exp_ );
				
				// Gold is deducted locally with the cost held at request time, and cost_ is zeroed
				// so TapGoStrengthen ignores further taps.
				myGold_ -= cost_;
				cost_ = 0;
				Singleton<UserDataManager>.instance.Gold = myGold_;
				cmpGoldBar_.UpData( myGold_, false );
				// Makes TapBackButton return to UnitStrengthenScene instead of the selection
				// scene.
				strengthenExe_ = true;

				_delegate( unid, asset, _res.json_.GetInt( "success_type" ) );
				
			} 
			else 
			{
				int errorCode = 0;
				if( _res.resultInfo_ != null ) {
					errorCode = _res.resultInfo_.err_code_;
				}

				// For error code 7013, the gold-lack window opens instead of the generic error
				// dialog.
				if( errorCode == 7013 ) {
					OpenGoldLackWindow( cost_ );
				} else {
					TraceLogUtility.Log ( "StrengthenUnits:Error=" + errorCode );

					Singleton<Connector>.instance.LaunchError(_res, GameObject.Find ("UI Root"), delegate(Dialog.DialogButtonType _type) { 
						if( _type == Dialog.DialogButtonType.Positive ) {
							cmpBase_.ShowLoadingDialog();
							// On a Positive choice the whole coroutine restarts with the same
							// arguments, including reloading the sprite bundle.
							StartCoroutine( _UnitStrengthen( _delegate, _units, _material, _fitment, _volume ) );
						}
					}, false);
				}
			}

			res = true;

		}, baseUnit_, _units, _material, _fitment, _volume );

		res = true;
		yield return 0;

		while( res == false ){
			yield return 0;
		}

		yield return 0;
	}

	/// <summary>
	/// 強化後のレベルの計算
	/// </summary>
	/// <param name="_numSameUnit">Sameユニット枚数</param>
	/// <param name="_add_exp">追加経験値</param>
	public void SetAfterLevel( int _numSameUnit, float _add_exp )
	{
		int[] expTable = baseUnit_.GetExpTable ();

		// Each same unit raises the cap by 25, clamped to 100; for example, cap 50 with 3 same
		// units gives 125, clamped to 100.
		int lv_cap = baseUnit_.lvCap_ + (_numSameUnit * 25);
		if( lv_cap > 100 )
		{
			lv_cap = 100;
		}
		// CheckLevel turns the added exp into a level; a result at or above the cap is shown as
		// the cap.
		int after_lv = baseUnit_.CheckLevel((int)_add_exp);

		if( after_lv >= lv_cap )
		{
			after_lv = lv_cap;

			if( !maxSelecExp_ )
			{
				maxSelecExp_ = true;

				// 最大経験値を選択したが。
				if( maxSelectExpDelegate_ != null )
				{
					maxSelectExpDelegate_.Invoke();
				}
			}
		}
		else
		{
			maxSelecExp_ = false;
		}

		// Total exp shown is the added exp, truncated to int, plus the base unit's current exp.
		cmpBaseUnit_.SetLevel( cmpBaseUnit_.objAfterLevel_,  lv_cap,  after_lv, ( (int)_add_exp + baseUnit_.exp_ ), expTable );

	}

	/// <summary>
	/// ベースユニットをリセットする
	/// </summary>
	public void ResetBaseUnit()
	{
		// ベースユニットの取得
		AllInOneUnitData baseUnitData = (AllInOneUnitData)intent_.getObject( "BaseUnitData" );
		// Re-reads the base unit from the intent, dropping any state held in baseUnit_, and sets
		// both level panels to its current values.
		baseUnit_ = baseUnitData;
		
		cmpBaseUnit_.SetLevel( cmpBaseUnit_.objNowLevel_,  baseUnitData.lvCap_,  baseUnitData.lv_, baseUnitData.exp_, baseUnitData.GetExpTable() );
		
		cmpBaseUnit_.SetLevel( cmpBaseUnit_.objAfterLevel_,  baseUnitData.lvCap_,  baseUnitData.lv_, baseUnitData.exp_, baseUnitData.GetExpTable() );
	}

	/// <summary>
	/// ゴールドが足りないときのウィンドウを開きます。
	/// </summary>
	public void OpenGoldLackWindow( int _cost )
	{
		// The prefab loads asynchronously; the window is added under "UI Root" and set up a frame
		// later by _OpenGoldLackWindow.
		Singleton<ResourceLoader>.instance.LoadPrefab( CmpUIGoldLackWindow.PrefabPath,
		                                               ( GameObject _prefab ) => {
			GameObject uiRoot = GameObject.Find( "UI Root" );
			GameObject window = NGUITools.AddChild( uiRoot, _prefab );
			StartCoroutine( _OpenGoldLackWindow( window, _cost ) );
		});
	}

	
	/// <summary>
	/// ゴールドが足りないときのウィンドウを開きます。
	/// </summary>
	private IEnumerator _OpenGoldLackWindow( GameObject _obj, int _cost )
	{
		// Waits one frame after the window object is created before its component is configured.
		yield return 0;
		
		CmpUIGoldLackWindow cmpGoldLackWindow = _obj.GetComponent<CmpUIGoldLackWindow>();
		
		if( cmpGoldLackWindow != null )
		{
			cmpGoldLackWindow.OpenWindow( cmpBase_, _cost);
			cmpGoldLackWindow.successBuyDelegate_ = delegate() {
				// After a successful purchase, SetGold re-reads the gold, so myGold_ and the gold
				// bar match the new balance.
				SetGold();
			};
		}
	}

	// ユニット強化金額の取得
	static public int GetUnitCost(AllInOneUnitData _data)
	{
		float parameter = MasterGameParameter.GetParameter( GameParameter.CA_unit_strengthening_cost );	// 強化係数
		float paramCost = MasterGameParameter.GetParameter( GameParameter.CA_unit_strengthening_cost_level );	// Lv補正係数
		
		float price = _data.master_.price_;
		// Cost grows linearly with level; for example, price 100, lv 11, level factor 0.1 and
		// factor 2 give (100 + 100*10*0.1)*2 = 400, truncated to int.
		float cost = ( price + ( price * ( _data.lv_ - 1 ) * paramCost ) ) * parameter;
		return (int)cost;
	}

	//	// 素材強化金額の取得
	static public int GetMaterialCost(AllInOneMaterialData _data)
	{
		float parameter = MasterGameParameter.GetParameter( GameParameter.CA_material_strengthening_cost );	// 強化係数
		// The factor is truncated to int before multiplying, so a factor of 1.5 acts as 1.
		return _data.master_.price_ * (int)parameter;
	}
	
	//	// 装着品強化金額の取得
	static public int GetFitmentCost(AllInOneFitmentData _data)
	{
		return _data.master_.price_;
	}

	//	// ユニット強化EXPの取得
	static public int GetUnitExp(AllInOneUnitData _data)
	{
		// Adds 2% of the unit's accumulated exp to its master exp; for example, 50 + 1000*0.02 =
		// 70.
		return (int)( _data.master_.exp_ + _data.exp_ * 0.02f );
		
	}
	
	//	// 素材強化EXPの取得
	static public int GetMaterialExp(AllInOneMaterialData _data)
	{
		return _data.master_.exp_;
	}
	
	//	// 装着品強化EXPの取得
	static public int GetFitmentExp(AllInOneFitmentData _data)
	{
		return 10;
	}

	/// <summary>
	/// コストテキストの設定
	/// </summary>
	/// <param name="_cost"></param>
	public void SetCost( int _cost )
	{
		cost_ = _cost;
		// Concatenating with an empty string turns the int into label text; a cost of 0 grays the
		// button, anything else makes it white.
		label_cost_.text = string.Empty + _cost;
		if( _cost == 0 ){
			ChangeColliderStrengthenButton(false);
		} else {
			ChangeColliderStrengthenButton(true);
		}
	}

	/// <summary>
	/// 強化ボタンの色変更関数
	/// </summary>
	/// <param name="_on">true:白 false:グレー</param>
	public void ChangeColliderStrengthenButton(bool _on)
	{
		ChangeColliderStrengthenButton ( _on, "強化" );
	}

	public void ChangeColliderStrengthenButton(bool _on, string _buttonMessage )
	{
		if( _on ) {
			sprite_strengthenButton_.color = Color.white;
			label_strengthenButton_.text = _buttonMessage;
		} else {
			sprite_strengthenButton_.color = Color.gray;
			label_strengthenButton_.text = _buttonMessage;
		}
		// The NGUI button's default color is updated so its hover and press transitions return to
		// the new color.
		button_strengthenButton_.defaultColor = sprite_strengthenButton_.color;
	}
	/// <summary>
	/// 強化実行シーンへの移行ボタン
	/// </summary>
	public void TapGoStrengthen()
	{
		// A zero cost does nothing; otherwise, too little gold opens the purchase window and
		// enough gold calls delegate_goStrengthen_, which must be assigned.
		if( cost_ != 0 ) 
		{
			if( myGold_ < cost_ ) 
			{
				OpenGoldLackWindow( cost_ );
			}
			else
			{
				delegate_goStrengthen_();
			}
		}
	}

	/// <summary>
	/// 戻るボタン
	/// </summary>
	public void TapBackButton()
	{
		if( strengthenExe_ ) {
			Singleton<FadeManager>.instance.LoadLevel("UnitStrengthenScene");
		} else {
			// With no strengthening done, the return target depends on which scene is showing this
			// component.
			if( Application.loadedLevelName == "UnitStrengthenExeScene" ) {
				Singleton<FadeManager>.instance.LoadLevel("UnitStrengthenUnitSelectScene");
			} else {
				Singleton<FadeManager>.instance.LoadLevel( "UnitStrengthenMaterialSelectScene" );
			}
		}
	}
	//**********************************************************************
	// プロパティ
	//**********************************************************************

	/// <summary>
	/// ベースユニット
	/// </summary>
	public AllInOneUnitData baseUnit{
		get{ return baseUnit_; }
	}
	
	/// <summary>
	/// ユニットアセット
	/// </summary>
	public Dictionary<string, UnitAsset> unitAssetList {
		get{ return unitAssetList_;	}
		set{ unitAssetList_ = value;	}
	}
	
	/// <summary>
	/// ユニットアセット
	/// </summary>
	public UnitOptionAsset unitOptionAsset {
		get{ return unitOptionAsset_;	}
		set{ unitOptionAsset_ = value;	}
	}

	/// <summary>
	/// Intentの設定
	/// </summary>
	public IntentManager.Intent intent{
		get{ return intent_; }
		set{ intent_ = value; }
	}
}
