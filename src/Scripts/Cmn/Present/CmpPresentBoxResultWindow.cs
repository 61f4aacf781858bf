/*
 * Shows a text-only result window. SetText fills the title and three labels; closing re-enables
 * the present box scene's scroll icons and then destroys the window.
 */
using UnityEngine;

/// <summary>
/// プレゼントボックスの結果(文言だけ)のウィンドウ.
/// </summary>
public class CmpPresentBoxResultWindow : CmpUIWindow
{
	public UILabel label_text_;
	public UILabel label_subText1_;
	public UILabel label_subText2_;

	public void SetText(string _title, string _text, string _subText1, string _subText2)
	{
		SetTitle(_title);
		label_text_.text = _text;
		label_subText1_.text = _subText1;
		label_subText2_.text = _subText2;
	}

	public void TapCloseButton()
	{
		closeFinishDelegate_ = () =>
		{
			// Found by path when closing, so an object with that path and a CmpPresentBoxSceneMain
			// must exist then.
			GameObject.Find("RootObject/Script").GetComponent<CmpPresentBoxSceneMain>().SetTouchMainScrollIcon(true);
			Destroy(gameObject);
		};
		Close();
	}
}
