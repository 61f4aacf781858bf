/*
 * Shows one award as an icon and a "×N" count label. Both child widgets are looked up under this
 * object in Awake, in Start and again inside SetType and SetValue whenever still null. Because of
 * this, the setters work even when another component calls them before this panel's own Awake has
 * run.
 */
using UnityEngine;

public class CmpWindowAwardPanel : MonoBehaviour {

	//アイテムタイプ.
	public enum TYPE
	{
		FOOD = 0,
		GOLD,
		MATERIAL,
	}

	//画像.
	private UILabel labelValue_;
	private UISprite spriteIcon_;
	
	void Awake () {
		if (spriteIcon_ == null) {
			spriteIcon_ = gameObject.FindDeep("icon").GetComponent<UISprite>();
		}
		if (labelValue_ == null) {
			labelValue_ = gameObject.FindDeep("label_award_value").GetComponent<UILabel>();
		}
	}
	
	// Use this for initialization
	void Start () {
		if (spriteIcon_ == null) {
			spriteIcon_ = gameObject.FindDeep("icon").GetComponent<UISprite>();
		}
		if (labelValue_ == null) {
			labelValue_ = gameObject.FindDeep("label_award_value").GetComponent<UILabel>();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	// タイプをセット.
	public void SetType(TYPE _type)
	{
		if (spriteIcon_ == null) {
			spriteIcon_ = gameObject.FindDeep("icon").GetComponent<UISprite>();
		}
		switch (_type) {
		case TYPE.FOOD:
			spriteIcon_.spriteName = "icon_parts2";
			break;
			
		case TYPE.GOLD:
			spriteIcon_.spriteName = "icon_parts3";
			break;
			
		case TYPE.MATERIAL:
			spriteIcon_.spriteName = "icon_parts7";
			break;
		}
	}

	// 数値をセット.
	public void SetValue( int _value)
	{
		if (labelValue_ == null) {
			labelValue_ = gameObject.FindDeep("label_award_value").GetComponent<UILabel>();
		}
		// Example: a value of 250 displays as "×250".
		labelValue_.text = "×" + _value;
	}
}
