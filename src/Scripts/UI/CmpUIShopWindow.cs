// Stand-in for the shop window: the shop sells spirit stones through the app store's billing, which is not rebuilt.
// It answers unpaid: a purchase goes through only when a test sets Paid.
using UnityEngine;

/// <summary>
/// ショップ(課金). スタンドイン: 購入はいつも未払いで終わる.
/// </summary>
public class CmpUIShopWindow : CmpUIWindow
{
	public static readonly string PrefabPath = "Prefabs/CommonUI/ShopWindow";

	/// <summary>課金の答え. いつも未払い(テストだけが変える)</summary>
	public static bool Paid = false;

	public UILabel messageLabel_;

	/// <summary>このウィンドウで購入できたか</summary>
	public bool isPurchased_ = false;

	/// <param name="_scene">開いたシーン</param>
	public void OpenwWindow(CmpBaseScene _scene)
	{
		isPurchased_ = false;
		messageLabel_.text = string.Empty;
		Open();
	}

	public void OnClickBuyButton()
	{
		isPurchased_ = Paid;
		messageLabel_.text = Paid ? "購入しました。" : "購入できませんでした。";
	}

	public void OnClickCloseButton()
	{
		Close();
	}
}
