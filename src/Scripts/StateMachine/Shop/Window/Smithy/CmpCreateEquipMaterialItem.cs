/*
 * One required-material row in the equipment-crafting window: the base row's name, value and
 * colour, plus a material icon.
 */
using UnityEngine;

/// <summary>
/// 装備作成個数選択ウィンドウの必要素材の一行: アイコン付き.
/// </summary>
public class CmpCreateEquipMaterialItem : CmpNecessaryMaterialItem
{
	//プレハブパス.
	public static new readonly string PrefabPath = "Prefabs/Smithy/CreateEquipMaterialItem";
	//足りている時の色.
	public static readonly Color NormalColor = Color.white;

	public UISprite spriteIcon_;

	public void SetData(string _name, string _value, Color _color, string _iconName, CmpSmithyScene _scene)
	{
		// The base overload fills the text and colour; this overload adds only the icon.
		SetData(_name, _value, _color);
		// The atlas is set before spriteName so that the name is looked up in the scene's material
		// atlas.
		spriteIcon_.atlas = _scene.materialAtlas_;
		spriteIcon_.spriteName = _iconName;
	}
}
