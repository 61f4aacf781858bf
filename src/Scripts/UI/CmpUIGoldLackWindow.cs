/*
 * Window shown when gold is short. It displays the needed, owned and missing amounts, and can open
 * the shop window as a temporary child of "UI Root". After the shop closes, successBuyDelegate_
 * runs only if the shop reports a purchase.
 */
using UnityEngine;

/// <summary>
/// ゴールド不足のウィンドウ. 必要・所持・不足のゴールドを出し、ショップを開ける.
/// ショップで購入できたらsuccessBuyDelegate_を呼ぶ.
/// </summary>
public class CmpUIGoldLackWindow : CmpUIWindow
{
	public static readonly string PrefabPath = "Prefabs/CommonUI/GoldLackWindow";

	public UILabel costLabel_;		// 必要
	public UILabel goldLabel_;		// 所持
	public UILabel lackLabel_;		// 不足

	public OnFinishDelegate successBuyDelegate_ = null;

	private CmpBaseScene baseScene_ = null;

	public void OpenWindow(CmpBaseScene _scene, int _cost)
	{
		baseScene_ = _scene;
		int gold = Singleton<UserDataManager>.instance.Gold;
		costLabel_.text = _cost.ToString();
		goldLabel_.text = gold.ToString();
		// The shortfall is never negative: cost 500 with 200 gold shows 300, while cost 500 with
		// 800 gold shows 0.
		lackLabel_.text = Mathf.Max(0, _cost - gold).ToString();
		Open();
	}

	public void OnClickShopButton()
	{
		GameObject obj = NGUITools.AddChild(GameObject.Find("UI Root"), Singleton<ResourceLoader>.instance.LoadPrefab(CmpUIShopWindow.PrefabPath));
		CmpUIShopWindow shop = obj.GetComponent<CmpUIShopWindow>();
		// The shop object is destroyed by its own close callback, so each press of the shop button
		// makes a new one.
		shop.closeFinishDelegate_ = delegate()
		{
			Destroy(obj);
			// isPurchased_ is read after the close, so any purchase made while the shop was open
			// counts.
			if (shop.isPurchased_ && successBuyDelegate_ != null)
			{
				successBuyDelegate_();
			}
		};
		shop.OpenwWindow(baseScene_);
	}

	public void OnClickCloseButton()
	{
		Close();
	}
}
