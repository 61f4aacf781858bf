/*
 * Shows one fitment and toggles its lock through the server. isConnect_ blocks both a second lock
 * request and closing while a request is pending. The lock field and the marker change only after
 * the server confirms. Closing hands the fitment's master id and its final lock state to
 * closedDelegate_, then destroys the window.
 */
using UnityEngine;

/// <summary>
/// 装備詳細ウィンドウ: 名前・能力・ロック. ロックの切り替えはサーバーに送り、閉じると装備IDとロック状態を返して消える.
/// </summary>
public class CmpFitmentInfoWindow : CmpUIWindow
{
	public delegate void OnClosedDelegate(int _id, bool _lock);

	//プレハブパス.
	public static readonly string prefabPath = "Prefabs/Window/FitmentInfoWindow";

	//コンポーネント.
	public UILabel labelName_;
	public UILabel labelParam_;
	public GameObject frameLock_;

	//閉じた時のデリゲート.
	public OnClosedDelegate closedDelegate_;

	private CmpBaseScene scene_;
	private AllInOneFitmentData fitmentData_;
	private bool isConnect_ = false;

	public void SetBaseScene(CmpBaseScene _scene)
	{
		scene_ = _scene;
	}

	/// <param name="_unit">装備しているユニット(鍛冶場からはnull)</param>
	public void SetData(AllInOneFitmentData _fitmentData, AllInOneUnitData _unit)
	{
		fitmentData_ = _fitmentData;
		MasterFitmentData master = _fitmentData.master_;
		labelName_.text = master.name_ + " " + SmithyData.Statics.GetEquipRarityName(master.rank_);
		labelParam_.text = string.Format("体力{0} 攻撃{1} 防御{2} 魔力{3} 回避{4} 命中{5}", master.hp_, master.atk_, master.def_, master.int_, master.eva_, master.hit_);
		frameLock_.SetActive(fitmentData_.lock_);
		Open();
	}

	// ロックの切り替え.
	public void OnClickLockButton()
	{
		if (isConnect_)
		{
			return;
		}
		isConnect_ = true;
		// The target state is fixed before sending, so the reply applies exactly what was
		// requested.
		bool changeLock = !fitmentData_.lock_;
		scene_.ShowLoadingDialog();
		Singleton<API.Connector>.instance.UpdateFitment((API.Response _res) =>
		{
			scene_.DismissLoadingDialgog();
			isConnect_ = false;
			if (_res.isSuccess())
			{
				fitmentData_.lock_ = changeLock;
				frameLock_.SetActive(changeLock);
			}
			else
			{
				Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), (Dialog.DialogButtonType _type) =>
				{
					if (_type == Dialog.DialogButtonType.Positive)
					{
						// A retry recomputes the target from the unchanged lock_, so it asks for
						// the same change again.
						OnClickLockButton();
					}
				});
			}
		}, fitmentData_.master_.id_, changeLock);
	}

	public void OnClickCloseButton()
	{
		if (isConnect_)
		{
			return;
		}
		// The callback reads lock_ when it runs, so it reports any change made by a successful
		// request.
		closeFinishDelegate_ = () =>
		{
			if (closedDelegate_ != null)
			{
				closedDelegate_(fitmentData_.master_.id_, fitmentData_.lock_);
			}
			Destroy(gameObject);
		};
		Close();
	}
}
