/*
 * Drives one status gauge, picked by the GameObject's name. Gold, Food, Stone, Sutff or Level
 * gauges read their values from UserDataManager in Start and push them through SetData, which
 * finds the child labels and the "Bar" sprite once and then calls UpData to write the text and the
 * bar width. Later changes go through UpData, either at once or as an animation that Update steps
 * forward each frame until it reaches the target and fires the registered finished callback. A
 * Stone gauge also reads the stone count every frame and redraws only when it differs from
 * backSetStoneNum_.
 */
using System;
using System.Collections;
using UnityEngine;

// 画面左側にあるステータスゲージ 
public class CmpHomeStatusBar : MonoBehaviour
{
	private enum ANIMATION_TYPE
	{
		NON,
		UP,
		DOWN,
	};

	public delegate void GaugeAnimationFinished();

	private GaugeAnimationFinished gaugeFinishedDelegate_;

	private int maxValue_;
	private int nowValue_;

	/// <summary>
	/// Target of the running animation; Update moves nowValue_ toward it and stops when they are
	/// equal.
	/// </summary>
	private int preNowValue_;

	/// <summary>
	/// Amount nowValue_ moves per frame during an animation; UpData never lets it fall below 1.
	/// </summary>
	private int variationValue_;

	private UILabel label_max_;
	private UILabel label_now_;

	private bool isBar_;

	private UISprite barSprite_;
	/// <summary>
	/// Full bar width in pixels, taken from the sprite the first time SetData finds the Bar child;
	/// every later bar size is scaled against it.
	/// </summary>
	private int barDistance_;

	/// <summary>
	/// Set by the first SetData call, so later calls skip the child lookups and the isBar_ value
	/// chosen then stays in force.
	/// </summary>
	private bool setEnd_;

	private bool isAnimation_;

	private static readonly int ANIMATION_COUNT = 30;

	private ANIMATION_TYPE animationType_;

	private int backSetStoneNum_;

	void Start()
	{
		if (setEnd_ == false)
		{
			// 最大値と現在値の初期化
			int maxValue = 100000;
			int nowValue = 0;

			switch (name)
			{
				// Gold
				case "Gold":
				{
					// A negative MaxGold or Gold keeps the defaults of 100000 and 0; Food below
					// works the same way.
					maxValue = Singleton<UserDataManager>.instance.MaxGold >= 0 ? Singleton<UserDataManager>.instance.MaxGold : maxValue;
					nowValue = Singleton<UserDataManager>.instance.Gold >= 0 ? Singleton<UserDataManager>.instance.Gold : nowValue;
					break;
				}
				// Food
				case "Food":
				{
					maxValue = Singleton<UserDataManager>.instance.MaxFood >= 0 ? Singleton<UserDataManager>.instance.MaxFood : maxValue;
					nowValue = Singleton<UserDataManager>.instance.Food >= 0 ? Singleton<UserDataManager>.instance.Food : nowValue;
					break;
				}
				// Stone
				case "Stone":
				{
					// Stone has no maximum; with maxValue 0, UpData draws a zero-width bar and
					// only the labels carry the number.
					maxValue = 0;
					nowValue = Singleton<UserDataManager>.instance.SpiritStone >= 0 ? Singleton<UserDataManager>.instance.SpiritStone : nowValue;
					break;
				}
				// Sutff
				case "Sutff":
				{
					maxValue = 0;
					nowValue = Singleton<UserDataManager>.instance.FacilitySutff >= 0 ? Singleton<UserDataManager>.instance.FacilitySutff : nowValue;
					break;
				}
			}
			// Gauge初期化
			SetData( maxValue, nowValue, true );

			if (name.Equals("Stone") == true)
			{
				// Seeds the value Update compares against, so the first frame does not redraw the
				// same count again.
				backSetStoneNum_ = nowValue;
			}

			// Level 設定
			if (name.Equals("Level") == true)
			{
				// The Level gauge has already had SetData with the defaults above, which set
				// setEnd_; SetLevel's own SetData therefore only redraws with the experience
				// values.
				SetLevel();
			}
		}
	}

	void Update()
	{
		// Animation
		if (isAnimation_ == true)
		{
			int nowValue = nowValue_;
			switch (animationType_)
			{
				case ANIMATION_TYPE.UP:
				{
					// Steps are counted per frame, not per second, and the clamp makes the last
					// step land exactly on preNowValue_ even when the step does not divide the
					// distance.
					nowValue += variationValue_;
					if (nowValue >= preNowValue_)
					{
						nowValue = preNowValue_;
					}
					break;
				}
				case ANIMATION_TYPE.DOWN:
				{
					nowValue -= variationValue_;
					if (nowValue <= preNowValue_)
					{
						nowValue = preNowValue_;
					}
					break;
				}
			}
			nowValue_ = nowValue;
			UpData(maxValue_, nowValue_);

			if (nowValue_ == preNowValue_)
			{
				if( gaugeFinishedDelegate_ != null )
				{
					// Fires on the frame the target is reached, before isAnimation_ is cleared.
					this.gaugeFinishedDelegate_();
				}

				isAnimation_ = false;
			}
		}

		if (name.Equals("Stone") == true)
		{
			int maxValue = 0;
			int nowValue = Singleton<UserDataManager>.instance.SpiritStone >= 0 ? Singleton<UserDataManager>.instance.SpiritStone : 0;

			if( backSetStoneNum_ != nowValue )
			{
				// Gauge初期化
				SetData( maxValue, nowValue, false );

				backSetStoneNum_ = nowValue;
			}
		}
	}

	/// <summary>
	/// データの更新
	/// </summary>
	public void UpData(int _nowValue, bool _isAnimation = false)
	{
		// アニメーションの有無
		if (_isAnimation == false)
		{
			// The immediate path keeps the current maximum and only replaces the current value.
			UpData(maxValue_, _nowValue);
		}
		else
		{
			// アニメーション用にデータを保持
			preNowValue_ = _nowValue;

			// プラス、マイナス分岐
			// アニメーションスピード算出
			if (preNowValue_ > nowValue_)
			{
				animationType_ = ANIMATION_TYPE.UP;
				// Example: moving from 100 to 400 gives 300 / 30 = 10 per frame, so 30 frames;
				// moving from 100 to 110 gives 0, which the check below raises to 1, so 10 frames.
				variationValue_ = Math.Abs(preNowValue_ - nowValue_) / ANIMATION_COUNT;
			}
			else
			{
				animationType_ = ANIMATION_TYPE.DOWN;
				variationValue_ = Math.Abs(nowValue_ - preNowValue_) / ANIMATION_COUNT;
			}
			// Equal values also arrive here as DOWN with a step of 1; Update clamps to the target
			// on the next frame and fires the callback.
			if (variationValue_ <= 0)
			{
				variationValue_ = 1;
			}

			// アニメーションON
			isAnimation_ = true;
		}
	}

	/// <summary>
	/// データの更新
	/// </summary>
	public void UpData(int _maxValue, int _nowValue)
	{
		maxValue_ = _maxValue;
		nowValue_ = _nowValue;

		// Label設置
		if (label_max_ != null)
		{
			label_max_.text = maxValue_.ToString();
		}
		if (label_now_ != null)
		{
			label_now_.text = nowValue_.ToString();
		}

		// Gauge設置
		if (isBar_ == true && barSprite_ != null)
		{
			float barSizeX = 0.0f;

			// バー表示
			if (_maxValue <= 0 || _nowValue <= 0)
			{
				barSizeX = 0.0f;
			}
			else
			{
				// 最大値と現在値からバーのサイズを調整する
				barSizeX = ((float)barDistance_ * (float)nowValue_) / maxValue_;
			}

			if (barDistance_ < barSizeX)
			{
				barSizeX = barDistance_;
			}

			// The float width is truncated to whole pixels, and the height is left unchanged.
			barSprite_.SetDimensions ((int)barSizeX, barSprite_.height);
		}
	}

	/// <summary>
	/// データの設定
	/// </summary>
	public void SetData( int _maxValue, int _nowValue, bool _isBar )
	{
		if (setEnd_ == false)
		{
			isBar_ = _isBar;

			// Label設置
			Transform maxTransform = this.transform.FindChild( "label_max" );
			if (maxTransform != null)
			{
				this.label_max_ = maxTransform.GetComponent<UILabel>();
			}

			Transform nowTransform = this.transform.FindChild( "label_now" );
			if (nowTransform != null)
			{
				this.label_now_ = nowTransform.GetComponent<UILabel>();
			}

			// バー表示なら設置
			if (isBar_ == true)
			{
				Transform barTransform = this.transform.FindChild( "Bar" );
				if (barTransform != null)
				{
					barSprite_ = barTransform.GetComponent<UISprite>();
					barDistance_ = barSprite_.width;
				}
				else
				{
					// Without a Bar child the gauge shows labels only.
					isBar_ = false;
				}
			}
		}

		// Gauge設置
		UpData(_maxValue, _nowValue);

		setEnd_ = true;
	}

	/// <summary>
	/// LevelをLavelLabelに設置
	/// </summary>
	public void SetLevel(int _lv)
	{
		Transform levelTransform = this.transform.FindChild( "label_lv" );
		if (levelTransform != null)
		{
			UILabel label = levelTransform.GetComponent<UILabel>();
			label.text = _lv.ToString();
		}
	}

	/// <summary>
	/// UserLevelからレベル経験値を取得して設置
	/// </summary>
	public void SetLevel()
	{
		int maxValue = 100;
		int nowValue = 0;

		MasterMercenaryExp dataLv;
		MasterMercenaryExp dataLvBefore;

		// When Level + 1 reaches the table count there is no next entry, so the last two entries
		// are used and the bar is shown full.
		if (Singleton<UserDataManager>.instance.Level + 1 >= MasterMercenaryExp.Load().Count)
		{
			// 最大レベルに達していれば、最大経験値に到達しているものとする
			dataLv = MasterMercenaryExp.GetData(0, MasterMercenaryExp.Load().Count - 1);
			dataLvBefore = MasterMercenaryExp.GetData(0, MasterMercenaryExp.Load().Count - 2);

			if (dataLv != null && dataLvBefore != null)
			{
				maxValue = dataLv.exp_ - dataLvBefore.exp_;
				nowValue = maxValue;
			}
		}
		else
		{
			// レベルに合わせて経験値を取得
			dataLv = MasterMercenaryExp.GetData(0, Singleton<UserDataManager>.instance.Level + 1);
			// Example: entries of 100 exp at the current level and 250 at the next, with user Exp
			// 180, give a maximum of 150 and a value of 80; if either entry is null the defaults
			// 100 and 0 stay.
			dataLvBefore = MasterMercenaryExp.GetData(0, Singleton<UserDataManager>.instance.Level );

			if (dataLv != null && dataLvBefore != null)
			{
				maxValue = dataLv.exp_ - dataLvBefore.exp_;
				nowValue = Singleton<UserDataManager>.instance.Exp - dataLvBefore.exp_;
			}
		}

		// 設置
		SetLevel(Singleton<UserDataManager>.instance.Level);
		SetData(maxValue, nowValue, true);
	}

	/// <summary>
	/// ショップのダイアログを呼び出す
	/// </summary>
	public void OpenShopWinodw()
	{
		//-- google analytics
		GoogleAnalyticsManager.Instance.LogEvent("行動検証","精霊石「＋」ボタン","精霊石「＋」ボタン押下", 1 );

		//-- ダイアログの読み込み、表示
		Singleton<ResourceLoader>.instance.LoadPrefab (CmpUIShopWindow.PrefabPath, (GameObject _prefab) =>
		{
			// The prefab arrives through a callback, and the window is created under the "UI Root"
			// object only after it has loaded.
			GameObject rootObj = GameObject.Find("UI Root");
			GameObject tempObj = NGUITools.AddChild (rootObj, _prefab);

			StartCoroutine( this._OpenShopWindow(tempObj));
		});
	}

	/// <summary> Loadが完了したら呼び出される処理 </summary>
	private IEnumerator _OpenShopWindow( GameObject _obj )
	{
		// Waits one frame after the window is created before looking up its component and opening
		// it.
		yield return 0;

		CmpUIShopWindow cmpShopWindow = _obj.GetComponent<CmpUIShopWindow>();
		if (cmpShopWindow != null)
		{
			// 開く
			cmpShopWindow.OpenwWindow(null);

			// 閉じた時のDelegate
			cmpShopWindow.closeFinishDelegate_ = delegate()
			{
				// The created window instance is destroyed once its close has finished.
				Destroy( _obj );
			};
		}
    }

	/// <summary>
	/// ゲージアニメーション完了通知 を定義する
	/// </summary>
	/// <param name="_callback">ゲージアニメーション完了通知処理</param>
	public void SetGaugeAnimationFinished( GaugeAnimationFinished _callback )
	{
		// Only one callback is kept; each call replaces the previous one, and null clears it.
		this.gaugeFinishedDelegate_ = _callback;
	}
}
