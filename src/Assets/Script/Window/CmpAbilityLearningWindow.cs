/*
 * A dialog where the player picks how many of one material or equipment item to consume, previews
 * the power gained and the gold cost, and then sends the conversion to the server. A public
 * SetData overload fills in the item fields and hands off to the private SetData, which builds one
 * row per power, resets the count and cost, and opens the window. Plus and minus taps and held
 * presses all go through SetNumSelect, which clamps the count, toggles the buttons and refreshes
 * the rows and the cost. TapYesButton starts the row animations, Update waits for them and runs
 * _ConvertMaterial, and Result applies the server response and refreshes the owning scene's list.
 * In tutorial mode most controls are locked, and progress is reported through
 * tutorialActionDelegate_.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Master;

/// <summary>
/// CA：学習ウィンドウ
/// </summary>
public class CmpAbilityLearningWindow : CmpUIDialog 
{
	#region EVENT_FUNC

	/// <summary>
	/// チュートリアル進行管理用デリゲート.
	/// </summary>
	public delegate void TutorialActionDelegate();
	
	/// <summary>
	/// チュートリアル進行デリゲート.
	/// </summary>
	public TutorialActionDelegate tutorialActionDelegate_ = null;
	#endregion
	
	#region GLOBAL_MEMBER

	/// <summary>
	/// 所持ステータスパネル.
	/// </summary>
	public GameObject preMyMaterialItem_;

	/// <summary>
	/// ステータスの一覧.
	/// </summary>
	public UIScrollView materialScrollView_;
	
	/// <summary>
	/// 消費確認の文言.
	/// </summary>
	public UILabel label_text_;
	
	/// <summary>
	/// 選択した数値.
	/// </summary>
	public UILabel label_materialNum_;
	
	/// <summary>
	/// 金の表記.
	/// </summary>
	public UILabel label_cost_;
	
	/// <summary>
	/// 選択したステータスの所持数
	/// </summary>
	public UILabel label_itemName_;
	
	/// <summary>
	/// 数値変動時の表記.
	/// </summary>
	public UILabel label_itemVolume_;
	
	/// <summary>
	/// アイテムのアイコン.
	/// </summary>
	public UISprite sprite_itemIcon_;
	
	/// <summary>
	/// 値を増やすボタン.
	/// </summary>
	public GameObject plus_;
	
	/// <summary>
	/// 値を減らすボタン.
	/// </summary>
	public GameObject minus_;
	
	/// <summary>
	/// 決定ボタン(金).
	/// </summary>
	public UISprite sprite_learningButton_;

	/// <summary>
	/// 決定ボタンのコライダー.
	/// </summary>
	private BoxCollider collider_learningButton_;

	/// <summary>
	/// 決定ボタンのUIボタン.
	/// </summary>
	private UIButton uiButton_learningButton_; 

	/// <summary>
	/// 決定ボタンのラベル.
	/// </summary>
	private UILabel label_learningButton_;

	/// <summary>
	/// ステータス付与結果画面.
	/// </summary>
	public CmpAbilityLearningResultWindow objResultWindow_;
	
	/// <summary>
	/// 必要なコンポーネントを格納
	/// </summary>
	private CmpAbilityLearningBaseSceneMain cmpBaseMain_;
	
	/// <summary>
	/// 選択したステータスの所持数値
	/// </summary>
	private UILabel label_selectItemValue_;
	
	/// <summary>
	/// 現在所持しているステータス一覧
	/// </summary>
	private Dictionary<int,int> myPower_ = null;
	
	/// <summary>
	/// ステータス一覧の格納
	/// </summary>
	private List<CmpMaterialPowerItem> cmpMaterialPowerItem_ = null;
	
	/// <summary>
	/// 現在選択中の素材
	/// </summary>
	private CmpMaterialItem materialData_ = null;
	
	/// <summary>
	/// 現在選択中の装備
	/// </summary>
	private AllInOneFitmentData fitmentData_ = null;

	/// <summary>
	/// 現在選択中の素材の１つあたりの金価値
	/// </summary>
	private int oneGold_;
	
	/// <summary>
	/// 現在選択中の素材の所持数値
	/// </summary>
	private int volume_;
	
	/// <summary>
	/// 現在選択中の素材消費に必要な金
	/// </summary>
	private int cost_;
	
	/// <summary>
	/// 消費する素材の数
	/// </summary>
	private int numSelect_ = 0;
	
	/// <summary>
	/// 生成演出の流れ制御
	/// </summary>
	private bool productionFlag_ = false;

	/// <summary>
	/// タイマー
	/// </summary>
	private TimeKeeper timer_ = new TimeKeeper();
	private float actionStartTime_;

	/// <summary>
	/// 待ち時間
	/// </summary>
	private float second_;

	/// <summary>
	/// 生成演出開始から終了までのタイマー
	/// </summary>
	private TimeKeeper pro_timer = new TimeKeeper();

	/// <summary>
	/// 長押し用
	/// </summary>
	private bool longTap_ = false;
	
	/// <summary>
	/// 長押しキャンセル用
	/// </summary>
	private bool longTapCancel_ = false;
	
    /// <summary>
    /// 長押し動作したサイン用オブジェクト情報
    /// </summary>
	private GameObject tapObject_; 
	
    #endregion

    #region TUTORIAL_VALUE

	/// <summary>
	/// チュートリアル用ウィンドウ.
	/// </summary>
	[SerializeField]
	public GameObject objTutorial_;
	
	/// <summary>
	/// チュートリアル用ウィンドウ.（経験値の選択）
	/// </summary>
	private GameObject objTutorial_select_;
	
	/// <summary>
	/// チュートリアル用ウィンドウ.（決定ボタンの説明）
	/// </summary>
	private GameObject objTutorial_enter_;

	/// <summary>
	/// [×]ボタンのCollider.	
	/// </summary>
	private BoxCollider collider_CloseButton_;
	
	/// <summary>
	/// [いいえ]ボタンのCollider.
	/// </summary>
	private BoxCollider collider_NoButton_;
	
	/// <summary>
	/// [+]ボタンのCollider.
	/// </summary>
	private BoxCollider collider_PlusButton_;
	
	/// <summary>
	/// [-]ボタンのCollider.
	/// </summary>
	private BoxCollider collider_MinusButton_;
	
	/// <summary>
	/// 素材選択上限値.
	/// </summary>
	private readonly int TutorialSelectNum = 4;
	
	#endregion
	
	/// <summary>
	/// Start Use for this.
	/// </summary>
	void Start () 
	{
		numSelect_ = 0;		// 選択した素材の数の初期化.
		
		longTap_ = false;	// 長押し使用状態の初期化.
		longTapCancel_ = false;
		
		productionFlag_ = false;
	}
	
	/// <summary>
	/// 描画時の処理を行う.
	/// </summary>
	void Update()
	{	
		// 生成演出.
		if (productionFlag_)
		{
			// 生成演出終了.
			if (pro_timer.CheckPassageSeconds(second_))
			{
				// The flag is cleared before the coroutine starts, so only one request is sent per
				// animation. While the flag is set, long presses are ignored and TapNoButton will
				// not close the window.
				productionFlag_ = false;
				cmpBaseMain_.notTouchPanel_.SetActive(false);
				StartCoroutine(_ConvertMaterial());
			}
		}
		else if (longTap_)
		{
			// Long presses are only polled while no conversion animation is running.
			LongTap(tapObject_);
		}
	}

	/// <summary>
	/// デストラクタ
	/// </summary>
	private void OnDestroy()
	{
		// This only empties the list. The row GameObjects are destroyed in TapNoButton's close
		// callback.
		base.OnDestroy();

		if (cmpMaterialPowerItem_ != null)
		{
			cmpMaterialPowerItem_.Clear();
			cmpMaterialPowerItem_ = null;
		}
	}
	
	/// <summary>
	/// SetData.
	/// </summary>
	public void SetData(CmpMaterialItem _data,CmpAbilityLearningBaseSceneMain _cmpBaseMain,Dictionary<int,int>_myPower,UILabel _label, UIAtlas _atlas = null)
	{
		materialData_ = _data; // コンバートに必要な素材情報.
		// volume_ is the upper limit for numSelect_ in SetNumSelect.
		volume_ = materialData_.materialData.volume_; // 素材所持数.
		oneGold_ = materialData_.materialData.master_.price_; // 素材の１つあたりの金額価値のセット.
		label_itemName_.text = materialData_.materialData.master_.name_; // 素材の名前.
		label_itemVolume_.text = materialData_.materialData.volume_.ToString(); // 素材の所持数値.
		if(_atlas != null) sprite_itemIcon_.atlas = _atlas;
		sprite_itemIcon_.spriteName = materialData_.materialData.master_.iconName_; // 素材のアイコン名.
		if(label_text_!=null)
			label_text_.text = "この素材を消費しますか？";

		// Hands the material's power-per-unit map to the shared setup below.
		SetData(materialData_.materialData.master_.power_,_cmpBaseMain,_myPower,_label);
	}
	
	/// <summary>
	/// SetData In Fitment.
	/// </summary>
	public void SetData(AllInOneFitmentData _data,CmpAbilityLearningBaseSceneMain _cmpBaseMain,Dictionary<int,int>_myPower,UILabel _label, UIAtlas _atlas = null)
	{
		// The fitment overload uses imgName_ for the icon, while the material overload uses
		// iconName_.
		fitmentData_ = _data;
		volume_ = fitmentData_.volume_; // 装備所持数.
		oneGold_ = fitmentData_.master_.price_; // 素材の１つあたりの金額価値のセット.
		label_itemName_.text = _data.master_.name_;
		label_itemVolume_.text = _data.volume_.ToString();
		if(_atlas != null) sprite_itemIcon_.atlas = _atlas;
		sprite_itemIcon_.spriteName = _data.master_.imgName_;
		if(label_text_!=null)
			label_text_.text = "この装備品を消費しますか？";
		SetData(_data.master_.power_,_cmpBaseMain,_myPower,_label);
	}
	
	/// <summary>
	/// SetData.
	/// </summary>
	private void SetData(Dictionary<int,int>_itemPower,CmpAbilityLearningBaseSceneMain _cmpBaseMain,Dictionary<int,int>_myPower,UILabel _label)
	{
		// The list is created once and reused when the window is opened again. TapNoButton clears
		// it on close.
		if (cmpMaterialPowerItem_ == null)
		{
			cmpMaterialPowerItem_ = new List<CmpMaterialPowerItem>();
		}
		cmpBaseMain_ = _cmpBaseMain;
		
		label_selectItemValue_ = _label;

		collider_learningButton_ = sprite_learningButton_.GetComponent<BoxCollider>();
		uiButton_learningButton_ = sprite_learningButton_.GetComponent<UIButton>();
		// The decide button must have a child named "Label", or FindChild returns null here.
		label_learningButton_ = sprite_learningButton_.transform.FindChild("Label").GetComponent<UILabel>();
		
		myPower_ = _myPower;
		
		// 所持している値.
		UIGrid grid = windowUISprite_.transform.FindChild("PowerScrollView/Scroll View/Grid").GetComponent<UIGrid>();

		MasterMaterialData.LoadTable();

		//マスターの流し込みはここで実施
		foreach (int powerId in MasterMaterialData.TABLE_POWER.Keys) 
		{
			// A row is added only for power ids that appear in the master table, are present in
			// the item's map, and have a value above zero. Rows are added in the order the master
			// table's keys are enumerated.
			if (!_itemPower.ContainsKey(powerId))
            {
                continue;
            }
			
			if (_itemPower[powerId] > 0)
			{
			    //ペアレントの登録
				GameObject newObj = NGUITools.AddChild(grid.gameObject, preMyMaterialItem_);
				CmpMaterialPowerItem newScript = newObj.GetComponent<CmpMaterialPowerItem>();
				// This relies on _myPower holding every power id that gets a row.
				newScript.SetData(powerId,myPower_[powerId]);
				
				//チュートリアル時の処理
				if (tutorialActionDelegate_ != null)
				{
					// This only takes effect if SetTutorial ran before SetData. SetTutorial also
					// disables the colliders of rows that already exist.
					newScript.SetButtonCollider(false);
				}
				
				// Lets a row stop an ongoing long press once that power reaches its limit.
				newScript.maxSelectPowerDelegate_ = MaxSelectPower;
				cmpMaterialPowerItem_.Add(newScript);
			}
		}
		
		grid.Reposition();
		
		//金の初期化
		SetCost(0);
		
		//所持アイテムの初期化
		label_materialNum_.text = 0.ToString();
		
		//選択数初期化
		numSelect_ = 0;
		
		longTap_ = false;
		
		// numSelect_ is already 0, so neither boundary branch changes it. The call still resets
		// the rows, the count label and the cost to zero, which grays out the decide button.
		SetNumSelect(0);

		// Plus is only offered when there is at least one item to consume. Minus starts hidden
		// because the count is 0.
		if (volume_ == 0)
		{
			plus_.SetActive(false);
		}
		else
		{
			plus_.SetActive(true);
		}
		minus_.SetActive(false);

		Open();
		// The scroll view is reset after the opening animation finishes, which happens after Open
		// returns.
		openFinishDelegate_ = () =>
		{
			materialScrollView_.ResetPosition();
		};
	}

	/// <summary>
	/// チュートリアル用SetData.
	/// </summary>
	public void SetTutorial(TutorialActionDelegate _delegate)
	{
		// Setting the delegate switches SetNumSelect, SetData and MaxSelectPower into tutorial
		// behaviour.
		tutorialActionDelegate_ = _delegate;
		
		objTutorial_select_ = objTutorial_.transform.FindChild("Select").gameObject;
		objTutorial_enter_ = objTutorial_.transform.FindChild("Enter").gameObject;
		
		// 他ボタンを操作ロック.
		collider_CloseButton_ = windowUISprite_.transform.FindChild("CloseButton").GetComponent<BoxCollider>();
		collider_NoButton_ = windowUISprite_.transform.FindChild("NegativeButton").GetComponent<BoxCollider>();
		collider_PlusButton_ = plus_.GetComponent<BoxCollider>();
		collider_MinusButton_ = minus_.GetComponent<BoxCollider>();
		
		// All four buttons are locked here. SetTutorial_Select_ and SetTutorial_enter re-enable
		// only the plus button and the decide button.
		collider_CloseButton_.enabled = false;
		collider_NoButton_.enabled = false;
		collider_PlusButton_.enabled = false;
		collider_MinusButton_.enabled = false;
		
		// SetData must run first, because cmpMaterialPowerItem_ is null until it does.
		foreach (CmpMaterialPowerItem obj in cmpMaterialPowerItem_)
		{
			obj.SetButtonCollider(false);
		}
	}
	
	/// <summary>
	/// チュートリアル中のウィンドウ操作
	/// </summary>
	public void SetTutorial_Select_(bool _active)
	{
		// This does nothing before SetTutorial has found the tutorial children.
		if (objTutorial_select_ != null)
		{
			objTutorial_select_.SetActive(_active);
			collider_PlusButton_.enabled = _active;
		}
	}
	
	/// <summary>
	///  チュートリアル中の決定ボタン操作
	/// </summary>
	public void SetTutorial_enter(bool _active)
	{
		if (objTutorial_enter_ != null)
		{
			objTutorial_enter_.SetActive(_active);
			collider_learningButton_.enabled = _active;
		}
	}

	/// <summary>
	/// 選択した数値のカウンター.
	/// </summary>
	private void SetNumSelect(int _nextNum)
	{
		//素材数が最大値に達した場合 
		if (numSelect_ == volume_)
		{
			// When the count is at its limit, only a decrease is accepted. For example, with
			// volume_ 5, numSelect_ 5 and _nextNum 4, the count becomes 4 and both buttons show.
			if (numSelect_ > _nextNum)
			{
				plus_.SetActive(true);
				numSelect_ = _nextNum;
				minus_.SetActive(numSelect_ > 0);
			}
		}
		//素材数が0の場合 
		else if (numSelect_ == 0)
		{
			// When the count is 0, only an increase is accepted. A request of -1 leaves the count
			// at 0 and the buttons unchanged.
			if (numSelect_ < _nextNum)
			{
				minus_.SetActive(true);
				numSelect_ = _nextNum;
				plus_.SetActive(numSelect_ < volume_);
			}
		}
		//素材数が最大数を超えた場合 
		else if (_nextNum >= volume_)
		{
			
			// A step from the middle that reaches or passes volume_ is clamped to volume_, and
			// both the current long press and any re-arming of it are cancelled.
			numSelect_ = volume_;
			
			// 一つ消費した場合も長押しの場合も長押しをキャンセル
			longTap_ = false;
			longTapCancel_ = true;
			
			plus_.SetActive(false);
		}
		//素材数が0未満の場合
		else if(_nextNum <= 0)
		{
			
			// In the same way, a step down to 0 or below clamps to 0 and hides minus.
			numSelect_ = 0;
			
			// 一つ消費した場合も長押しの場合も長押しをキャンセル
			longTap_ = false;
			longTapCancel_ = true;
			
			minus_.SetActive(false);
		}
		else
		{
			numSelect_ = _nextNum;
		}
		
		//チュートリアル用
		if (tutorialActionDelegate_ != null)
		{
			// In the tutorial the count is capped at the smaller of volume_ and TutorialSelectNum.
			// For example, with volume_ 10, the fourth plus sets the count to 4 and invokes the
			// delegate. A further tap returns to 4 and invokes it again.
			if(numSelect_ >= volume_ || numSelect_ >= TutorialSelectNum)
			{
				// 一つ消費した場合も長押しの場合も長押しをキャンセル
				if (volume_ < TutorialSelectNum)
				{
					numSelect_ = volume_;
				}
				else
				{
					numSelect_ = TutorialSelectNum;
				}
				
				tutorialActionDelegate_.Invoke();
				longTap_ = false;
				longTapCancel_ = true;
			}
		}
		
		for (int iCnt = 0; iCnt < cmpMaterialPowerItem_.Count; iCnt++)
		{
			if (materialData_ != null)
			{
				// Each row shows the gain for the current count: numSelect_ times that item's
				// power for the row's id. With 3 selected and a power of 2, the row receives 6.
				cmpMaterialPowerItem_[iCnt].Renewal(numSelect_ * materialData_.materialData.master_.power_[cmpMaterialPowerItem_[iCnt].powerId]);
			}
			if (fitmentData_ != null)
			{
				cmpMaterialPowerItem_[iCnt].Renewal(numSelect_ * fitmentData_.master_.power_[cmpMaterialPowerItem_[iCnt].powerId]);
			}
		}
		
		label_materialNum_.text = numSelect_.ToString();
		
		float acquisitionP = MasterGameParameter.GetParameter(GameParameter.CA_ability_acquisition_cost); 
		
		// The game parameter is cast to int before multiplying, so fractions are dropped. For
		// example, 3 items × 100 gold × (int)1.5 gives 300.
		SetCost(numSelect_ * oneGold_ * (int)acquisitionP);
		
	}
		
	/// <summary>
	/// 押したボタンから、カウント増減を実行.
	/// </summary>
	/// <returns>The button.</returns>
	/// <param name="_obj">_object.</param>
	public void TapButton(GameObject _obj)
	{
		//選択時のＳＥ再生
		Singleton<SoundManager>.instance.Play(SoundType.SE, CmpSEButton.GetSeName(ButtonSeType.SELECT), 1.0f);
		
		// This is reset before the step, so it ends up true only if SetNumSelect hit a limit on
		// this tap.
		longTapCancel_ = false;
		
		// プラス判定.
		if (_obj.name == "Plus")
		{
			SetNumSelect(numSelect_ + 1);
		}
		else
		{
			SetNumSelect(numSelect_ - 1);
		}
		
		// Remembered so that LongTap in Update repeats the step in the same direction.
		tapObject_ = _obj;
		
		// 一つ消費した場合は長押しキャンセル
		if (longTapCancel_ == false)
		{
			// 長押し検索.
			longTap_ = true;
		}
		
		// タイマーの開始.
		timer_.SetTime();
	}
	
	/// <summary>
	/// 長押し操作可能ボタン判定.
	/// </summary>
	/// <returns>The tap.</returns>
	/// <param name="_obj">_object.</param>
	public void LongTap(GameObject _obj)
	{
		//===========================長押し処理===========================
		if (timer_.CheckPassageSeconds(0.5))
		{
			// Any object not named "Plus" counts as minus. timer_ is not reset here, so once 0.5
			// seconds have passed since TapButton, a step is taken on each Update until release, a
			// limit, or a cancel.
			if (_obj.name == "Plus")
			{
				SetNumSelect(numSelect_ + 1);
			}
			else
			{
				SetNumSelect(numSelect_ - 1);
			}
		}
	}
	
	//サーバー通信を直前でUnload処理入れてると止まるバグが発生するためここでコネクター呼び出します
	public IEnumerator _ConvertMaterial()
	{
		yield return 0;
		
		//===========================決定ボタン処理===========================
		cmpBaseMain_.ShowLoadingDialog();
		
		if (materialData_ != null)
		{
			// The material branch takes priority. The fitment request is only sent when no
			// material is set. Both send the current count through the numSelect property.
			Singleton<API.Connector>.instance.ConvertMaterial(
			delegate(API.Response _res)
			{
				// ローディングウィンドウを削除.
				cmpBaseMain_.DismissLoadingDialgog(null);
				if (_res.isSuccess())
				{
					// The local gold is lowered by the amount the server reports, not by cost_.
					cmpBaseMain_.SetMyGold(cmpBaseMain_.myGold - _res.json_.GetInt ("cost_gold"));
					Result(_res);
				}
				else
				{
					cmpBaseMain_.notTouchPanel_.SetActive(false);
					int errcode = 0;
					if(_res.resultInfo_!=null)errcode = _res.resultInfo_.err_code_;
					// For this one error code the required cost is shown and the window closes.
					// Any other error goes to the generic error dialog.
					if (errcode == 7013)
					{
						//金の不足
						cmpBaseMain_.CreateErrorWindow(cost_);
						TapNoButton();
					}
					else
					{
						// エラー表示.
						Singleton<API.Connector>.instance.LaunchError(
							_res, 
							GameObject.Find ("UI Root"), 
							delegate(Dialog.DialogButtonType _type)
							{
								// Choosing the positive button reruns the whole coroutine,
								// including the loading dialog.
								if (_type == Dialog.DialogButtonType.Positive)	
								{
									// リトライする場合は再リクエスト.
									StartCoroutine(_ConvertMaterial());
								}
							},
							false
						);
					}
				}
			}, materialData_.materialData, numSelect);
		}
		else if (fitmentData_ != null)
		{
			Singleton<API.Connector>.instance.ConvertMaterial(
			delegate(API.Response _res)
			{
				// ローディングウィンドウを削除.
				cmpBaseMain_.DismissLoadingDialgog(null);
				if (_res.isSuccess())
				{
					// Same handling as the material branch, but the request carries fitmentData_.
					cmpBaseMain_.SetMyGold(cmpBaseMain_.myGold - _res.json_.GetInt ("cost_gold"));
					Result(_res);
				}
				else
				{
					cmpBaseMain_.notTouchPanel_.SetActive(false);
					int errcode = 0;
					if(_res.resultInfo_!=null)errcode = _res.resultInfo_.err_code_;
					if (errcode == 7013)
					{
						//金の不足
						cmpBaseMain_.CreateErrorWindow(cost_);
						this.TapNoButton();
					}
					else
					{
						// エラー表示.
						Singleton<API.Connector>.instance.LaunchError(
							_res, 
							GameObject.Find ("UI Root"), 
							delegate(Dialog.DialogButtonType _type)
							{
								if (_type == Dialog.DialogButtonType.Positive)	
								{
									// リトライする場合は再リクエスト.
									StartCoroutine(_ConvertMaterial());
								}
							},
							false
						);
					}
				}
			}, fitmentData_, numSelect);
		}
	}
	
	/// <summary>
	/// 学習終了後の処理
	/// </summary>
	private void Result (API.Response _res)
	{
		// サーバーから持ってきた持っているステータス情報を更新.
		Dictionary<int,int> myNewPower = _res.ReadMaterialPowers();
		// myPower_ refers to the dictionary passed into SetData, so these updates are also visible
		// to the caller.
		foreach (int key in myNewPower.Keys)
		{
			myPower_[key] = myNewPower[key];
		}
		
		//Abilityの結果が存在するなら
		AllInOnePartyAbilityData[] abilityData = AllInOnePartyAbilityData.Parse(_res.json_.GetIntArray("learn_ability_id_list"));
		// When abilities were learned, tutorial progress waits until the result window finishes.
		// Otherwise it is reported at once.
		if (abilityData != null && abilityData.Length > 0)
		{
			objResultWindow_.SetData(abilityData, false);
			
			objResultWindow_.finishedDelegate_ = () =>
			{
				if (tutorialActionDelegate_ != null)
				{
					tutorialActionDelegate_.Invoke();
					// サーバーから持ってこないで不正チュートリアル判定の処理用
					cmpBaseMain_.TutorialStatusNoApiUpdate();
				}
			};
		}
		else
		{
			// 既にレベルがＭＡＸなのでなにも引っかからない場合
			if (tutorialActionDelegate_ != null)
			{
				tutorialActionDelegate_.Invoke();
			}
		}
		
		//所持素材数を更新
		int value = 0;
		// The remaining count is the list label's number minus the amount consumed. For example,
		// "10" with 3 consumed gives 7. If the label does not parse, volume_ is left unchanged.
		if (int.TryParse(label_selectItemValue_.text, out value))
		{
			volume_ = value - numSelect_;
			label_itemVolume_.text = volume_ + string.Empty; 
		}
		
		// 一覧の所持アイテム表記を変更.
		GameObject obj = GameObject.Find("RootObject/Script");
		CmpAbilityLearningSceneMain cmpMaterialMain = obj.GetComponent<CmpAbilityLearningSceneMain>();
		CmpAbilityLearningFitmentSceneMain cmpFitmentMain = obj.GetComponent<CmpAbilityLearningFitmentSceneMain>();
		
		if (cmpMaterialMain != null)
		{
			// The id is captured before the reload because materialData_ is replaced inside the
			// callback.
			int oldItemId = materialData_.materialData.master_.id_;
			StartCoroutine(cmpMaterialMain._LoadMaterialData(
				delegate(int[] _getAbility)
				{
					// When none remain, the old references are kept, and the window closes at the
					// end of this method.
					if (volume_ != 0)
					{
						materialData_ = cmpMaterialMain.GetMaterialItem(oldItemId);
						label_selectItemValue_ = materialData_.value_;
					}
				}, true, false));
		}
		else if (cmpFitmentMain != null)
		{
			int oldItemId = fitmentData_.master_.id_;
			StartCoroutine(cmpFitmentMain._LoadFitmentsData(
				delegate()
				{
					if (volume_ != 0)
					{
						CmpAbilityLearningFitmentItem fitmentItem = cmpFitmentMain.GetFitmentItem(oldItemId);
						fitmentData_ = fitmentItem.data;
						label_selectItemValue_ = fitmentItem.value_;
					}
				}, true));
		}
		
		// 変化した数値情報を初期化
		SetNumSelect(0);
		
		//プラスマイナスボタンのアクティブ初期化
		plus_.SetActive(true);
		// Plus is shown again even though the new volume_ may equal the reset count.
		minus_.SetActive(false);
		
		for (int iCnt = 0; iCnt < cmpMaterialPowerItem_.Count; iCnt++)
		{
			int powerId = cmpMaterialPowerItem_[iCnt].powerId;
			// The rows are rebuilt from the updated owned powers, so their base values include
			// this conversion.
			cmpMaterialPowerItem_[iCnt].SetData(powerId,myPower_[powerId]);
		}
		
		//素材が０個になった場合、閉じる
		if (volume_ == 0)
		{
			// With nothing left to consume the dialog closes itself.
			TapNoButton();
		}
	}
	
	/// <summary>
	/// 素材の付与がＭＡＸまで行った場合、長押しをキャンセル.
	/// </summary>
	public void MaxSelectPower()
	{
		// During the tutorial a row reaching its limit does not stop the long press. The tutorial
		// cap in SetNumSelect handles that instead.
		if (tutorialActionDelegate_ != null)
		{
			return;
		}
		
		longTap_ = false;
		longTapCancel_ = true;
	}
	
	/// <summary>
	/// ボタンを押した場合はウィンドウを消去するコールバックを追加する
	/// </summary>
	public void TapNoButton()
	{
		// Closing is refused while the conversion animation runs, because Update will still start
		// the request.
		if (productionFlag_ == false)
		{
			closeFinishDelegate_ = () =>
			{
				// ステータスアイテム削除.
				for (int iCnt = 0; iCnt < cmpMaterialPowerItem_.Count; iCnt++)
				{
					Destroy(cmpMaterialPowerItem_[iCnt].gameObject);
				} 
				cmpMaterialPowerItem_.Clear();
				CmpTouchManager.SetTouchable(true);
				// Only deactivated, not destroyed, so the same window can be filled again by
				// SetData.
				this.gameObject.SetActive(false);
			};
			
			Close();
		}
	}
	
	/// <summary>
	/// 金が十分ならば処理を行う
	/// </summary>
	public void TapYesButton()
	{
		
		// Nothing happens when no items are selected.
		if (numSelect_ != 0)
		{
			//金が足りない場合は通知し、素材を消費しない
			if (cmpBaseMain_.myGold < cost_)
			{
				//ゴールドが足らない場合表示して戻す
				cmpBaseMain_.OpenGoldLackWindow(cost_);
			}
			else if (productionFlag_ == false)
			{
				// Input is blocked until Update finishes the animation and hides this panel.
				cmpBaseMain_.notTouchPanel_.SetActive(true);
				//演出開始
				StartResultWindow();
			}
		}
	}
	
	/// <summary>
	/// 選んだ素材の値段を表記する
	/// </summary>
	public void SetCost(int _cost)
	{
		cost_ = _cost;
		label_cost_.text = string.Empty + _cost;

		//金額が0の場合はボタンのコライダーをオフ
		if (_cost == 0)
		{
			// A zero cost grays out the decide button. Its collider is not changed by this path.
			ChangeColliderLearningButton(false);
		}
		else
		{
			ChangeColliderLearningButton(true);
		}
	}
	
	/// <summary>
	/// 最低１つ以上素材が選ばれている場合 … true
	/// 素材が０の場合 … false
	/// </summary>
	public void ChangeColliderLearningButton(bool _on)
	{
		ChangeColliderLearningButton(_on, "消費する");
	}

	/// <summary>
	/// 最低１つ以上素材が選ばれている場合 … true
	/// 素材が０の場合 … false
	/// </summary>
	public void ChangeColliderLearningButton(bool _on, string _buttonMessage)
	{
		if (_on)
		{
			sprite_learningButton_.color = Color.white;
		}
		else
		{
			sprite_learningButton_.color = Color.gray;
		}
		
		// Copying the tint into the UIButton's default colour keeps NGUI from restoring the
		// previous tint after hover or press.
		uiButton_learningButton_.defaultColor = sprite_learningButton_.color;
		label_learningButton_.text = _buttonMessage;
	}

	/// <summary>
	/// 結果ウインドウの開始
	/// </summary>
	public void StartResultWindow()
	{
		if (numSelect_ > 0)
		{
			// 演出の終了時間を取得
			second_ = 0f;
			for (int iCnt = 0; iCnt < cmpMaterialPowerItem_.Count; iCnt++)
			{
				// The wait is the longest row animation plus half a second. For example, rows
				// taking 1.2 and 2.0 seconds give a wait of 2.5 seconds.
				float ftSecond = cmpMaterialPowerItem_[iCnt].StartProduction();
				if (ftSecond > second_)
				{
					second_ = ftSecond;
				}
			}
			
			second_ += 0.5f;
			pro_timer.SetTime();
			// The flag is set last so Update only starts checking pro_timer once second_ is final.
			productionFlag_ = true;
		}
	}
	
	/// <summary>
	/// アビリティのレベルアップウィンドウを表示する
	/// </summary>
	/// <returns>アビリティレベルアップウィンドウ</returns>
	public CmpAbilityLearningResultWindow SetAbilityLearningWindow(int[] _ids, System.Action _finisheDelegate)
	{
		// Returns null for null ids or when nothing parses, so callers must check before using the
		// window.
		if (_ids == null)
		{
			return null;
		}
		AllInOnePartyAbilityData[] abilityData = AllInOnePartyAbilityData.Parse(_ids);
		if (abilityData != null && abilityData.Length > 0)
		{
			objResultWindow_.SetData(abilityData, true);
			
			objResultWindow_.finishedDelegate_ = () =>
			{
				if (_finisheDelegate != null)
				{
					_finisheDelegate();
				}
			};
			
			return objResultWindow_;
		}
		
		return null;
	}

	/// <summary>
	/// ボタン解放
	/// </summary>
	public void ReleaseButton()
	{
		//キャンセル処理が効かないようにfalseだけ.
		longTap_ = false;
	}

	/// <summary>
	/// selectCountの取得
	/// </summary>
	public int numSelect
	{
		// This is the value sent with the conversion request in _ConvertMaterial.
		get
		{
			return numSelect_;
		}
		
	}
}
