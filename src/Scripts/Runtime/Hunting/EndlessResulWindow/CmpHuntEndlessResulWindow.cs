using UnityEngine;

/// <summary>
/// エンドレス結果ウィンドウ
/// </summary>
public class CmpHuntEndlessResulWindow : CmpUIWindow 
{
	/// <summary> 到達フロア数（ラベル） <summary>
	public UILabel label_reachingFloorCount_;
	/// <summary> 撃破敵数（ラベル） <summary>
	public UILabel label_enemyKillCount_;
	/// <summary> 他傭兵団数（ラベル） <summary>
	public UILabel label_otherUserCount_;
	/// <summary> 獲得ゴールド（ラベル） <summary>
	public UILabel label_getGold_;
	/// <summary> 獲得経験値（ラベル） <summary>
	public UILabel label_getExp_;
	/// <summary> 他傭兵団数説明（ラベル） <summary>
	public UILabel label_otherUserBase_;
	/// <summary> 到達フロア数NEWマーク（スプライト） <summary>
	public UISprite sprite_new_reachingFloorCount_;
	/// <summary> 撃破敵数NEWマーク（スプライト） <summary>
	public UISprite sprite_new_enemyKillCount_;

	/// <summary> オープンフラグ <summary>
	private bool isOpen_; 

	/// <summary> 他傭兵団数説明文 <summary>
	private readonly string OTHER_USER_BASE_TEXT			= "地下{0}階他傭兵団クリア数:";
	/// <summary> 他傭兵団数文 <summary>
	private readonly string OTHER_USER_COUNT_TEXT			= "{0}人";
	/// <summary> 撃破敵数文 <summary>
	private readonly string ENEMY_KILL_COUNT_TEXT			= "{0}体";
	/// <summary> 到達フロア数説明文 <summary>
	private readonly string REACHING_FLOOR_COUNT_TEXT		= "地下{0}階";
	/// <summary> 見つからない場合の文言（一文字） <summary>
	private readonly string NON_HISTORY_TEXT				= "-";
	/// <summary> フロア数が初めて行く場合の文言 <summary>
	private readonly string REACHING_FLOOR_FIRST_TEXT		= "初到達";

	#region メソッド

	/// <summary>
	/// デストラクタ
	/// </summary>
	protected override void OnDestroy()
	{
		// 親クラスのデストラクトの呼び出し
		base.OnDestroy();

		// 変数のクリア
		label_reachingFloorCount_				= null;
		label_enemyKillCount_					= null;
		label_otherUserCount_					= null;
		label_getGold_							= null;
		label_getExp_							= null;
		label_otherUserBase_					= null;
		sprite_new_reachingFloorCount_			= null;
		sprite_new_enemyKillCount_				= null;
	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start() 
	{
	}

	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update() 
	{
	}

	/// <summary>
	/// 開始時呼び出し
	/// </summary>
	protected override void OpenSetup()
	{
		// 親クラスのオープン準備を呼ぶ
		base.OpenSetup();

		// 初期化
		this.Initialize();
	}

	/// <summary>
	/// アニメーションが無い場合呼び出し
	/// </summary>
	protected override void ViewSetup()
	{
		// 親クラスのViewの設定を呼ぶ
		base.ViewSetup();

		// 開く
		this.isOpen_	= true;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Initialize()
	{
		// 各種フラグ初期化
		this.isOpen_	= false;
	}

	/// <summary>
	/// 結果データをセットする
	/// </summary>
	public void SetResultData( EndlessResultNeedData _needData )
	{
		// 情報が見つからない場合用フラグ
		bool newFloor	= false;
		bool newKill	= false;
		// 情報
		int reachingFloorCount	= 0;
		int enemyKillCount		= 0;
		int getGold				= 0;
		int getExp				= 0;
		int floorUserCount		= 0;
		
		// 情報があれば取得
		if(_needData != null){
			reachingFloorCount	= _needData.reachingFloorCount_;
			enemyKillCount		= _needData.enemyKillCount_;
			floorUserCount		= _needData.otherUserCount_;
			getGold				= _needData.gold_;
			getExp				= _needData.exp_;

			// NEWフロア数かどうか
			newFloor = reachingFloorCount > _needData.maxFloorOld_; 
			// NEW撃破敵数かどうか
			newKill  = enemyKillCount > _needData.maxEnemyScoreOld_; 
		}

		// Textの設定
		// 到達フロア数（ラベル）
		if(label_reachingFloorCount_){
			// Zero floors is shown as "-" rather than 0.
			string viewStr = (reachingFloorCount==0)? NON_HISTORY_TEXT : string.Empty + reachingFloorCount;
			label_reachingFloorCount_.text = string.Format (REACHING_FLOOR_COUNT_TEXT, viewStr);
		}
		// 撃破敵数（ラベル）
		if(label_enemyKillCount_){
			string viewStr = (enemyKillCount==0)? NON_HISTORY_TEXT : ""  + enemyKillCount;
			label_enemyKillCount_.text = string.Format (ENEMY_KILL_COUNT_TEXT, viewStr);
		}
		// 他傭兵団数（ラベル）
		if(label_otherUserCount_){
			string viewStr = string.Empty;
			// 他の人の記録が０人の場合
			if(floorUserCount==0){
				// ただし一人もクリアしていない面であれば"-"
				// しかし未踏破の階層に来ていたら"初到達"に変更
				if(reachingFloorCount==0){
					viewStr = string.Format (OTHER_USER_COUNT_TEXT, NON_HISTORY_TEXT);
				}else{
					viewStr = REACHING_FLOOR_FIRST_TEXT;
				}
			}else{
				viewStr = string.Format (OTHER_USER_COUNT_TEXT, floorUserCount);
			}
			label_otherUserCount_.text = viewStr;
		}
		// 獲得ゴールド（ラベル）
		if(label_getGold_){
			// Gold and exp show 0 as a number, unlike the counts above.
			label_getGold_.text = string.Empty + getGold;
		}
		// 獲得経験値（ラベル）
		if(label_getExp_){
			label_getExp_.text = string.Empty + getExp;
		}
		// 他傭兵団数の説明（ラベル）
		if(label_otherUserBase_){
			string viewStr = (reachingFloorCount==0)? NON_HISTORY_TEXT : string.Empty + reachingFloorCount;
			label_otherUserBase_.text = string.Format (OTHER_USER_BASE_TEXT, viewStr);
		}

		// NEWスプライトの設定
		// 到達フロア数（スプライト）
		if(sprite_new_reachingFloorCount_){
			sprite_new_reachingFloorCount_.enabled = newFloor;
			// テキストサイズに応じて 表示位置変更
			if(label_reachingFloorCount_ && newFloor){
				Vector2 newTextSize = CmpAdventureMainWindowText.GetTextSize(label_reachingFloorCount_.text, label_reachingFloorCount_.fontSize, null);
				Vector3 newPos = sprite_new_reachingFloorCount_.transform.localPosition;
				newPos.x = newTextSize.x;
				sprite_new_reachingFloorCount_.transform.localPosition = newPos;
			}
		}
		// 撃破敵数（スプライト）
		if(sprite_new_enemyKillCount_){
			sprite_new_enemyKillCount_.enabled = newKill;
			// テキストサイズに応じて 表示位置変更
			if(label_enemyKillCount_ && newKill){
				Vector2 newTextSize = CmpAdventureMainWindowText.GetTextSize(label_enemyKillCount_.text, label_enemyKillCount_.fontSize, null);
				Vector3 newPos = sprite_new_enemyKillCount_.transform.localPosition;
				newPos.x = newTextSize.x;
				sprite_new_enemyKillCount_.transform.localPosition = newPos;
			}
		}
	}

	/// <summary>
	/// 完了ボタンを押下時
	/// </summary>
	public void OnClickCompletionButton()
	{
		// 表示済み
		if(isOpen_)
		{
			// 画面を閉じる
			this.Close();
		}
	}

	#endregion
}
