/*
 * Shows an info window for one material power. SetData parks the window off-screen and starts a
 * chain of loads: the player's power values, the ability icon bundle, owned abilities, owned
 * materials, owned fitments and the material icon atlas. Each step starts the next from its
 * callback and stores its result in a field. Only after every field is filled do the bar, the
 * ability list (SetAbilityData) and the material list (SetItem) get built; then the window moves
 * back on-screen and opens. Tapping an owned material or fitment item in the list loads its scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CmpMaterialPowerInfoWindow : CmpUIWindow ,CmpMaterialDelegate{
	/// <summary>調合素材</summary>
	private AllInOneFitmentData[] myFitment_;
	/// <summary>素材</summary>
	private AllInOneMaterialData[] myMaterial_;
	/// <summary>獲得アビリティ</summary>
	private AllInOnePartyAbilityData[] myAbility_;
	/// <summary>プレイヤーの素材パワー情報戻り値</summary>
	private Dictionary<int,int> playerMaterialPower_;
	
	/// <summary>素材パワーItem</summary>
	public GameObject preMaterialPowerItem_;
	/// <summary>アビリティステートItem</summary>
	public GameObject preAbilityStateItem_;

	/// <summary>バーの最大長さサイズ</summary>
	private float barWidth_ = 505f;

	/// <summary>
	/// Found under "RootObject/Script" in _LoadStart; every loader uses it to show and dismiss the
	/// loading dialog.
	/// </summary>
	private CmpBaseScene cmpBase_;

	/// <summary>アビリティアイコンアセット</summary>
	private SpriteAsset abilityIconAssets_;
	/// <summary>素材アイコンアトラス</summary>
	private UIAtlas atlas_;
	/// <summary>素材パワーID</summary>
	private int powerID_;

	/// <summary>
	/// Continuation type for the load chain; each loader calls it only after its request succeeds.
	/// </summary>
	public delegate void LoadEnd();

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetData( int _powerId)
	{
		// Stored first because every later step reads powerID_ to pick the bar value, the
		// abilities and the materials.
		powerID_ = _powerId;
		// オブジェクトを非表示状態にしておく
		transform.localPosition = new Vector3 ( 0f, 1000f, 0f );
		// 情報ロード後にOpenする
		StartCoroutine(_LoadStart(()=>{
			// Runs only after the whole chain has filled the lists, so the window never opens half
			// built.
			transform.localPosition = new Vector3 ( 0f, 0f, 0f );
			Open();
		}));
	}

	private IEnumerator _LoadStart( LoadEnd _load )
	{
		GameObject objScript = GameObject.Find("RootObject/Script");
		cmpBase_ = objScript.GetComponent<CmpBaseScene>();
		// If no CmpBaseScene is found, nothing is loaded and the window stays at y = 1000.
		if (cmpBase_ != null) {
			cmpBase_.ShowLoadingDialog();
			// Waiting one frame lets the loading dialog draw before the requests start.
			yield return 0;
			yield return StartCoroutine(_LoadInfoData(_load));
		}
	}

	private IEnumerator _LoadInfoData( LoadEnd _load )
	{
		yield return 0;
		// プレイヤー情報ロード
		StartCoroutine(_LoadMaterialPower( ()=>{
			// Indexing works for any powerID_ that is a key of TABLE_POWER, since
			// _LoadMaterialPower added 0 for each such key the server left out.
			int nowPower = playerMaterialPower_[powerID_];
			int maxPower = GetMaxMaterialPower(powerID_);

			MasterMaterialData.LoadTable();
			windowUISprite_.transform.FindChild("NameFrame/Name").GetComponent<UILabel>().text = MasterMaterialData.TABLE_POWER[powerID_];

			// ラベル系セット
			windowUISprite_.transform.FindChild ("BarBase/Max").GetComponent<UILabel> ().text = nowPower >= maxPower ? "-" : string.Empty + maxPower;
			// Max shows "-" once the player's power reaches the highest requirement of this power.
			windowUISprite_.transform.FindChild ("BarBase/Value").GetComponent<UILabel> ().text = string.Empty + nowPower;
			// barWidth_ is a float, so this divides in floating point before truncating; e.g.
			// nowPower 30, maxPower 60 gives 505 * 30 / 60 = 252.5, which becomes 252. Values
			// above maxPower are capped at the full 505.
			int width = (int)(barWidth_ * nowPower / maxPower);
			if (width >= barWidth_){
				width = (int)barWidth_;
			}

			UISprite bar = windowUISprite_.transform.FindChild ("BarBase/Bar").GetComponent<UISprite> ();
			// The sprite keeps full width and height 53; the fill is shown by scaling x instead,
			// e.g. 252 / 505 ≈ 0.499.
			bar.SetDimensions ( (int)(barWidth_), 53 );
			float w = width / barWidth_;
			bar.transform.localScale = new Vector3 (w, 1f, 1f);

			cmpBase_.ShowLoadingDialog();
			// Highアイコン
			SpriteAsset.Load( SpriteAsset.BUNDLE.abilityicon, (SpriteAsset _data) => 
				{	cmpBase_.DismissLoadingDialgog();
					// On a failed bundle load nothing further runs and the window stays hidden.
					if( _data.isSuccess() ){
						// アセット読み込み
						_data.ReadAllSprite();
						// All sprites are read before the bundle closes; SetAbilityData later
						// looks them up by icon_img_.
						_data.CloseBundle();
						abilityIconAssets_ = _data;
						// ロード
						StartCoroutine(_LoadAbility( () => {
							StartCoroutine(_LoadMaterial( ()=>{
								StartCoroutine(_LoadFitment( ()=>{
									// アイコンアトラス
									Singleton<MaterialIconManager>.instance.GetIconAtlas( (UIAtlas _atlas) =>
									{
										atlas_ = _atlas;
										// データセットアップ
										SetAbilityData();
										SetItem();
										// This is the callback from SetData, which moves the
										// window back and opens it.
										_load();
									});
								}));
							}));
						}));
					}
				});
		}));
		// The coroutine ends here while the loads continue through their callbacks.
		yield return 0;
	}

/// <summary>
/// プレイヤー情報ロード
/// </summary>
/// <returns>The player info.</returns>
/// <param name="_load">Load.</param>
	private IEnumerator _LoadMaterialPower( LoadEnd _load ){

		cmpBase_.ShowLoadingDialog();
		yield return 0;
		// 素材パワー情報を取得
		Singleton<API.Connector>.instance.GetPlayerMaterialPower ((API.Response _res) =>
			{
				cmpBase_.DismissLoadingDialgog();
				if (_res.isSuccess()){
					// Powers the player has none of are added with value 0, so later lookups by
					// powerID_ find an entry.
					playerMaterialPower_ = _res.ReadMaterialPowers();
					// 無い素材パワーは０表示にする
					MasterMaterialData.LoadTable();
					foreach( int key in MasterMaterialData.TABLE_POWER.Keys){
						if(!playerMaterialPower_.ContainsKey(key)){
							playerMaterialPower_[ key ] = 0;
						}
					}
					_load();
				}else{
					Singleton<API.Connector>.instance.LaunchError(_res,GameObject.Find("UI Root"),
						delegate(Dialog.DialogButtonType _type) {
						if(_type == Dialog.DialogButtonType.Positive ){
							// A Positive button retries the same loader with the same
							// continuation; any other button leaves the chain stopped.
							StartCoroutine(_LoadMaterialPower(_load));
						}
					});
				}
			});
	}

	/// <summary>
	/// 所持アビリティロード
	/// </summary>
	/// <param name="_load">Load.</param>
	private IEnumerator _LoadAbility( LoadEnd _load ){

		cmpBase_.ShowLoadingDialog();
		yield return 0;
		Singleton<API.Connector>.instance.GetAbilities_server ((API.Response _res) =>
			{
				if (_res.isSuccess()){
					// Kept for SetAbilityData, which checks whether each listed ability is owned.
					myAbility_ = AllInOnePartyAbilityData.Parse(_res.ReadAbilities());
					_load();
				}else{
					Singleton<API.Connector>.instance.LaunchError(_res,GameObject.Find("UI Root"),
						delegate(Dialog.DialogButtonType _type) {
						if(_type == Dialog.DialogButtonType.Positive ){
							StartCoroutine(_LoadAbility(_load));
						}
					});
				}
			});
	}

	/// <summary>
	/// 所持素材ロード
	/// </summary>
	/// <param name="_load">Load.</param>
	private IEnumerator _LoadMaterial( LoadEnd _load ){

		cmpBase_.ShowLoadingDialog();
		yield return 0;
		Singleton<API.Connector>.instance.GetMaterials ((API.Response _res) =>
			{
				cmpBase_.DismissLoadingDialgog();
				if (_res.isSuccess()){
					// Kept for SetItem and SearchMaterial.
					myMaterial_ = AllInOneMaterialData.Parse(_res.ReadMaterials(true));
					_load();
				}else{
					Singleton<API.Connector>.instance.LaunchError(_res,GameObject.Find("UI Root"),
						delegate(Dialog.DialogButtonType _type) {
						if(_type == Dialog.DialogButtonType.Positive ){
							StartCoroutine(_LoadMaterial(_load));
						}
					});
				}
			}, false);
	}

	/// <summary>
	/// 所持調合素材ロード
	/// </summary>
	/// <param name="_load">Load.</param>
	private IEnumerator _LoadFitment( LoadEnd _load ){

		cmpBase_.ShowLoadingDialog();
		yield return 0;
		Singleton<API.Connector>.instance.GetFitments ((API.Response _res) =>
			{
				cmpBase_.DismissLoadingDialgog();
				if (_res.isSuccess()){
					// Kept for SetItem and SearchFitment.
					myFitment_ = AllInOneFitmentData.Parse(_res.ReadFitments(true));
					_load();
				}else{
					Singleton<API.Connector>.instance.LaunchError(_res,GameObject.Find("UI Root"),
						delegate(Dialog.DialogButtonType _type) {
						if(_type == Dialog.DialogButtonType.Positive ){
							StartCoroutine(_LoadFitment(_load));
						}
					});
				}
			});
	}

	/// <summary>
	/// アビリティのセットアップパラメーター
	/// </summary>
	private void SetAbilityData()
	{
		// Adds one row for each master ability whose material_type_ equals powerID_; each row gets
		// the player's current value for that power.
		UIGrid grid = windowUISprite_.transform.FindChild("AbilityScroll/Scroll View/Grid").GetComponent<UIGrid>();
		Dictionary<int,MasterPartyAbilityData> ability = MasterPartyAbilityData.Load();
		foreach (MasterPartyAbilityData data in ability.Values)
		{
			if (data.material_type_ != powerID_) continue;
			// 所持してるかどうかを判定する
			bool get = false;
			// Linear search by master id; get stays false when no owned ability matches.
			foreach( AllInOnePartyAbilityData a in myAbility_ ){
				if( data.id_ == a.master_.id_ ){
					get = true;
					break;
				}
			}
			// ゲームオブジェクト追加する
			GameObject obj = NGUITools.AddChild(grid.gameObject, preAbilityStateItem_);
			// スクリプトを取る
			CmpAbilityStateItem SCAbilityState = obj.GetComponent<CmpAbilityStateItem>();


			SCAbilityState.SetData( data, playerMaterialPower_[powerID_], abilityIconAssets_.GetSprite( data.icon_img_ ), get );
		}
		// The grid is laid out after all rows exist, and the scroll view is then reset to its
		// start.
		grid.Reposition ();
		windowUISprite_.transform.FindChild ("AbilityScroll/Scroll View").GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// 素材アイテムのセット
	/// </summary>
	public void SetItem()
	{

		// One grid receives four groups in order: owned materials, owned fitments, then master
		// materials and master fitments the player lacks, shown as question-mark items. Each group
		// keeps only entries whose power_ has a positive value for powerID_.
		UIGrid grid = windowUISprite_.transform.FindChild("MaterialScroll/Scroll View/Grid").GetComponent<UIGrid>();
		// 調合素材のセットアップ
		for (int i = 0; i < myMaterial_.Length; i++)
		{
			// ％％％％％％％％％％％％％％％％％今の値がゼロじゃなかったら表示する
			if(!myMaterial_[i].master_.power_.ContainsKey(powerID_)) continue;
			if(myMaterial_[i].master_.power_[powerID_]>0){
				// ゲームオブジェクト追加する
				GameObject obj = NGUITools.AddChild(grid.gameObject, preMaterialPowerItem_);
				// スクリプトを取る
				CmpMaterialItem SCMaterial = obj.GetComponent<CmpMaterialItem>();
				
				SCMaterial.SetData( myMaterial_[i], atlas_ );

			}
		}
		// Reposition after each group places the new children.
		grid.Reposition ();	// 位置調整

		// 調合素材
		for (int i = 0; i < myFitment_.Length; i++)
		{
			if(!myFitment_[i].master_.power_.ContainsKey(powerID_)) continue;
			if( myFitment_[i].master_.power_[powerID_] > 0){
				// ゲームオブジェクト追加する
				GameObject obj = NGUITools.AddChild(grid.gameObject, preMaterialPowerItem_);
				// スクリプトを取る
				CmpMaterialItem SCMaterial = obj.GetComponent<CmpMaterialItem>();
				
				SCMaterial.SetData( myFitment_[i], atlas_ );
			}
		}
		grid.Reposition ();	// 位置調整

		// Master entries already owned are skipped by id, so no item appears twice.
		Dictionary<int,MasterMaterialData> materials = MasterMaterialData.Load();
		foreach( MasterMaterialData materialData in materials.Values ){
			// 素材を所持しているかどうかを判定する
			if( SearchMaterial(materialData.id_ ))continue;
			if(!materialData.power_.ContainsKey(powerID_)) continue;
			if( materialData.power_[powerID_] <= 0 ) continue;
			// ゲームオブジェクト追加する
			GameObject obj = NGUITools.AddChild(grid.gameObject, preMaterialPowerItem_);
			// スクリプトを取る
			CmpMaterialItem SCMaterial = obj.GetComponent<CmpMaterialItem>();

			// Placeholder item; no data or atlas is passed.
			SCMaterial.SetData_Question();

		}
		grid.Reposition ();	// 位置調整

		Dictionary<int,MasterFitmentData> Fitments = MasterFitmentData.Load ();
		foreach( MasterFitmentData fitmentData in Fitments.Values )
		{
			// 素材を所持しているかどうかを判定する
			if(SearchFitment(fitmentData.id_)) continue;
			if(!fitmentData.power_.ContainsKey(powerID_)) continue;
			if(fitmentData.power_[powerID_] <= 0) continue;
			// ゲームオブジェクト追加する
			GameObject obj = NGUITools.AddChild(grid.gameObject, preMaterialPowerItem_);
			// スクリプトを取る
			CmpMaterialItem SCMaterial = obj.GetComponent<CmpMaterialItem>();
			
			SCMaterial.SetData_Question();
		}
		grid.Reposition ();	// 位置調整

		windowUISprite_.transform.FindChild ("MaterialScroll/Scroll View").GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// ２重登録防止（調合素材）
	/// </summary>
	/// <returns><c>true</c>, if fitment was searched, <c>false</c> otherwise.</returns>
	/// <param name="_id">mater_data.id_</param>
	private bool SearchFitment( int _id )
	{
		// Linear search over owned fitments by master id; SearchMaterial works the same way over
		// owned materials.
		for (int i = 0; i < myFitment_.Length; i++)
		{
			if(myFitment_[i].master_.id_ == _id){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ２重登録防止（素材）
	/// </summary>
	/// <returns><c>true</c>, if material was searched, <c>false</c> otherwise.</returns>
	/// <param name="_id">mater_data.id_</param>
	private bool SearchMaterial(int _id)
	{
		for (int i = 0; i < myMaterial_.Length; i++)
		{
			if(myMaterial_[i].master_.id_ == _id){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ×ボタンのタップ
	/// </summary>
	public void TapClose()
	{
		Close();
	}

#region CmpMaterialDelegateの実装
	/// <summary>
	/// Touch-down and drag have no effect in this window.
	/// </summary>
	public void OnTouchDown(GameObject _obj, Vector3 _worldPos){
		
	}
	public void OnTouchDrag(GameObject _obj, Vector3 _worldPos){
		
	}
	public void OnTouchUp(GameObject _obj, Vector3 _worldPos, bool _over){
		
		// Acts only when _over is false.
		if(!_over){
			CmpMaterialItem item = _obj.GetComponent<CmpMaterialItem>();
			// 素材だったら
			if (item.materialData != null && item.materialData.volume_ > 0)
			{
				// 素材シーンに飛ぶ
				Singleton<FadeManager>.instance.sceneFadeOutOptional_ = true;	// 背景を黒くしない
				// An owned material with volume_ above 0 opens the material scene without
				// darkening the background; an owned fitment with volume_ above 0 opens the
				// fitment scene.
				Singleton<FadeManager>.instance.LoadLevel("AbilityLearningScene");
			}
			
			// 調合素材だったら
			if (item.fitmentData != null && item.fitmentData.volume_ > 0)
			{
				// 調合シーンに飛ぶ
				Singleton<FadeManager>.instance.LoadLevel("AbilityLearningFitmentScene"); 
			}
		}
	}
#endregion

	/// <summary>
	/// 素材パワー最大値取得
	/// </summary>
	/// <returns>The max material power.</returns>
	/// <param name="_powerId">Power identifier.</param>
	public static int GetMaxMaterialPower(int _powerId)
	{
		// Returns the largest material_volume_ among master abilities of this power, or 0 when
		// there are none; e.g. volumes 30, 80 and 50 give 80. CmpMaterialPowerItem uses the same
		// value as its bar maximum.
		var maxValue = 0;
		Dictionary<int,MasterPartyAbilityData> talents = MasterPartyAbilityData.Load();
		foreach (MasterPartyAbilityData data in talents.Values) {
			if (data == null){ continue; }
			if (data.material_type_ != _powerId ){ continue; }

			maxValue = maxValue < data.material_volume_ ? data.material_volume_ : maxValue;
		}
		return maxValue;
	}
}
