/*
 * One row of needed materials that shows the material name and a value string in a given color;
 * the value can also be updated on its own.
 */
using UnityEngine;

/// <summary>
/// 作成必要素材の一行: 素材名と「所持数/必要数」.
/// </summary>
public class CmpNecessaryMaterialItem : MonoBehaviour
{
	//プレハブパス.
	public static readonly string PrefabPath = "Prefabs/Smithy/NecessaryMaterialItem";

	//コンポーネント.
	public UILabel labelName_;
	public UILabel labelValue_;

	public void SetData(string _name, string _value, Color _color)
	{
		labelName_.text = _name;
		UpdateValueData(_value, _color);
	}

	// 数の表示を変更(足りなければ灰色).
	public void UpdateValueData(string _value, Color _color)
	{
		labelValue_.text = _value;
		labelValue_.color = _color;
	}
}
