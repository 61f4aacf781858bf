/*
 * Shows a tab's present count on a label, with a badge sprite sized to the text; a count of zero
 * blanks the label and collapses and disables the sprite.
 */
using UnityEngine;

/// <summary>
/// プレゼントの種類別に数字を出力
/// </summary>
public class CmpPresentBoxTopTabNotification : MonoBehaviour
{
	public UILabel label_value;
	public UISprite sprite_tab_;

	void Start ()
	{
	}

	void Update ()
	{
	}

	public void SetData(int _num)
	{
		//0の場合は空文字を流し込む
		label_value.text = ( _num == 0 ) ? string.Empty : _num.ToString();
		//アイコンのサイズに関しても補正をかける
		Vector2 labelSize = CmpAdventureMainWindowText.GetTextSize(label_value.text, label_value.fontSize, null);
		if(_num == 0)
		{
			sprite_tab_.SetDimensions(0, 0);
			sprite_tab_.enabled = false;
		}
		else
		{
			if(!sprite_tab_.enabled)
			{
				sprite_tab_.enabled = true;
			}
			// The badge is 40 units tall and 40 units wider than the text; for example, text 20
			// wide gives a 60×40 badge.
			sprite_tab_.SetDimensions((int) labelSize.x + 40, 40);
		}
	}
}
