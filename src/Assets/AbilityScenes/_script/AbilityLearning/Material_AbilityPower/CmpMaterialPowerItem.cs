/*
 * Drives one material power gauge with two bars scaled along x. The blue bar shows the player's
 * stored power, and the red bar shows stored power plus the amount passed to Renewal. SetData
 * resets both bars against the highest requirement of that power. Renewal moves the red bar and
 * raises a one-time max-reached callback. StartProduction and Update then animate the blue bar up
 * to the red one and call the production-end delegate. The info button opens a
 * CmpMaterialPowerInfoWindow for the same power.
 */
using UnityEngine;

public class CmpMaterialPowerItem : MonoBehaviour {

	/// <summary>作成終了デリゲート</summary>
	public ProductionEnd productionEndDelegate_;
	/// <summary>最大値になった</summary>
	public MaxSelectPowerDelegate maxSelectPowerDelegate_;
	/// <summary>バー</summary>
	public UISprite sp_barRed_;
	/// <summary>バー</summary>
	public UISprite sp_barBlue_;
	/// <summary>素材数</summary>
	public UILabel label_numMaterial_;
	/// <summary>素材限界数</summary>
	public UILabel label_numMax_;
	/// <summary>情報ボタンのコライダー</summary>
	public BoxCollider collider_infoButton_;

	/// <summary>素材合計値</summary>
	private int totalPower_;
	/// <summary>プレイヤーの素材パワー</summary>
	private int myPower_;
	/// <summary>最大値</summary>
	private int numMax_;
	/// <summary>素材パワーID</summary>
	private int powerId_;
	/// <summary>プロダクション開始？</summary>
	private bool productionFlag_;
	/// <summary>アクションスタート時間</summary>
	private float actionStartTime_;
	/// <summary>秒数</summary>
	private float second_;
	/// <summary>最大値に到達したのを検知する</summary>
	private bool maxSelectPower_;
	/// <summary>全体的にデカいサイズか？</summary>
	private bool smallSize_;

	private float barWidth_ = 405f;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Lerp goes from the blue bar's stored ratio at time 0 to the red bar's scale at second_.
		if (productionFlag_) {
			// 赤バーの割合計算する
			int width = (int)(myPower_ * barWidth_) / numMax_;
			// Lerp clamps t to 0 to 1, but if second_ and the timer are both 0, t is NaN and the
			// scale is left alone.
			float w = Mathf.Lerp(width / barWidth_, sp_barRed_.transform.localScale.x, actionStartTime_ / second_);

			// 値が入ってたら
			if (!float.IsNaN (w)) {
				// アニメーションさせて黒バーの割合切り替え
				sp_barBlue_.transform.localScale = new Vector3 (w, 1f, 1f);
			}

			// 素材パワーUpの音鳴らす
			if (!Singleton<SoundManager>.instance.isPlaying (SoundType.SE, SoundResource.CommonSE (
										    SoundResource.SE_COMMON_TYPE.EXP_UP))) {
				// The sound restarts whenever it is not playing, so it loops while the animation
				// runs.
				Singleton<SoundManager>.instance.Play (SoundType.SE, SoundResource.CommonSE (
					SoundResource.SE_COMMON_TYPE.EXP_UP), 1.0f);
			}

			// アクションタイマーを更新する
			actionStartTime_ += Time.deltaTime;

			// 指定したアクション時間を超えたか
			if (actionStartTime_ >= second_) {
				// The blue bar snaps to the red bar so rounding in the animation leaves no gap.
				sp_barBlue_.transform.localScale = sp_barRed_.transform.localScale;
				productionFlag_ = false;
				if( productionEndDelegate_ != null ){
					productionEndDelegate_();
				}
			}
		}
	}

	/// <summary>
	/// 素材パワー初期データセット
	/// </summary>
	/// <param name="_powerId">Power identifier.</param>
	/// <param name="_myPower">My power.</param>
	public void SetData( int _powerId, int _myPower )
	{
		SetData( _powerId, _myPower, false );
	}

	public void SetData( int _powerId, int _myPower, bool _small )
	{
		// This maximum also divides the bar widths here, in Update and in Renewal.
		int maxPower = CmpMaterialPowerInfoWindow.GetMaxMaterialPower( _powerId );

		// 小さいサイズか
		if (_small) {
			barWidth_ = 325f;	// 全体サイズ小さく
		}
		// プロダクション中断
		productionFlag_ = false;

		// ラベル系セット
		transform.FindChild ( "Name" ).GetComponent<UILabel> ().text = MasterMaterialData.TABLE_POWER [ _powerId ];
		// This "-" check uses the uncapped power; the 60000 cap below applies only to the stored
		// value, the count label and the bar.
		this.label_numMax_.text = _myPower >= maxPower ? "-" : "" + maxPower;

		this.powerId_ = _powerId;
		this.numMax_ = maxPower;


		if (_myPower > 60000) {
			_myPower = 60000;
		}
		this.myPower_ = _myPower;
		this.label_numMaterial_.text = _myPower.ToString();


		// 赤バーのリセット
		this.sp_barRed_.SetDimensions((int)(barWidth_), 53);
		// The red bar starts empty until Renewal sets it.
		this.sp_barRed_.transform.localScale = new Vector3(0f, 1f, 1f);

		// 黒バーリセット
		var width = (int)(_myPower * barWidth_) / maxPower;
		if (width >= barWidth_){
			width = (int)barWidth_;
		}
		this.sp_barBlue_.SetDimensions((int)(barWidth_), 53);
		var w = width / barWidth_;
		this.sp_barBlue_.transform.localScale = new Vector3 (w, 1f, 1f);
	}

	/// <summary>
	/// 再セットアップ
	/// </summary>
	/// <param name="_plusPower">Plus power.</param>
	public void Renewal( int _plusPower )
	{
		// The added amount is always counted from the power given to SetData, not from the last
		// Renewal.
		int myPower = myPower_ + _plusPower;
		if (myPower > 60000) {
			myPower = 60000;
		}

		var width = (int)(myPower * barWidth_) / numMax_;
		// At or above the maximum the bar is full. The callback fires only when stored power was
		// below the maximum and the flag was clear. E.g. max 100, stored 70: Renewal(40) fires it,
		// and Renewal(50) does not fire again until a call drops below 100.
		if (myPower >= numMax_) {
			width = (int)barWidth_;
			// 最大値に達してたら、メッセージインフォ表示
			if( myPower_ < numMax_ && maxSelectPower_ == false ){
				maxSelectPower_ = true;
				if( maxSelectPowerDelegate_ != null ){
					maxSelectPowerDelegate_();
				}
			}
		} else {
			maxSelectPower_ = false;
		}
		label_numMax_.text = myPower >= numMax_ ? "-" : numMax_ + "";
		this.label_numMaterial_.text = myPower.ToString ();

		sp_barRed_.SetDimensions((int)barWidth_, 53);
		var w = width / barWidth_;
		sp_barRed_.transform.localScale = new Vector3 (w, 1f, 1f);
		// totalPower returns this value; it stays 0 until Renewal is first called.
		totalPower_ = myPower;
	}

	/// <summary>
	/// アクションスタート
	/// </summary>
	public float StartProduction()
	{
		actionStartTime_ = 0f;
		
		// Duration is three seconds per full bar of difference; e.g. red 0.8 and blue 0.5 give 0.9
		// seconds. A zero or negative difference ends on the first Update.
		second_ = ((sp_barRed_.transform.localScale.x) - (sp_barBlue_.transform.localScale.x)) * 3f;

		productionFlag_ = true;
		return second_;
	}

	/// <summary>
	/// 情報ボタンのタップ
	/// </summary>
	public void TapInfoButton()
	{
		// スキルツリー情報表示リソースのロード
		GameObject origin = Singleton<ResourceLoader>.instance.LoadPrefab("Prefabs/AbilityCustom/MaterialPowerInfoWindow");
		// インフォウィンドウを作成
		GameObject window = NGUITools.AddChild(GameObject.Find("UI Root").gameObject, origin);
		CmpMaterialPowerInfoWindow scMate = window.GetComponent<CmpMaterialPowerInfoWindow>();
		// In AbilityLearningFitmentScene, touch is re-enabled once the window opens, and the
		// window is destroyed once it closes.
		scMate.openFinishDelegate_ = () => {
			// 素材
			if(UnityEngine.Application.loadedLevelName == "AbilityLearningFitmentScene"){
				CmpTouchManager.SetTouchable(true);
			}
		};
		scMate.closeFinishDelegate_ = () =>
		{
			// 素材
			if (Application.loadedLevelName == "AbilityLearningFitmentScene") {
				Destroy (window.gameObject);
			}
		};
		// Starts the window's loads; it opens itself when they finish.
		scMate.SetData (powerId_);
	}

	/// <summary>
	/// アビリティインフォボタンのコライダー設定
	/// </summary>
	/// <param name="_enabled">If set to <c>true</c> _enabled.</param>
	public void SetButtonCollider(bool _enabled)
	{
		// Only disabling does anything: the collider is destroyed, and passing true does not
		// restore it.
		if (!_enabled && collider_infoButton_ != null) {
			collider_infoButton_.Destroy();
		}
	}

	public void SetButtonActive(bool _active)
	{
		// Toggles the whole GameObject that holds the collider, not just the collider.
		collider_infoButton_.gameObject.SetActive(_active);
	}

	#region プロパティ
	public int powerId{
		get{ return powerId_; }
	}
	public int totalPower{
		get{ return totalPower_; }
	}
	#endregion


	#region デリゲート
	public delegate void MaxSelectPowerDelegate();	// 最大値になった
	public delegate void ProductionEnd();			// 作成終了
	#endregion
}
