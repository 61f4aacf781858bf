/*
 * Fills one result entry with the unit image, the new marker, an optional rarity sprite and an
 * evolution icon sized to the item's UISprite, then readies its tween; the present data is kept
 * for readers of the unit property.
 */
using UnityEngine;

/// <summary>スライドガシャ、11連ガシャの結果で利用されるリザルトアイテム</summary>
public class CmpGetUnitResultItem : MonoBehaviour {
	public UI2DSprite	sprite_;
	public GameObject	objNew_;
	// レアリティを表すText.
	public UISprite		rarity_;
	
	API.PresentData		unit_;
	CmpUITweenControl	tweenControl_;

	/// <summary>
	/// 疑似コンストラクタ再来
	/// </summary>
	/// <param name="_sprite">ユニット画像</param>
	/// <param name="_new">新規かどうか</param>
	/// <param name="_unit">ユニット情報</param>
	/// <param name="_raritySprite">レアリティを表すText</param>
	public void SetData( Sprite _sprite, bool _new, API.PresentData _unit, string _raritySprite ,MasterUnitData _masterUnit) {
		objNew_.SetActive( _new );
		sprite_.sprite2D = _sprite;
		unit_		= _unit;

		// レアリティText
		if( !string.IsNullOrEmpty( _raritySprite ) ) {
			rarity_.gameObject.SetActive( true );
			rarity_.spriteName = _raritySprite;
		}

		var sp = GetComponent<UISprite>();
		// The evolution icon is added only when this object has a UISprite, and it is matched to
		// that sprite's width.
		if(sp){
			float spWidth = sp.width;
			CmpUnitIconEvolution icon = CmpUnitIconEvolution.CreateUnitFaceIconEvolution( gameObject, _masterUnit, spWidth);
			icon.SetDepth(15);
		}

		// Requires a CmpUITweenControl on the same object; Play is followed immediately by Stop,
		// leaving the tween halted for whoever reads tweenControl.
		tweenControl_ = GetComponent<CmpUITweenControl>();
		tweenControl_.Play();
		tweenControl_.Stop();
	}

	/// <summary>ツィーンコントロールクラス</summary>
	public CmpUITweenControl tweenControl {
		get { return tweenControl_; }
		set { tweenControl_ = value; }
	}

	/// <summary>リザルトアイテムが所有する unit</summary>
	public API.PresentData unit {
		get { return unit_; }
	}
}
