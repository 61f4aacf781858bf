/*
 * Opens one of the gacha-related pages in an in-app web view dialog, sized 1280 by 720 under the
 * UI Root object. It then destroys this window object and leaves the dialog in place.
 */
using UnityEngine;

/// <summary>
/// ガチャの詳細・特商法・資金決済法のページを内部ブラウザに出す.
/// </summary>
public class CmpGatshaWebWindow : MonoBehaviour
{
	public static readonly string PrefabPath = "Prefabs/Gatsha/GatshaWebWindow";

	private CustomWebView.WebViewDialogManager webviewDialog_;

	/// <summary>ガチャの詳細. _messageはガチャのお知らせの本文.</summary>
	public void OpenDatail(bool _isLimited, string _message)
	{
		Open(_isLimited ? WEBVIEW.HtmlUrl.GATSHA_LIMIT_DETAIL : WEBVIEW.HtmlUrl.GATSHA_DETAIL);
		// Must run after Open, which creates the dialog; Destroy in Open takes effect at frame
		// end, so the field is still usable here.
		webviewDialog_.SetNewsText(_message);
	}

	/// <summary>特定商取引法に基づく表記.</summary>
	public void OpenSPCMCode()
	{
		Open(WEBVIEW.HtmlUrl.SPECIFIC_GOODS);
	}

	/// <summary>資金決済法に基づく表示.</summary>
	public void OpenSettlement()
	{
		Open(WEBVIEW.HtmlUrl.FUND_SETTLEMENT);
	}

	private void Open(string _url)
	{
		webviewDialog_ = new CustomWebView.WebViewDialogManager();
		webviewDialog_.show(GameObject.Find("UI Root"), _url, 1280, 720);
		// 内部ブラウザは自分で閉じる
		Destroy(gameObject);
	}
}
