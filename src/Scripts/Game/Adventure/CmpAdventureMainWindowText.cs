/*
 * Types a text into a label one character at a time. SetText resets the state, Update reveals
 * characters as time passes, SetAllText jumps to the end, and isEnd tells the caller when the
 * whole text is shown. GetTextSize estimates a text's size without laying it out.
 */
using UnityEngine;

//--------------------------------------------
//アドベンチャーパートの文章ウィンドウ (名前と本文、本文は一文字ずつ流す)
//--------------------------------------------
public class CmpAdventureMainWindowText : MonoBehaviour {

	public UILabel label_name_;                           //名前
	public UILabel label_text_;                           //本文

	private string drawTextAll_ = string.Empty;            //表示する全文
	private int drawCount_;                                //表示済みの文字数
	private float textSpeed_;                              //一文字の秒数
	private float time_;                                   //前の文字からの時間

	void Update ()
	{
		// isEnd is also true before any SetText, because the empty text has length 0.
		if(isEnd)
			return;

		time_ += Time.deltaTime;
		// Several characters can appear in one frame: at 0.05 s per character and a 0.12 s frame,
		// two appear and 0.02 s carries over. The isEnd check stops at the full length, so
		// Substring never overruns, and a speed of 0 shows the whole text at once.
		while(!isEnd && time_ >= textSpeed_)
		{
			time_ -= textSpeed_;
			drawCount_++;
		}
		label_text_.text = drawTextAll_.Substring(0, drawCount_);
	}

	//文章セット
	public void SetText(string _name, string _text, float _textSpeed)
	{
		label_name_.text = _name;
		label_text_.text = string.Empty;
		drawTextAll_ = _text;
		drawCount_ = 0;
		textSpeed_ = _textSpeed;
		time_ = 0f;
	}

	//全文表示
	public void SetAllText()
	{
		drawCount_ = drawTextAll_.Length;
		label_text_.text = drawTextAll_;
	}

	//全文を表示し終えたかどうか
	public bool isEnd
	{
		get{return drawCount_ >= drawTextAll_.Length;}
	}

	/// <summary>
	/// 文章を表示した時の大きさ (全角は_fontSize、半角はその半分の幅、一行の高さは_fontSize)
	/// </summary>
	/// <param name="_text">文章</param>
	/// <param name="_fontSize">フォントサイズ</param>
	/// <param name="_font">フォント (nullは既定のフォント)</param>
	public static Vector2 GetTextSize(string _text, int _fontSize, Font _font = null)
	{
		Vector2 size = Vector2.zero;
		foreach(string line in _text.Split('\n'))
		{
			float width = 0f;
			// Character codes below 0x80 count as half width; at size 20, "ab" is 20 wide, and so
			// is one full-width character.
			foreach(char c in line)
				width += c < 0x80 ? _fontSize / 2f : _fontSize;
			size.x = Mathf.Max(size.x, width);
			// Every line, even an empty one, adds one font size of height.
			size.y += _fontSize;
		}
		return size;
	}
}
