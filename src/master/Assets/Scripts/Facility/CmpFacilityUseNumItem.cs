/*
 * One before/after value row of the construction window, shown either with an icon sprite or with
 * a text name. Each setter turns on its own part and hides the other, so a reused row never shows
 * both.
 */
using UnityEngine;

/// <summary>
/// 建設ウィンドウの変化前・変化後の値一つ(アイコンか項目名と値).
/// </summary>
public class CmpFacilityUseNumItem : MonoBehaviour
{
	public static readonly string PrefabPath = "Prefabs/Facility/FacilityUseNumItem";

	public UISprite icon_;
	public UILabel label_name_;
	public UILabel label_value_;

	// アイコンと値
	public void SetIconType( string _iconName, string _value )
	{
		icon_.gameObject.SetActive( true );
		icon_.spriteName = _iconName;
		label_name_.gameObject.SetActive( false );
		label_value_.text = _value;
	}

	// 項目名と値
	public void SetTextType( string _name, string _value )
	{
		icon_.gameObject.SetActive( false );
		label_name_.gameObject.SetActive( true );
		label_name_.text = _name;
		label_value_.text = _value;
	}
}
