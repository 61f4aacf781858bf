/*
 * Opens a news web view dialog on the "UI Root" object at 1280 by 720 and passes it the news text.
 * It then fires closedDelegate_ at once and destroys its own GameObject.
 */
using UnityEngine;


// ニュースを内部ブラウザに表示する
public class CmpHomeWebNews : MonoBehaviour
{
	public delegate void ClosedDelegate();

	public ClosedDelegate closedDelegate_;

	// 変更対象
	private CustomWebView.WebViewDialogManager webviewDialog_;

	void Start()
	{
	}

	void Update()
	{
	}

	public void CreateWebView( string _body )
	{
		this.CreateWebView( WEBVIEW.HtmlUrl.NEWS, _body );
	}

	public void CreateWebView( string _http, string _body )
	{
		webviewDialog_ = new CustomWebView.WebViewDialogManager();
		webviewDialog_.show( GameObject.Find("UI Root"), _http, 1280, 720 );
		webviewDialog_.SetNewsText( _body );

		TapClose();
	}

	public void TapClose()
	{
		if (closedDelegate_ != null)
		{
			closedDelegate_();
		}

		Destroy( this.gameObject );
	}
}
