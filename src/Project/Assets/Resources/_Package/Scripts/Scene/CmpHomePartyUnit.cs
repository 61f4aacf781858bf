/*
 * Controls the sprites of one party unit on the home screen. One of three layouts is active, set
 * by whichever SetUnitSprite call ran last. Each of those calls first switches type_ and clears
 * all four sprites and the shadow position, so only the newest sprites remain. The scroll view
 * then sets the object's position, scale, depth and tint, and SetSpritePosition adds an offset for
 * the current layout to the inner sprites.
 */
using UnityEngine;

public class CmpHomePartyUnit : MonoBehaviour {

  public enum TYPE {
    Front,
    Big,
    FrontOnly,
  }
  readonly Color UNIT_OFF_COLOR = Color.gray;
  readonly Color UNIT_ON_COLOR = Color.white;

  /// <summary>
  /// The shadow sits 60 up by default; FrontOnly raises it by another 50, to 110.
  /// </summary>
  readonly Vector3 ShadowDefaultPos = new Vector3(0f, 60f, 0f);
  readonly Vector3 ShadowFrontOnlyPlasPos = new Vector3(0f, 50f, 0f);

  public UI2DSprite sprite_Big_;
  public UI2DSprite sprite_Front2_;
  public UI2DSprite sprite_Piece_;
  public UI2DSprite sprite_Piece2_;
  public UISprite sprite_shadow_;

  public AllInOneUnitData data_ { get; private set; }

  /// <summary>
  /// Current layout; only SetSpritePosition reads it.
  /// </summary>
  TYPE type_ = TYPE.Front;

  private void OnDestroy() {
    SpriteInit();

    sprite_Big_ = null;

    sprite_Front2_ = null;

    sprite_Piece_ = null;

    sprite_Piece2_ = null;

    sprite_shadow_ = null;

    data_ = null;
  }

  /// <summary>
  /// Empties every assigned sprite and returns the shadow to its default height; unassigned sprite
  /// fields are skipped.
  /// </summary>
  public void SpriteInit(){

    if (sprite_Big_) {
      sprite_Big_.sprite2D = null;
    }

    if (sprite_Front2_) {
      sprite_Front2_.sprite2D = null;
    }

    if (sprite_Piece_) {
      sprite_Piece_.sprite2D = null;
    }

    if (sprite_Piece2_) {
      sprite_Piece2_.sprite2D = null;
    }

    // 影の座標を戻しておく
    if (sprite_shadow_) {
      sprite_shadow_.transform.localPosition = ShadowDefaultPos;
    }
  }

  public void SetUnitData(AllInOneUnitData _data){
    data_ = _data;
  }

  public  void SetUnitSprite_Big(Sprite _big){
    ChangeType(TYPE.Big);

    if (sprite_Big_) {
      sprite_Big_.sprite2D = _big;
    }
  }

  /// <summary>
  /// Rarity SR and above fills the second frame sprite and anything below fills the first; the face
  /// goes into the same sprite either way.
  /// </summary>
  public void SetUnitSprite_Front(UnitParam.UNIT_RARITY _rarity, Sprite _front2, Sprite _piece) {
    if (_rarity >= UnitParam.UNIT_RARITY.SR) {
      SetUnitSprite_FrontBig(_front2, _piece);
    } else {
      SetUnitSprite_FrontSmall(_front2, _piece);
    }
  }

  public  void SetUnitSprite_FrontSmall(Sprite _front2, Sprite _piece){
    ChangeType(TYPE.Front);

    if (sprite_Front2_) {
      sprite_Front2_.sprite2D = _front2;
    }

    if (sprite_Piece_) {
      sprite_Piece_.sprite2D = _piece;
    }
  }

  public void SetUnitSprite_FrontBig(Sprite _front2, Sprite _piece2) {
    ChangeType(TYPE.Front);

    if (sprite_Front2_) {
      sprite_Front2_.sprite2D = _front2;
    }

    if (sprite_Piece2_) {
      sprite_Piece2_.sprite2D = _piece2;
    }
  }

  /// <summary>
  /// Player layout with no frame; the shadow is raised to the FrontOnly height.
  /// </summary>
  public  void SetUnitSprite_Front(Sprite _front2){
    ChangeType(TYPE.FrontOnly);

    // 影の座標を少し上に
    Vector3 pos = new Vector3(
      ShadowDefaultPos.x + ShadowFrontOnlyPlasPos.x, 
      ShadowDefaultPos.y + ShadowFrontOnlyPlasPos.y, 
      ShadowDefaultPos.z + ShadowFrontOnlyPlasPos.z);

    if(sprite_Front2_){
      sprite_Front2_.sprite2D = _front2;
    }

    if (sprite_shadow_) {
      sprite_shadow_.transform.localPosition = pos;
    }
  }

  /// <summary>
  /// Frame sprites sit one depth below the face and big sprites, so they draw behind them.
  /// </summary>
  public  void SetDepth(int _depth){
    if(sprite_Big_){
      sprite_Big_.depth = _depth;
    }
    if(sprite_Front2_){
      sprite_Front2_.depth = _depth;
    }
    if (sprite_Piece_) {
      sprite_Piece_.depth = _depth - 1;
    }
    if (sprite_Piece2_) {
      sprite_Piece2_.depth = _depth - 1;
    }
  }

  public  void SetPosition(Vector3 _pos){
    this.transform.localPosition = _pos;
  }
  /// <summary>
  /// Sets the local offsets of the face and big sprites. Big moves only the big sprite 160 down;
  /// FrontOnly moves only the face 50 down, which matches the shadow's extra raise; Front uses the
  /// offset as given.
  /// </summary>
  public void SetSpritePosition(Vector3 _pos) {
    Vector3 wkFrontPos = _pos;
    Vector3 wkBigPos = _pos;

    switch (type_) {
    case TYPE.Big:
      wkBigPos.y -= 160f;
      break;
    case TYPE.Front:
      break;
    case TYPE.FrontOnly:
      wkFrontPos = new Vector3(_pos.x - ShadowFrontOnlyPlasPos.x, _pos.y - ShadowFrontOnlyPlasPos.y, _pos.z - ShadowFrontOnlyPlasPos.z);
      break;
    }

    if (sprite_Front2_) {
      sprite_Front2_.transform.localPosition = wkFrontPos;
    }

    if (sprite_Big_) {
      sprite_Big_.transform.localPosition = wkBigPos;
    }
  }

  public  void SetScale(Vector3 _scale){
    this.transform.localScale = _scale;
  }

  /// <summary>
  /// Centered units are drawn white and the others gray; frame sprites are not tinted.
  /// </summary>
  public  void SetColorUnitCenter(bool _center){
    SetUnitColor(_center ? UNIT_ON_COLOR : UNIT_OFF_COLOR);
  }

  private void SetUnitColor(Color _color){
    if (sprite_Big_) {
      sprite_Big_.color = _color;
    }

    if (sprite_Front2_) {
      sprite_Front2_.color = _color;
    }
  }

  /// <summary>
  /// Switching clears every sprite, so the type must be set before any sprite is assigned.
  /// </summary>
  private void ChangeType(TYPE _type){
    type_ = _type;

    SpriteInit();
  }
}
