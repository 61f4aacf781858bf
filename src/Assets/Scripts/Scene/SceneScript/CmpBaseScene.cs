/*
 * Base for scene scripts. Unity's Awake, Start, Update and OnDestroy call virtual hooks that
 * subclasses override. Shared helpers handle the BGM, the loading overlay and copying server
 * status into UserDataManager.
 */
using UnityEngine;

/// <summary>
/// 各シーンのスクリプトの基底クラス.
/// Unityのメッセージを_Awake/_Start/_Update/_OnDestroyに渡す.
/// </summary>
public partial class CmpBaseScene : MonoBehaviour
{
	// シーンのBGM
	public SoundResource.BGM_TYPE sceneBGM_ = SoundResource.BGM_TYPE.HOME;
	// 通信中の表示
	public CmpScreenConnect loadingDialog_;
	// フッターメニュー
	public CmpFooterMenu uiFooter_;

	protected GameObject uiRootObject_;

	protected void Awake()
	{
		// The UI root is looked up before _Awake, so subclasses can use uiRootObject_ from their
		// first hook. GameObject.Find returns null if no active object has that name.
		uiRootObject_ = GameObject.Find("UI Root");
		_Awake();
	}

	protected void Start()
	{
		_Start();
	}

	protected void Update()
	{
		_Update();
	}

	protected void OnDestroy()
	{
		_OnDestroy();
	}

	/// <param name="_volume">音量</param>
	public void PlaySceneBGM(float _volume = 1.0f)
	{
		Singleton<SoundManager>.instance.Play(SoundType.BGM, sceneBGM_.ToString(), _volume);
	}

	/// <param name="_fadeTime">フェードアウトの秒数</param>
	public void StopBGM(float _fadeTime)
	{
		Singleton<SoundManager>.instance.StopBGM(_fadeTime);
	}

	public void ShowLoadingDialog()
	{
		// Unity's object test makes an unassigned or destroyed overlay a no-op.
		if (loadingDialog_)
		{
			loadingDialog_.SetVisible(true);
		}
	}

	/// <param name="_finish">閉じた後に呼ぶ</param>
	public void DismissLoadingDialgog(System.Action _finish = null)
	{
		if (loadingDialog_)
		{
			loadingDialog_.SetVisible(false);
		}
		// _finish runs right after hiding, not after any animation.
		if (_finish != null)
		{
			_finish();
		}
	}

	public virtual void _Awake() { }

	public virtual void _Start() { }

	public virtual void _Update() { }

	public virtual void _OnDestroy() { }

	/// <summary>
	/// 読み込んだユーザーステータスをUserDataManagerに入れる.
	/// </summary>
	public void SetUserStatus(API.UserStatusData _data)
	{
		UserDataManager user = Singleton<UserDataManager>.instance;
		user.MaxGold = _data.money_max_;
		user.Gold = _data.money_;
		user.MaxFood = _data.food_max_;
		user.Food = _data.food_;
		user.SpiritStone = _data.sstone_;
		user.FacilitySutff = _data.facilitySutff_;
		user.Level = _data.mercenary_level_;
		user.Exp = _data.mercenary_exp_;
		user.MaxStamina = _data.stamina_max_;
		user.Stamina = _data.stamina_;
		// Time left until stamina recovery, clamped to 0. A stamina_time_ 100 above the converted
		// current time gives 100, and a time already passed gives 0.
		user.TimeStamina = (int)System.Math.Max(0, _data.stamina_time_ - CommonUtility.DateToTime(System.DateTime.Now));
		user.MaxUnit = _data.ownunit_max_;
		user.FriendMax = _data.friend_max_;
		user.FriendPoint = _data.friend_point_;
		user.WarPhaseStatus = _data.war_phase_status_;
		user.tutorial.State = (TutorialState)_data.tutorial_status_;
		user.tutorial.InGameFlag = _data.tutorial_flag_;
	}
}
