/*
 * Shows and saves the push notification settings: a master information toggle, plus build and
 * stamina toggles that can only be used while the master toggle is on. OpenWindow copies the
 * stored values from UserDataManager into infoSetting_, buildPushSetting_ and staminaPushSetting_,
 * and OpenSetup pushes them into the toggles. OnClickOKButton runs _RequestClose, which compares
 * the toggles with those cached values. Only when something changed does it update FelloManager
 * and run _ConnectSetPushFlg, and it waits for that coroutine's success callback before closing.
 */
using UnityEngine;
using System.Collections;

public class CmpNotificationSettingWindow : CmpUIWindow
{
	public delegate void ChangePushSettingEnd();

	//!< 退避位置
	private static readonly Vector3 InvisibleAnchor = new Vector3( 0, 1000, 0 );
	//!< 表示位置
	private static readonly Vector3 VisibleAnchor	= new Vector3( 0, 0, 0 );
	
	public static readonly string PrefabPath = "Prefabs/CommonUI/NotificationSettingWindow";

	[SerializeField]	public		UIToggle	infoToggle_;		//!< インフォメーション
	[SerializeField]	public		UIToggle	facilityToggle_;	//!< 施設連動(未使用)
	[SerializeField]	public		UIToggle	buildToggle_;		//!< 建設
	[SerializeField]	public		UIToggle	staminaToggle_;		//!< スタミナ回復

	[SerializeField]	public		CmpSEButton	seInfoToggle_;		//!< SEボタン インフォメーション
	[SerializeField]	public		CmpSEButton	seBuildToggle_;		//!< SEボタン 建設
	[SerializeField]	public		CmpSEButton	seStaminaToggle_;	//!< SEボタン スタミナ回復
				private CmpBaseScene baseScene_ = null;
				/// <summary>
				/// Cached copies of the stored settings, filled by Load; _RequestClose compares the
				/// toggles against them to decide whether any request is needed.
				/// </summary>
				private bool infoSetting_ = false;
				private bool buildPushSetting_ = false;
				private bool staminaPushSetting_ = false;
				private bool isOverlap_ = false;
				private bool isConnect_ = false;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		infoToggle_ = null;
		facilityToggle_ = null;
		buildToggle_ = null;
		staminaToggle_ = null;

		seInfoToggle_ = null;
		seBuildToggle_ = null;
		seStaminaToggle_ = null;

		baseScene_ = null;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	void Start()
	{
		transform.localPosition = InvisibleAnchor;

		if (tweenControl_)
		{
			tweenControl_.Skip(false);
		}
	}

	// Update is called once per frame
	void Update()
	{

	}

	// 通知設定情報のロード
	public void Load()
	{
		// PushNoticeFlag is kept as an int where 1 means on and any other value means off;
		// _ConnectSetPushFlg writes it back as 1 or 0.
		infoSetting_	= (UserDataManager.instance.PushNoticeFlag == 1);
		buildPushSetting_	= UserDataManager.instance.GetPushPermissionBuild();
		staminaPushSetting_	= UserDataManager.instance.GetPushPermissionStamina();
	}

	public void OpenWindow()
	{
		transform.localPosition = VisibleAnchor;
		// データロード
		Load();
		Open();
	}

	public void SetHide()
	{
		transform.localPosition = InvisibleAnchor;
	}

	protected override void OpenSetup()
	{
		base.OpenSetup();
		isOverlap_ = false;

		if (infoToggle_)
		{
			infoToggle_.value = infoSetting_;
		}
		if (facilityToggle_)
		{
			// The facility toggle is always reset to off, whatever was stored.
			facilityToggle_.value = false;
		}
		if (buildToggle_)
		{
			buildToggle_.value = buildPushSetting_;
		}
		if (staminaToggle_)
		{
			staminaToggle_.value = staminaPushSetting_;
		}

		// Applied after the toggles are set, so opening with information off shows build and
		// stamina cleared and locked.
		UpdateToggle();
	}

	public void OnClickOKButton()
	{
		// 連打ガード
		if (isOverlap_) { return; }
		isOverlap_ = true;

		StartCoroutine(_RequestClose());
	}

	private IEnumerator _RequestClose()
	{
		bool changeInfoSetting = false;
		bool changeBuildSetting = false;
		bool changeStaminaSetting = false;

		if (infoSetting_ != infoToggle_.value)
		{
			// 変更あり
			changeInfoSetting = true;
		}

		if (buildPushSetting_ != buildToggle_.value)
		{
			changeBuildSetting = true;
		}

		if (staminaPushSetting_ != staminaToggle_.value)
		{
			changeStaminaSetting = true;
		}

		// When all three toggles match the cached values, no request is sent and the window simply
		// closes after one frame.
		if (changeInfoSetting || changeBuildSetting || changeStaminaSetting)
		{
			if (baseScene_) { baseScene_.ShowLoadingDialog(); }

			// フェローの通知設定
			bool noticeEnable = infoToggle_.value;
			FelloManager.instance.SetNotificationEnable(noticeEnable);

			yield return new WaitForSeconds(0.5f);

			// データベース
			bool successConnect = false;
			// successConnect is set only by the success callback. On failure, _ConnectSetPushFlg
			// restarts itself with this same callback if the player picks Positive in the error
			// dialog.
			StartCoroutine(_ConnectSetPushFlg(delegate()
			{
				successConnect = true;
			}));

			while (!successConnect)
			{
				yield return 0;
			}
		}

		yield return 0;

		// 画面を閉じる
		Close();
	}

	// 閉じるボタン
	public void OnClickCloseButton()
	{
		// 連打ガード
		if(isOverlap_){ return; }
		isOverlap_	= true;
		closeFinishDelegate_	= delegate()
		{
		};
		Close();
	}

	public void SetBaseScene(CmpBaseScene _baseScene)
	{
		baseScene_ = _baseScene;
	}

	// インフォメーション設定ボタン
	public void OnValueChangeInfoSetting()
	{
		// Toggle callbacks act only while state_ is View; changes made in any other state play no
		// sound and skip UpdateToggle. Only the information toggle reapplies the build and stamina
		// lock.
		if (state_ == State.View)
		{
			if (seInfoToggle_ != null)
			{
				seInfoToggle_.OnClickSE();
			}
			UpdateToggle();
		}
	}
	
	// 建設ボタン
	public void OnValueChangeBuildSetting()
	{
		if (state_ == State.View)
		{
			if (seBuildToggle_ != null)
			{
				seBuildToggle_.OnClickSE();
			}				
		}
	}

	// スタミナ回復ボタン
	public void OnValueChangeStaminaSetting()
	{
		if (state_ == State.View)
		{
			if (seStaminaToggle_ != null)
			{
				seStaminaToggle_.OnClickSE();
			}
		}
	}

	private void UpdateToggle()
	{
		// Turning information off also clears build and stamina, so after a save they are stored
		// as false and their local pushes are cancelled. Turning it back on re-enables them but
		// leaves them off.
		if (!infoToggle_.value)
		{
			buildToggle_.value = false;
			buildToggle_.enabled = false;
			staminaToggle_.value = false;
			staminaToggle_.enabled = false;
		}
		else
		{
			buildToggle_.enabled = true;
			staminaToggle_.enabled = true;
		}
	}

	private IEnumerator _ConnectSetPushFlg(ChangePushSettingEnd _end)
	{
		if (baseScene_) { baseScene_.ShowLoadingDialog(); }
		bool res = false;

		isConnect_ = true;
		// Values are captured before the request, so the stored settings match what was sent even
		// if a toggle changes while waiting. Only the information flag goes to the server, as
		// PushFlg; build and stamina are saved locally, and only after success.
		int setValue = infoToggle_.value ? 1 : 0;
		bool setBuildValue = buildToggle_.value;
		bool setStaminaValue = staminaToggle_.value;

		API.Connector.instance.SetUserBasic((_res) =>
		{
			if (baseScene_) { baseScene_.DismissLoadingDialgog(null); }
			if (_res.isSuccess())
			{
				// 成功
				res = true;
				isConnect_ = false;

				UserDataManager.instance.PushNoticeFlag = setValue;
				UserDataManager.instance.SetPushPermissionBuild(setBuildValue);
				UserDataManager.instance.SetPushPermissionStamina(setStaminaValue);

				// ローカルプッシュをキャンセルしてあげる
				if (!setBuildValue)
				{
					// Only disabled categories are touched here; enabling one schedules nothing.
					FelloManager.instance.CancelLocalPush(FelloLabel.PUSHLABEL_BUILD_COMPLETED);
				}

				if (!setStaminaValue)
				{
					FelloManager.instance.CancelLocalPush(FelloLabel.PUSHLABEL_RECOVERY_STAMINA);
				}


				if (_end != null)
				{
					_end();
				}
			}
			else
			{
				// 失敗
				res = true;
				isConnect_ = false;

				// The retry starts a fresh coroutine with the same _end. This coroutine still
				// finishes, because res is already set.
				API.Connector.instance.LaunchError(_res, GameObject.Find("UI Root"), (_type) =>
				{
					if (_type == Dialog.DialogButtonType.Positive)
					{
						StartCoroutine(_ConnectSetPushFlg(_end));
					}
				}, false);
			}
		}
		, API.Connector.UserBasicType_int.PushFlg
		, setValue
		);

		while (!res) { yield return 0; }
	}
}
