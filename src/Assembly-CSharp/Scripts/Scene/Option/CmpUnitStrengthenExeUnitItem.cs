/*
 * Shows one unit's icon: unit image, piece sprite, rarity sprite and evolution overlay. SetData
 * first clears everything through Init, then fills the parts that are assigned, so a null unit
 * leaves the item empty. The evolution component is created on the first SetData and reused
 * afterwards. A tap is passed on through tapFrameDelegate_.
 */
#define SB_DEBUG
using UnityEngine;
using Soldam;

/// <summary>
/// ユニットアイテム
/// ユニット覚醒とかに使うので強化固有の処理はこのクラスには 書かないで下さい。
/// </summary>
public class CmpUnitStrengthenExeUnitItem : MonoBehaviour 
{
	// ベースパネル
	public UIPanel panel_ = null;
	// 枠
	public UISprite sprite_frame_ = null;
	// ユニット画像
	public UI2DSprite sprite_unit_ = null;
	// 駒画像
	public UI2DSprite sprite_piece_ = null;
	// 駒画像（レアリティ5用）
	public UI2DSprite sprite_piece2_ = null;
	// レアリティ
	public UISprite sprite_rarity_ = null;
	// 属性
	public UISprite sprite_attribute_ = null;

	private CmpUnitIconEvolution cmpIconEvolution_;

public delegate void TapFrameDelegate();
public TapFrameDelegate tapFrameDelegate_ = null;

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		
	}
	
	/// <summary>
	/// This function is called when the MonoBehaviour will be destroyed.
	/// </summary>
	private void OnDestroy()
	{
		panel_ = null;
		
		sprite_frame_ = null;

		sprite_unit_ = null;

		sprite_piece_ = null;

		sprite_piece2_ = null;

		sprite_rarity_ = null;

		sprite_attribute_ = null;

		cmpIconEvolution_ = null;
	}
	
	/// <summary>
	/// 選択したユニットをセットします
	/// </summary>
	/// <param name="_unit">ユニットのImagです。</param>
	/// <param name="_piece">ユニットの駒</param>
	/// <param name="_unitData">ユニットデータ</param>
	public void SetData( Sprite _unit, Sprite _piece, AllInOneUnitData _unitData )
	{
		Init();
		
		// Init has already run, so a null unit leaves a blank item.
		if( _unitData == null ) return;
		
		if( sprite_unit_ ) {
			sprite_unit_.sprite2D = _unit;
		}
		// SR and higher rarities put the piece into sprite_piece2_; lower ones use sprite_piece_.
		if( _unitData.master_.rarity_ >= UnitParam.UNIT_RARITY.SR ) {
			if( sprite_piece2_ ) {
				sprite_piece2_.sprite2D = _piece;
			}
		} else {
			if( sprite_piece_ ) {
				sprite_piece_.sprite2D = _piece;
			}
		}
		if( sprite_rarity_ ) {
			// The sprite name uses rarity + 1, so the enum value 0 maps to "lea_1".
			sprite_rarity_.spriteName = ( "lea_" + ( (int)_unitData.master_.rarity_ + 1 ) );
		}
		if( cmpIconEvolution_ ) {
			cmpIconEvolution_.SetEvolution( _unitData.master_, false );
		} else {
			// Created under the frame, sized to the frame width, with a third of that width as the
			// second size argument.
			cmpIconEvolution_ = CmpUnitIconEvolution.CreateUnitListIconEvolution( sprite_frame_.gameObject, _unitData.master_, sprite_frame_.width, sprite_frame_.width/3, true, false );
		}
		
	}
	
	/// <summary>
	/// 表示の初期化関数
	/// </summary>
	public void Init()
	{
		if( sprite_unit_ ) {
			sprite_unit_.sprite2D = null;
		}
		if( sprite_piece_ ) {
			sprite_piece_.sprite2D = null;
		}
		if( sprite_piece2_ ) {
			sprite_piece2_.sprite2D = null;
		}
		if( sprite_rarity_ ) { 
			sprite_rarity_.spriteName = string.Empty;
		}
		if( sprite_attribute_ ) {
			// The attribute sprite is hidden here, and SetData never shows it again.
			sprite_attribute_.gameObject.SetActive (false);
		}
		if( cmpIconEvolution_ ) {
			// Resets the existing evolution display to zeros instead of destroying it.
			cmpIconEvolution_.SetEvolution( 0, 0, false );
		}
	}
	
	/// <summary>
	/// パネルの深さを設定する
	/// </summary>
	public void SetPanelDepth( int _depth ){
		if( panel_ ) {
			panel_.depth = _depth;
		}
	}
	

	/// <summary>
	/// タップ時に拡大表示します。
	/// </summary>
	public void TapMaterialFrame()
	{
		if( tapFrameDelegate_!=null ){
			tapFrameDelegate_();
		}
	}
}
