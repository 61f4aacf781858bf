/*
 * Shows stamina as current over max, a countdown to the next recovery, and a fill gauge. Update
 * adds recoveryValue_ every recoveryTime_ seconds until full and writes the value to
 * UserDataManager. Payment deducts at once and then animates the gauge down, pausing recovery
 * while isCharge_ is set. ShowChargeDialog asks whether to spend stones, and Charge calls the
 * server and resets the display from its reply.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// スタミナの表示(今/最大・次の回復まで・ゲージ).
/// 時間で回復し、狩りの分を払い(Payment)、スタミナの石で全回復する(ShowChargeDialog).
/// </summary>
public class CmpUIStamina : MonoBehaviour
{
	public delegate void OnStaminaDelegate();

	public UILabel staminaLabel_;		// 今/最大
	public UILabel timeLabel_;			// 次の回復まで
	public UISprite gauge_;

	public OnStaminaDelegate staminaAddDelegate_ = null;	// ＋ボタン
	public OnStaminaDelegate paymentDelegate_ = null;		// 払い終わり

	private CmpBaseScene scene_ = null;
	private int max_ = 0;
	private int now_ = 0;
	private float nextTime_ = 0.0f;		// 次の回復までの秒数
	private int recoveryTime_ = 300;	// 一回の回復の秒数
	private int recoveryValue_ = 1;		// 一回の回復量
	private bool isCharge_ = false;		// ゲージが動いている間

	public void SetScene(CmpBaseScene _scene)
	{
		scene_ = _scene;
	}

	/// <param name="_time">全回復までの秒数</param>
	/// <param name="_recoveryTime">一回の回復の秒数</param>
	/// <param name="_recoveryValue">一回の回復量</param>
	public void SetStamina(int _max, int _now, int _time, int _recoveryTime, int _recoveryValue)
	{
		max_ = _max;
		now_ = _now;
		recoveryTime_ = _recoveryTime;
		recoveryValue_ = _recoveryValue;
		// _time is the total time until full, and the countdown is the remainder of one interval.
		// With an interval of 300: 650 gives (649 % 300) + 1 = 50, 600 gives 300 rather than 0,
		// and 0 or less gives a full 300.
		nextTime_ = (_time > 0) ? ((_time - 1) % _recoveryTime) + 1 : _recoveryTime;
		UpdateView(now_);
	}

	void Update()
	{
		// Recovery stops when stamina is full and pauses while a payment animation runs.
		if (now_ >= max_ || isCharge_)
		{
			return;
		}
		nextTime_ -= Time.deltaTime;
		if (nextTime_ <= 0.0f)
		{
			// Adding the interval instead of resetting it carries any overshoot into the next
			// countdown. At most one recovery happens per frame.
			nextTime_ += recoveryTime_;
			now_ = Mathf.Min(max_, now_ + recoveryValue_);
			Singleton<UserDataManager>.instance.Stamina = now_;
		}
		UpdateView(now_);
	}

	private void UpdateView(int _now)
	{
		staminaLabel_.text = _now + "/" + max_;
		// When max_ is 0 the gauge is empty instead of dividing by zero.
		gauge_.fillAmount = (max_ > 0) ? Mathf.Clamp01((float)_now / max_) : 0.0f;
		int time = Mathf.CeilToInt(nextTime_);
		// A countdown of 125 s shows "02:05". The time is blank when stamina is full.
		timeLabel_.text = (_now >= max_) ? string.Empty : string.Format("{0:00}:{1:00}", time / 60, time % 60);
	}

	/// <summary>
	/// ゲージが動いている(払い中)か
	/// </summary>
	public bool IsCharge()
	{
		return isCharge_;
	}

	/// <summary>
	/// _valueを払えるか
	/// </summary>
	public bool CheckPayment(int _value)
	{
		return _value <= now_;
	}

	/// <summary>
	/// _valueを払い、ゲージが減り終わったらpaymentDelegate_を呼ぶ
	/// </summary>
	public void Payment(int _value)
	{
		StartCoroutine(_Payment(_value));
	}

	private IEnumerator _Payment(int _value)
	{
		isCharge_ = true;
		int before = now_;
		// Stamina is deducted and stored before the animation, so other code sees the new value at
		// once.
		now_ = Mathf.Max(0, now_ - _value);
		Singleton<UserDataManager>.instance.Stamina = now_;
		// The gauge steps down one point at a time, each step taking 0.5 / _value s, so a full
		// payment animates in about 0.5 s: paying 5 from 20 shows 20, 19, 18, 17, 16 at 0.1 s
		// each, then 15. With _value 0 the loop body never runs.
		for (int shown = before; shown > now_; shown--)
		{
			UpdateView(shown);
			yield return new WaitForSeconds(0.5f / _value);
		}
		UpdateView(now_);
		isCharge_ = false;
		// The callback runs only after isCharge_ is cleared, so recovery has already resumed when
		// it runs.
		if (paymentDelegate_ != null)
		{
			paymentDelegate_();
		}
	}

	/// <summary>
	/// ＋ボタン
	/// </summary>
	public void OnClickAddButton()
	{
		if (staminaAddDelegate_ != null)
		{
			staminaAddDelegate_();
		}
	}

	/// <summary>
	/// スタミナの石で全回復するかを聞き、「はい」で回復する
	/// </summary>
	/// <param name="_needStone">回復に要る石</param>
	/// <param name="_haveStone">持っている石</param>
	/// <param name="_finish">回復したら呼ぶ</param>
	public void ShowChargeDialog(GameObject _parent, int _needStone, int _haveStone, OnStaminaDelegate _finish = null)
	{
		Dialog.DialogItem item;
		if (_haveStone < _needStone)
		{
			// With too few stones, the dialog has only an OK button and no listener, so it closes
			// without recovering.
			item = Dialog.DialogManager.CreateDialog("スタミナ回復", string.Empty,
				"スタミナの石が足りません。\n(所持:" + _haveStone + "個)", null, "OK", true, (Dialog.DialogCallbackListener)null, false, _parent.transform);
		}
		else
		{
			item = Dialog.DialogManager.CreateDialog("スタミナ回復", string.Empty,
				"スタミナの石を" + _needStone + "個使って\nスタミナを全回復しますか？\n(所持:" + _haveStone + "個)", "いいえ", "はい", true,
				delegate(int _id, Dialog.DialogButtonType _type)
				{
					if (_type == Dialog.DialogButtonType.Positive)
					{
						Charge(_parent, _needStone, _finish);
					}
					// Returning true closes the dialog whichever button was pressed.
					return true;
				}, null, false, _parent.transform);
		}
		item.Show();
	}

	private void Charge(GameObject _parent, int _needStone, OnStaminaDelegate _finish)
	{
		if (scene_) { scene_.ShowLoadingDialog(); }
		Singleton<API.Connector>.instance.RecoveryStamina((API.Response _res) =>
		{
			if (scene_) { scene_.DismissLoadingDialgog(); }
			if (!_res.isSuccess())
			{
				// On error, a Positive answer sends the same recovery request again.
				Singleton<API.Connector>.instance.LaunchError(_res, _parent, (Dialog.DialogButtonType _type) =>
				{
					if (_type == Dialog.DialogButtonType.Positive)
					{
						Charge(_parent, _needStone, _finish);
					}
				});
				return;
			}
			API.StaminaRecovery recovery = _res.ReadStaminaRecovery();
			UserDataManager user = Singleton<UserDataManager>.instance;
			user.MaxStamina = recovery.stamina_max_;
			user.Stamina = recovery.stamina_;
			user.SpiritStone = recovery.sstone_;
			// Passing 0 for _time restarts the countdown at a full interval.
			SetStamina(recovery.stamina_max_, recovery.stamina_, 0, recoveryTime_, recoveryValue_);
			if (_finish != null)
			{
				_finish();
			}
		}, _needStone);
	}
}
