using UnityEngine;
using System.Collections;

/// <summary>
/// 結果画面
/// </summary>
public class CmpHuntingEndlessResultSceneMain : CmpBaseScene 
{
	/// <summary>
	/// フェーズ
	/// </summary>
	public enum State
	{
		/// <summary> ロード中 </summary>
		Loading,
		/// <summary> シーン遷移 </summary>
		SceneFadeOut,
		/// <summary> シーン遷移後初期化 </summary>
		ResultSetup,
		/// <summary> 結果 </summary>
		Result,
		/// <summary> 次シーンへ移動する初期化 </summary>
		GotoSceneSetup,
		/// <summary> 次シーンへ移動 </summary>
		GotoScene,
		/// <summary> 終了 </summary>
		End,
	}

	/// <summary> 受け渡しタグ </summary>
	public static readonly string INTENT_TAG_NEED_DATA		= "Endless_Result_Need_Data";


	/// <summary> エンドレスResultウィンドウ </summary>
	public CmpHuntEndlessResulWindow cmpResultWindow_;

	/// <summary> フェードマネージャ </summary>
	private FadeManager fadeManager_;

	/// <summary> 画面の状態 </summary>
	private State state_;

	/// <summary> 表示に必要なデータ </summary> 
	EndlessResultNeedData				endlessResultNeedData_;

	/// <summary> ロード中 </summary>
	private bool isLoading_;

	#region メソッド

	/// <summary>
	/// デストラクタ
	/// </summary>
	public override void _OnDestroy()
	{
		fadeManager_				= null;
		endlessResultNeedData_		= null;

		// インテントマネージャ
		IntentManager intentManager = Singleton<IntentManager>.instance;
	}

	/// <summary>
	/// Awake
	/// </summary>
	public override void _Awake()
	{
		// フェードマネージャ
		this.fadeManager_ = Singleton<FadeManager>.instance;
		// The result window opens only after this fade-out callback moves the state to
		// ResultSetup.
		this.fadeManager_.SetDelegateSceneFadeOut(this.OnSceneFadeOutFinish);

		this.state_ = State.Loading;
	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	public override void _Start()
	{
		// 結果画面準備
		if (cmpResultWindow_) 
		{
			// 閉じたときのデリゲート
			cmpResultWindow_.closeFinishDelegate_ = OnCloseWindow;
			// Stays hidden until ResultSetup calls Open.
			cmpResultWindow_.gameObject.SetActive(false);
		}

		// 情報入手
		IntentManager.Intent intentRequest = Singleton<IntentManager>.instance.getIntent(IntentManager.INTENT_REQUEST_SCENE);
		if(intentRequest!=null){
			endlessResultNeedData_	= (EndlessResultNeedData)intentRequest.getObject(INTENT_TAG_NEED_DATA);
		}

		// IDからタイトル取得
		string huntinfAreaName = "-";
		// Without data the title stays "-". An unknown area ID falls back to the name of a default
		// SubHuntStage.
		if(endlessResultNeedData_!=null){
			System.Collections.Generic.Dictionary<int, MasterHuntingAreaData> huntAreaMaster = MasterHuntingAreaData.Load();
			if (huntAreaMaster.ContainsKey(endlessResultNeedData_.areaId_) == true){
				huntinfAreaName = huntAreaMaster[endlessResultNeedData_.areaId_].name_;
			}else{
				huntinfAreaName = new HuntingStage.SubHuntStage().name_;
			}
		}

		// リザルト画面の設定
		if(cmpResultWindow_){
			// ステージ名から地下迷宮名を設定
			cmpResultWindow_.SetTitle(huntinfAreaName);
			// Null data is passed through. The window then shows zeros and dashes.
			cmpResultWindow_.SetResultData(endlessResultNeedData_);
		}

		this.Loading();
	}

	/// <summary>
	/// Update is called once per frame
	/// </summary>
	public override void _Update()
	{
		// 状態別処理
		switch (state_)
		{
		// The fade starts only after the _Loading coroutine clears isLoading_, which takes at
		// least one frame.
		case State.Loading:
			// ロード終了
			if (!isLoading_)
			{
				// シーン遷移開始
				this.fadeManager_.SceneFadeOutStart();
				this.state_ = State.SceneFadeOut;
			}
			break;

		case State.ResultSetup:
			// BGM
			this.PlaySceneBGM();
			// 結果表示
			if (cmpResultWindow_) 
			{
				cmpResultWindow_.Open();
			}
			this.state_ = State.Result;
			break;

		case State.Result:
			break;

		// One frame passes here before the scene change.
		case State.GotoSceneSetup:
			this.state_ = State.GotoScene;
			break;

		case State.GotoScene:
			// ステージ選択シーンへ遷移
			this.GotoStageSelectScene ();
			this.state_ = State.End;
			break;

		case State.End:
			break;
		}
	}

	/// <summary>
	/// ロード開始
	/// </summary>
	private void Loading()
	{
		// ロード開始
		this.isLoading_ = true;
		StartCoroutine(this._Loading());
	}

	/// <summary>
	/// ロード処理
	/// </summary>
	private IEnumerator _Loading()
	{
		yield return 0;

		// ロード終了
		this.isLoading_ = false;
	}

	/// <summary>
	/// シーン遷移終了通知
	/// </summary>
	public void OnSceneFadeOutFinish()
	{
		// リザルトを表示する
		this.state_ = State.ResultSetup;
	}

	/// <summary>
	/// シーンをクローズした場合、遷移先へ遷移設定
	/// </summary> 
	public void OnCloseWindow()
	{
		// Closes that happen before the Result state do not start navigation.
		if (this.state_ == State.Result)
		{
			// 閉じるのが許可された状態の場合は、遷移先へ遷移設定
			this.state_ = State.GotoSceneSetup;
		}
	}

	/// <summary>
	/// ステージ選択画面へ遷移
	/// </summary>
	public void GotoStageSelectScene()
	{
		// Without a fade manager nothing happens here, but the state still moves to End.
		if (this.fadeManager_)
		{
			// 戻り先を状態に置く
			IntentManager.Intent backIntent = new IntentManager.Intent();
			// Tells the stage select scene, through the scene request intent, to open with the
			// Dungeon stage type.
			backIntent.putObject(CmpHuntingStageSelectScene.INTENT_TAG_STAGE_TYPE, HuntingStage.STAGE_TYPE.Dungeon);
			Singleton<IntentManager>.instance.putIntent(IntentManager.INTENT_REQUEST_SCENE, backIntent);

			// シーンをフェードアウトする
			this.fadeManager_.sceneFadeOutOptional_ = true;

			// フェードマネージャをよぶ
			this.fadeManager_.LoadLevel("HuntingStageSelectScene");
		}
	}

	#endregion

}
