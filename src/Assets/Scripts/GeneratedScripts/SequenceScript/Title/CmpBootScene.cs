/*
 * Boot scene that sets up analytics, records the app version, then plays a sequence of splash
 * screens before loading the title scene. Each entry of screenItem_ fades in, holds and fades out,
 * driven by _Update while the platform splash is not showing. SetChildAlpha clamps the alpha,
 * counts hold time, flips the fade direction and advances through NextScreen. Once the index
 * passes the last screen, flg_show_ok is set and the NextScene coroutine, polling each frame,
 * loads the title scene. Tapping the text screen marks it skipped so its next alpha update ends it
 * at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CmpBootScene : CmpBaseScene
{
	//======Enum================================================
	private enum ScreenType
	{
		/// <summary>
		/// Values are indexes into screenItem_; OnPressSkipScreenText compares against the Text
		/// entry.
		/// </summary>
		Logo = 0,
		Text,	
	}


	//======Public Constant or Static Readonly================================================
	//======public field================================================
	public GameObject[] screenItem_;
	//======private field================================================
	private int currentScreen_ = 0;
	/// <summary>
	/// Last alpha applied to the current screen, kept between 0 and 1 by SetChildAlpha.
	/// </summary>
	private float currentAlpha_ = 0.0f;
	/// <summary>
	/// Fade direction per second: 1 fades in, -1 fades out, 0 stops updates.
	/// </summary>
	private float currentVector_ = 0.0f;
	/// <summary>
	/// Per-screen skip flags, same length as screenItem_, or null when there are no screens.
	/// </summary>
	private bool[] screenIsSkip_ = null;

	private bool flg_show_ok = false;

	/// <summary>
	/// Seconds spent at full alpha on the current screen.
	/// </summary>
	private float counter_ = 0f;


	//======Public Method================================================
	//======cycle scene methods================================================
	public override void _Awake()
	{
		//ローカルオブジェクトの取得
		Singleton<FelloManager>.instance.GetFello();

		//Appsfryer用のオブジェクトを作成しシーンを跨いで取得
		GameObject obj = new GameObject("AppsFlyerTrackerCallbacks");
		obj.AddComponent<AppsFlyerTrackerCallbacks>();
		// Kept alive across scene loads.
		DontDestroyOnLoad(obj);

		if(	screenItem_ != null &&
		    0 < screenItem_.Length)
		{
			screenIsSkip_ = new bool[screenItem_.Length];
			for(int i = 0; i < screenIsSkip_.Length; i++)
			{
				screenIsSkip_[i] = false;
			}
		}
		else
		{
			screenIsSkip_ = null;
		}
	}

	public override void _Start()
	{
		Application.targetFrameRate = 60;

		// AppsFlayer初期化
		InitAppsFlyer();

		string version = "0.3";
		// The initial "0.3" is always replaced by the Android version name.
		version = VersionCheck.GetAppVersionName_Android();
		Singleton<UserDataManager>.instance.BundleVersion = version;
		GoogleAnalyticsManager.Instance.SetBundleVersion(version);

		//スクリーンを消しておく
		if(screenItem_ != null)
		{
            // Hides every screen so only the one NextScreen activates is visible.
            foreach (GameObject go in screenItem_)
            {
                go.SetActive(false);
            }
        }

		NextScreen(0);

		//コルーチンの起動
		StartCoroutine(NextScene());
	}


	private IEnumerator NextScene()
	{
		yield return 0;

		//画面表示が終わるのを待つ
		while (flg_show_ok == false)
		{
			yield return null;
		}

		Singleton<FadeManager>.instance.LoadLevel("TitleScene");
	}




	/// <summary>
	/// Updates the component
	/// </summary>
	public override void _Update()
	{

		// iOSのスプラッシュスクリーン中か
		if(Application.isShowingSplashScreen == false)
		{
			GameObject target = screenItem_[currentScreen_];
			
			if(currentVector_ != 0)
			{
				// Example: at 60 fps deltaTime is about 0.0167, so a full fade in or out takes
				// about 60 frames, one second.
				SetChildAlpha(target, currentAlpha_ + (Time.deltaTime * currentVector_));
			}
		}
	}

	public override void _OnDestroy()
	{
	}


	private void NextScreen(int _index)
	{
		// An index past the end stops the fades and releases NextScene; otherwise the new screen
		// fades in from zero with a fresh hold counter.
		if (_index >= screenItem_.Length)
		{
			currentVector_ = 0.0f;
			flg_show_ok = true;
			return;
		}

		currentVector_ = 1.0f;
		counter_ = 0.0f;

		currentScreen_ = _index;
		GameObject target = screenItem_[currentScreen_];
		target.SetActive(true);
		SetChildAlpha(target, 0.0f);
	}

	private void SetChildAlpha(GameObject _target, float _alpha)
	{
		if(	screenIsSkip_ != null &&
		    0 <= currentScreen_ && currentScreen_ < screenIsSkip_.Length &&
		    screenIsSkip_[currentScreen_] == true)
		{
			// A skipped screen is forced below zero, which the branch below treats as a finished
			// fade-out.
			_alpha = -1f;
		}
		
		// Above 1 the alpha is clamped and hold time accumulates; after more than 0.75 s at full
		// alpha the direction reverses, so a screen takes about 1 s in, 0.75 s held and 1 s out.
		if(_alpha > 1.0f)
		{
			_alpha = 1.0f;
			counter_ += Time.deltaTime;
			
			if(counter_ > 0.75f)
			{
				currentVector_ = -1f;
			}
		}
		else if(_alpha < 0)
		{
			_alpha = 0;
			// NextScreen switches currentScreen_ and resets the new target, while the rest of this
			// call still writes alpha 0 to the old target.
			NextScreen(currentScreen_ + 1);
		}

		UI2DSprite[] spriteList = _target.GetComponentsInChildren<UI2DSprite>();
		if(spriteList != null)
		{
			foreach(var target in spriteList) {
				target.alpha = _alpha;
		    }
		}

		UILabel[] labelList = _target.GetComponentsInChildren<UILabel>();
		if(labelList != null)
		{
			foreach(var _lable in labelList) {
				_lable.alpha = _alpha;
		    }
		}

		currentAlpha_ = _alpha;
	}



	//AppsFlayer初期化
	private void InitAppsFlyer()
	{
		// Key and app id are set before trackAppLaunch reports the launch.
		AppsFlyer.setAppsFlyerKey ("YOUR_APPSFLYER_DEV_KEY");
		AppsFlyer.setAppID ("YOUR_APP_ID");
		AppsFlyer.setIsDebug (false);
		AppsFlyer.trackAppLaunch ();
	}

	public void OnPressSkipScreenText()
	{
		// Only the Text screen reacts to the skip tap; entries are compared as objects.
		if(this.screenItem_[this.currentScreen_] == this.screenItem_[(int)ScreenType.Text])
		{
			if(this.currentAlpha_ < 0f)
			{
				return;
			}

			if(	screenIsSkip_ != null &&
			   	0 <= currentScreen_ && currentScreen_ < screenIsSkip_.Length)
			{
				screenIsSkip_[currentScreen_] = true;
			}
		}
	}
}
