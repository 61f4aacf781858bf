/*
 * Runs the ability learning scene's material list. Once the base scene reports that its start has
 * ended, it fetches the player's materials, builds a scrollable list of owned ones and opens a
 * result window for any abilities reported as learned. Selecting an item and tapping confirm pass
 * the chosen material to the base scene's execution window. In the matching tutorial state, a step
 * machine in tutorialScene_ limits input to one highlighted material and button and plays scenario
 * views. It advances by adding one to the enum whenever a step's callback fires, so the enum order
 * is the step order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AdventureScenarioView;

public class CmpAbilityLearningSceneMain : MonoBehaviour
{
	public delegate void LoadEnd();

	/// <summary>
	/// Has no initializer, so it is 0 and the first listed material becomes the tutorial target.
	/// </summary>
	public static readonly int tutorial_selectItemIndex;

	public static readonly int tutorial_setFormationPos = 5;

	public CmpFooterMenu cmpFooter_;

	List<CmpMaterialItem> allMaterialItem_;

	CmpMaterialItem selectMaterial_;

	public GameObject objTutorial_;

	private GameObject objTutorial_select_;

	private GameObject objTutorial_enter_;

	//上のスクロールビューコンポーネント
	private UIDragScrollView dragScrollView_;

	private BoxCollider fitmentChangeButton_;

	private BoxCollider enterButton_;

	bool tutorialFlag_ = false;
	
	enum TutorialScene
	{
		Scenario0,       // 宇治松さんの説明開始のシナリオ.
		MaterialTap,       // マテリアルのタブアシスト
		EnterTap,       // エンターボタンのタブアシスト
		Scenario1,       // 宇治松さんの説明シナリオ
		
		PlusTap,       // プラスボタンのタブアシスト
		CostTap,       // コストのタブアシスト
		Learning,       // ラーニングまで

		Scenario2,      // 宇治松さんの説明シナリオ
		End,
	};

	private TutorialScene tutorialScene_;
	
	private CmpMaterialItem tutorialMateriaItem_ = null;

	CmpAbilityLearningBaseSceneMain cmpBaseMain_;

	public void Awake()
	{
		cmpBaseMain_ = GetComponent<CmpAbilityLearningBaseSceneMain>();
		// All setup waits for the base scene to call this delegate; the item list is created here,
		// so loading must not run before it.
		cmpBaseMain_.startEndedDelegate_ = delegate(){
			CmpTouchManager.SetTouchable( true );

			// マテリアルスクロールリストにマテリアルのデータを入れる.
			allMaterialItem_ = new List<CmpMaterialItem>();

			if( Singleton<UserDataManager>.instance.IsTutorial() && Singleton<UserDataManager>.instance.tutorial.State == TutorialState.State_7 )
			{
				// チュートリアル開始.
				tutorialFlag_ = true;
			}

			StartCoroutine( _LoadMaterialData() );
        };
    }

	public void OnDestroy()
	{
		if( allMaterialItem_ != null )
		{
			allMaterialItem_.Clear();
			allMaterialItem_ = null;
 		}
	}

	// Use this for initialization
	public void Start()
	{
	}

	//マテリアル所持データの取得
	private IEnumerator _LoadMaterialData()
	{
		yield return StartCoroutine( _LoadMaterialData( delegate( int[] _getAbility ) {
			
			CmpAbilityLearningResultWindow cmpResult = null;
			
			// A result window is created only when the response listed learned abilities.
			if( _getAbility != null && _getAbility.Length > 0  ) 
			{
				cmpResult = cmpBaseMain_.objExeWindow_.SetAbilityLearningWindow( _getAbility, null );
			}

			// フェードアウト開始
			Singleton <FadeManager>.instance.SceneFadeOutStart();
			
			// チュートリアル中なら
			if(tutorialFlag_)
			{
				// チュートリアル開始
				StartTutorial();
			}
			// 違う時チュートリアル終了の時ラーニング出す 
			else
			{
				// In the tutorial this is skipped; otherwise StartOpenGage runs on the result
				// window once the scene fade-out finishes.
				Singleton <FadeManager>.instance.SetDelegateSceneFadeOut(
					delegate()
					{
						if( cmpResult != null ) 
						{
							cmpResult.StartOpenGage();
						}
					}
				);
			}
		},
		true,true ) );
	}

	/// <summary>
	/// The loading flag shows the dialog. The ability check flag reads learn_ability_id_list from
	/// the response and also makes a failure show the forced error view.
	/// </summary>
	public IEnumerator _LoadMaterialData( System.Action<int[]> _load, bool _loading,bool _addAbilityCheck )
	{
        if( _loading )
        {
			cmpBaseMain_.ShowLoadingDialog();
		}

		yield return 0;

		{
			UIGrid grid = cmpBaseMain_.objScrollView_.GetComponentInChildren<UIGrid>();

			// Items from an earlier load are destroyed before the request, so a retry rebuilds the
			// list from scratch.
			for(int i=0;i<allMaterialItem_.Count;++i)
			{
				Destroy(allMaterialItem_[i].gameObject);
			}
			allMaterialItem_.Clear();

			yield return 0;

			Singleton<API.Connector>.instance.GetMaterials( delegate(API.Response _res ){
				
				cmpBaseMain_.DismissLoadingDialgog( null );
				
				if( _res.isSuccess() )
				{
					AllInOneMaterialData[] materialData = AllInOneMaterialData.Parse( _res.ReadMaterials(true) );

					ArrayList materialList = new ArrayList();

					for(int i = 0;i < materialData.Length;++i)
					{
						try {
							//所持数が1以上の場合のみ、ラーニングのマテリアルとして扱う.
							if( materialData[i].volume_ > 0 )
							{
								materialList.Add(materialData[i]);
							}
						}catch(System.Exception)
						{
						}
					}

					AllInOneMaterialData[] setMaterialData = CommonUtility.ListToArray<AllInOneMaterialData>(materialList);

					// 要素が0なら
					if( setMaterialData == null || setMaterialData.Length <= 0 )
					{
						cmpBaseMain_.objNull_.SetActive( true );
					}
					else
					{
						// データをセットしていく
						for(int i = 0;i < setMaterialData.Length;++i)
						{
							GameObject i_object = NGUITools.AddChild(grid.gameObject, cmpBaseMain_.preItem_);
							CmpMaterialItem cmpItem_ = i_object.GetComponent<CmpMaterialItem>();
							cmpItem_.SetData( setMaterialData[i], cmpBaseMain_.materialAtlas );

							// With the index at 0, the first item is remembered as the target;
							// StartTutorial reads its position, so the tutorial relies on at least
							// one item being listed.
							if( i == tutorial_selectItemIndex )
							{
								tutorialMateriaItem_ = cmpItem_;
							}

							if( tutorialFlag_ )
							{
								// During the tutorial items are detached from the scroll view, so
								// dragging them does not move the list.
								cmpItem_.dragScrollView_.scrollView = null;
							}

							allMaterialItem_.Add(cmpItem_);
						}
					}

					grid.Reposition();

					materialList.Clear();
					materialList = null;

					int[] addAbilityList = null;
					
					if( _addAbilityCheck ) 
					{
						// Read only when the ability check flag is set; otherwise the callback
						// receives null.
						string getAbility = "learn_ability_id_list";
						if( _res.json_.IsKey(getAbility) ) 
						{
							addAbilityList = _res.json_.GetIntArray( "learn_ability_id_list" );
						}
					}

					if( _load != null )
					{
						_load(addAbilityList);
					}													
				}
				else
				{
					//初回APIで失敗したとき
					if( _addAbilityCheck )
					{
						StartCoroutine( FirstConnectErrorView() );
					}

					Singleton<API.Connector>.instance.LaunchError( _res , GameObject.Find("UI Root") ,delegate( Dialog.DialogButtonType _type ){
						
						if( _type == Dialog.DialogButtonType.Positive )
						{
							// A positive answer retries the whole load with the dialog and the
							// same flags; other answers leave the list empty.
							StartCoroutine( _LoadMaterialData(_load,true,_addAbilityCheck) );
						}						
					}, false);
				}
			},_addAbilityCheck);
		}
	}

	/// <summary>
	/// ネットワークエラーViewを出すための強制遷移処理
	/// </summary>
	/// <returns>The connect error view.</returns>
	IEnumerator FirstConnectErrorView()
	{
		yield return 0;
		
		// Waits one frame, then uses a scene fade-out when the fade manager is in scene mode and a
		// plain fade-out otherwise.
		if( Singleton <FadeManager>.instance.type_ == FadeManager.Type.Scene )
		{
			Singleton <FadeManager>.instance.SceneFadeOutStart();
		}
		else
		{
			Singleton <FadeManager>.instance.FadeStart( FadeManager.Type.FadeOut );
		}
	}

	// Update is called once per frame
	public void Update()
	{
	}


	public void SetSelectMaterial(CmpMaterialItem _item)
	{
		// ロック中なら
		if(_item.IsLock())
			return;

		// Outside the tutorial any unlocked item can be selected; inside it, only the target
		// material and only during the MaterialTap step.
		if( tutorialFlag_==false ||
		   (tutorialFlag_==true && tutorialScene_==TutorialScene.MaterialTap &&
		   _item.materialData.master_.id_==tutorialMateriaItem_.materialData.master_.id_))
		{
			if(selectMaterial_ != null)
			{
				// The previous selection gets its normal frame back and the new one the
				// highlighted frame.
				selectMaterial_.GetComponent<UISprite>().spriteName = "upb_window_black3";
			}

			selectMaterial_ = _item;
			_item.GetComponent<UISprite>().spriteName = "av_frame_001";

			if(tutorialFlag_)
			{
				// In the tutorial the chosen item's collider goes and the step moves on to
				// EnterTap.
				_item.GetComponent<BoxCollider>().Destroy();
				tutorialScene_ = tutorialScene_ + 1;
				SetTutorialScene();
			}
		}
	}

	public void StartTutorial()
	{
		tutorialFlag_ = true;

		// Objects are found by fixed names and hierarchy paths, so renaming them breaks the
		// tutorial.
		objTutorial_select_		= objTutorial_.transform.FindChild("Select").gameObject;
		objTutorial_enter_		= objTutorial_.transform.FindChild("Enter").gameObject;

		//自分のビュー内のスクロールビューを探して
		//自分のスクロールを切る
		dragScrollView_			= GameObject.Find("UI Root/MaterialScrollView/draggable").GetComponent<UIDragScrollView>();

		//押せない
		fitmentChangeButton_	= GameObject.Find("UI Root/AbilityLearningPanel/Button/ChangeButton").GetComponent<BoxCollider>();

		//押せない
		enterButton_			= GameObject.Find("UI Root/AbilityLearningPanel/Button/GoUnitStrengthenButton").GetComponent<BoxCollider>();

		objTutorial_select_.transform.position = tutorialMateriaItem_.transform.position;

		tutorialScene_			= TutorialScene.Scenario0;
		SetTutorialScene();
	}

	private void CreateTutorialAdv()
	{
		//シナリオ起動
		string ScenarioID = "9013";
		
		// Scenario0 uses 9013, Scenario1 9014 and Scenario2 9015; when the scenario ends, the next
		// step is entered.
		if(tutorialScene_ == TutorialScene.Scenario1)
		{
			ScenarioID = "9014";
		}
		else if(tutorialScene_ == TutorialScene.Scenario2)
		{
			ScenarioID = "9015";
		}

		CmpAdventureMain cmpAdventureMain = AdventureCall.CallAdventure( GameObject.Find("UI Root") ,  ScenarioID , cmpBaseMain_ );
		
		cmpAdventureMain.endDelegate_ = delegate(){
			tutorialScene_ = tutorialScene_ + 1;
			SetTutorialScene();
		};
	}

	private void SetTutorialScene()
	{
		switch(tutorialScene_)
		{
			// 宇治松さんメッセージ情報.
			case TutorialScene.Scenario0:
			case TutorialScene.Scenario1:
			case TutorialScene.Scenario2:
				{
					CreateTutorialAdv();
				}
				break;
				
				
			// Only the target item stays usable: list dragging and both buttons are disabled and
			// the pointer is shown.
			case TutorialScene.MaterialTap:
				{
					if(tutorialMateriaItem_ != null)
						tutorialMateriaItem_.dragScrollView_.scrollView = null;

					objTutorial_select_.SetActive(true);
					dragScrollView_.enabled = false;

					fitmentChangeButton_.enabled = false;
					enterButton_.enabled = false;
				}
				break;

			case TutorialScene.EnterTap:
				{
					objTutorial_select_.SetActive(false);
					objTutorial_enter_.SetActive(true);

					// Only the confirm button is enabled again; TapSelectEnd then moves on to
					// Scenario1.
					enterButton_.enabled = true;
				}
				break;

			case TutorialScene.PlusTap:
				{
					objTutorial_.SetActive(false);
					
					//スクロールを動かせるようにしておく
					cmpBaseMain_.objExeWindow_.SetTutorial( delegate()
					{
						tutorialScene_ = tutorialScene_ + 1;
						SetTutorialScene();
					});
					
					cmpBaseMain_.objExeWindow_.SetTutorial_enter(false);

					cmpBaseMain_.objExeWindow_.SetTutorial_Select_(true);
				}
				break;

			case TutorialScene.CostTap:
				{
					cmpBaseMain_.objExeWindow_.SetTutorial_enter(true);
					cmpBaseMain_.objExeWindow_.SetTutorial_Select_(false);
				}
				break;

			// Learning sets nothing itself and waits for a later advance.
			case TutorialScene.Learning:
				{
				}
				break;

			// End hands control to the base scene.
			case TutorialScene.End:
				{
					// 次のシーンに遷移.
					cmpBaseMain_.TutorialNextScene();
				}
				break;
		}
	}

	public void TapSelectEnd()
	{
		if(selectMaterial_ != null)
		{
			// Without a selection nothing happens; the execution window is filled only after the
			// power table arrives, and only then does the tutorial move on.
			StartCoroutine(cmpBaseMain_._GetPlayerMaterialPower(
				delegate(Dictionary<int,int> _power ){
					cmpBaseMain_.objExeWindow_.SetData(selectMaterial_ , cmpBaseMain_ ,_power , selectMaterial_.value_ , cmpBaseMain_.materialAtlas );

					if(tutorialFlag_)
					{
						tutorialScene_ = tutorialScene_+1;
						SetTutorialScene();
					}
				}
			));
		}
	}

	/// <summary>
	/// Linear search by master id; returns the first match, or null when nothing matches or the
	/// list is empty.
	/// </summary>
	public CmpMaterialItem GetMaterialItem(int _id)
	{
		CmpMaterialItem item = null;

		// データをセットしていく
		for(int i = 0;i < allMaterialItem_.Count;++i)
		{
			AllInOneMaterialData materialData_ = allMaterialItem_[i].materialData;

			if(materialData_.master_.id_ == _id)
			{
				return allMaterialItem_[i];
			}
		}

		return item;
	}

	/// <summary>
	/// 戻るボタンタップ時のイベント
	/// </summary>
	public void TapBackButton()
	{
		Singleton <FadeManager>.instance.LoadLevel("AbilityTopScene");
	}

	/// <summary>
	/// 装備変更ボタン
	/// </summary>
	public void TapChangeButton()
	{
		Singleton <FadeManager>.instance.LoadLevel("AbilityLearningFitmentScene");
	}
}
