using UnityEngine;
/// <summary>
/// 獲得したアビリティ
/// </summary>
public class CmpGetAbilityItem : MonoBehaviour {

	/// <summary>アビリティ</summary>
	public UISprite base_;
	/// <summary>アイコン</summary>
	public UI2DSprite icon_;
	/// <summary>名前</summary>
	public UILabel name_;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetData(MasterPartyAbilityData _ability, Sprite _icon)
	{
		// 色分けから
		AbilityParam.ABILITY_CATEGORY category = _ability.typeInfo_.category_;
		// An inactive ability always takes the passive colour, regardless of its type's category.
		if( !_ability.isActive_  ){
			category = AbilityParam.ABILITY_CATEGORY.PASSIVE;
		}
		base_.spriteName = AbilityColor.abilitySpriteName_ [category];
		// アイコン
		icon_.sprite2D = _icon;
		// 名前
		name_.text = _ability.name_;
	}

	public void SetData( API.AbilityData _ability )
	{
		// No sprite is given here, so icon_ is set to null.
		SetData (_ability.master_, null );
	}
}
