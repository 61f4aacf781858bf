/*
 * Fills one icon cell for a unit or a material. Each kind's setter hides the other kind's sprite,
 * and the shared SetData sets the icon and the name.
 */
using UnityEngine;

/// <summary>
/// 確認・結果ウィンドウに並べるアイコン(ユニットまたは素材)と名前.
/// </summary>
public class CmpPresentItemIcon : MonoBehaviour
{
	public UI2DSprite sp_icon_;
	public UI2DSprite sp_type_;
	public UI2DSprite sp_piece_;
	// 素材のアイコン
	public UISprite sp_item_;
	public UILabel label_name_;
	public UILabel label_num_;
	// 所持上限を超える印
	public UISprite unitMax_;

	public void SetUnitData(MasterUnitData _master, Sprite _type, Sprite _front, Sprite _piece)
	{
		sp_type_.sprite2D = _type;
		sp_piece_.sprite2D = _piece;
		sp_item_.gameObject.SetActive(false);
		unitMax_.gameObject.SetActive(false);
	}

	public void SetData(Sprite _icon, string _name, int _size, UnitParam.ATTRIBUTE[] _color)
	{
		SetData(_icon, _name, _size);
		label_num_.text = string.Empty;
	}

	public void SetData(Sprite _icon, string _name, int _size, int _count)
	{
		SetData(_icon, _name, _size);
		// A count of 0 or less leaves the number blank; 3 shows ×3.
		label_num_.text = _count > 0 ? "×" + _count : string.Empty;
	}

	public void SetItemData(UIAtlas _atlas, string _spriteName)
	{
		sp_item_.atlas = _atlas;
		sp_item_.spriteName = _spriteName;
		sp_icon_.gameObject.SetActive(false);
	}

	private void SetData(Sprite _icon, string _name, int _size)
	{
		sp_icon_.sprite2D = _icon;
		// Width and height both become _size, keeping the icon square.
		sp_icon_.SetDimensions(_size, _size);
		label_name_.text = _name;
	}
}
