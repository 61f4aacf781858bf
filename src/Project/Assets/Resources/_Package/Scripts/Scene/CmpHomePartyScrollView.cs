/*
 * Lays the home screen's party units out on a curved NGUI wrap list that scrolls sideways, and
 * fills a detail window for whichever unit sits at the center. A SetData call builds the unit
 * objects and the evolution icon once, gives them sprites, then starts Reset, which sizes and
 * re-centers the list and hooks onCenter. While scrollFlag_ is set (by Reset or a drag start, and
 * cleared when scrolling stops), Update reruns UIScrollAnimation each frame to place, scale and
 * layer every unit by its distance from the panel center. onCenter and the tap handlers find the
 * centered unit by matching the object names given at creation.
 */
using System.Collections;
using UnityEngine;

public class CmpHomePartyScrollView : MonoBehaviour {
  /// <summary>
  /// Built once by CreateUnit and kept for the life of the component; null until the first SetData
  /// call, and every per-unit method checks for that.
  /// </summary>
  private CmpHomePartyUnit[] cmpHomePartyUnit_ = null;

  public GameObject datailWindow_;

  public UIScrollView scrollView_;

  public UIWrapContent wrap_;

  public Transform CenterAnchor;

  public Transform PointAnchor;

  public UIPanel panel_actionTouch_ = null;

  public GameObject preUnit_;

  private UIPanel scrollPanel_ = null;

  private UICenterOnChild centerOnChild_ = null;

  private CmpUnitIconEvolution cmpUnitIconEvolution_ = null;

  private Vector3 tapPosition_;

  /// <summary>
  /// True while the list is being dragged or reset; Update reruns the curve layout only while it is
  /// set, so a still list does no per-frame work.
  /// </summary>
  private bool scrollFlag_;

  private void Awake () {
    scrollFlag_ = false;
    scrollPanel_ = scrollView_.GetComponent<UIPanel>();
    centerOnChild_ = wrap_.GetComponent<UICenterOnChild>();
	}

  private void Start() {
    // スクロールの開始と終了時のイベント
    scrollView_.onDragStarted = onDragStarted;
    scrollView_.onStoppedMoving = onStoppedMoving;
  }

  private void OnDestroy() {
    if (cmpHomePartyUnit_ != null) {
      for (int i = 0; i < cmpHomePartyUnit_.Length; i++) {
        cmpHomePartyUnit_[i] = null;
      }

      cmpHomePartyUnit_ = null;
    }

    datailWindow_ = null;

    scrollView_ = null;

    wrap_ = null;

    CenterAnchor = null;

    PointAnchor = null;

    panel_actionTouch_ = null;

    preUnit_ = null;

    scrollPanel_ = null;

    centerOnChild_ = null;

    cmpUnitIconEvolution_ = null;
  }

  private void Update () {
	  if(scrollFlag_){
      UIScrollAnimation();
    }
	}

  /// <summary>
  /// Front-face mode: makes sure the unit objects exist, then gives each unit its face sprite and a
  /// frame sprite chosen by rarity. A unit whose face asset is not in the list still gets its
  /// frame, with a null face sprite.
  /// </summary>
  public void SetData_Front(AllInOneUnitData[] _units, System.Collections.Generic.Dictionary<string, UnitAsset> _unitAssetList,
    UnitOptionAsset _unitOptionAsset) {
    // On a later call the existing objects are reused, so the units passed here are ignored and
    // only the units from the first call get new sprites.
    CreateObject(_units);

    for (int cntLoop = 0; cntLoop < cmpHomePartyUnit_.Length; cntLoop++) {
      CmpHomePartyUnit wkUnitObj = cmpHomePartyUnit_[cntLoop];

      if (wkUnitObj == null) {
        continue;
      }

      if (wkUnitObj.data_ == null) {
        continue;
      }

      MasterUnitData wkMaster = wkUnitObj.data_.master_;

      // 顔グラフィック取得
      Sprite wkSpriteFront = null;
      if (_unitAssetList != null && _unitAssetList.ContainsKey(wkMaster.imgName_)) {
        wkSpriteFront = _unitAssetList[wkMaster.imgName_].GetFront2Sprite();
      }

      // コマ取得
      Sprite wkSpriteKoma = null;
      if (_unitOptionAsset != null) {
        wkSpriteKoma = _unitOptionAsset.GetUnitKoma(wkMaster.rarity_);
      }

      // 画像セット
      wkUnitObj.SetUnitSprite_Front(wkMaster.rarity_, wkSpriteFront, wkSpriteKoma);
    }

    // リセット
    StartCoroutine(Reset());
  }

  /// <summary>
  /// Large-art mode: the player unit gets its front face in the FrontOnly layout, while every other
  /// unit gets its big standing sprite.
  /// </summary>
  public void SetData_Big(AllInOneUnitData[] _units, System.Collections.Generic.Dictionary<string, UnitAsset> _unitAssetList) {
    CreateObject(_units);

    for (int cntLoop = 0; cntLoop < cmpHomePartyUnit_.Length; cntLoop++) {
      CmpHomePartyUnit wkUnitObj = cmpHomePartyUnit_[cntLoop];

      if (wkUnitObj == null) {
        continue;
      }

      if (wkUnitObj.data_ == null) {
        continue;
      }

      MasterUnitData wkMaster = wkUnitObj.data_.master_;

      if (wkMaster.IsPlayer()) {
        // 顔グラフィック取得
        Sprite wkSprite = null;
        if (_unitAssetList != null && _unitAssetList.ContainsKey(wkMaster.imgName_)) {
          wkSprite = _unitAssetList[wkMaster.imgName_].GetFront2Sprite();
        }

        wkUnitObj.SetUnitSprite_Front(wkSprite);
      } else {
        // Big立ち絵取得
        Sprite wkSprite = null;
        if (_unitAssetList != null && _unitAssetList.ContainsKey(wkMaster.imgName_)) {
          wkSprite = _unitAssetList[wkMaster.imgName_].GetBigSprite();
        }

        wkUnitObj.SetUnitSprite_Big(wkSprite);
      }
    }

    // リセット
    StartCoroutine(Reset());
  }

  /// <summary>
  /// Both steps are guarded, so after the first SetData this does nothing.
  /// </summary>
  private void CreateObject(AllInOneUnitData[] _units) {
    // 進化コンポーネントの生成
    if (cmpUnitIconEvolution_ == null) {
      CreateUnitIconEvolution();
    }

    // パーティーユニットの生成
    if (cmpHomePartyUnit_ == null) {
      CreateUnit(_units);
    }
  }

  /// <summary>
  /// Adds one child of the wrap from preUnit_ for each non-null unit. Names count only the created
  /// units, so with data [A, null, B] B becomes HomePartyUnit1; onCenter and DatailSceneCenterUnit
  /// rely on these names being distinct.
  /// </summary>
  private void CreateUnit(AllInOneUnitData[] _unit) {
    if (_unit == null) {
      return;
    }

    // 2重生成防止
    if (cmpHomePartyUnit_ != null) {
      return;
    }

    var wkList = new System.Collections.ArrayList();
    foreach (var data in _unit) {
      if (data == null) {
        continue;
      }

      GameObject wkObj = NGUITools.AddChild(wrap_.gameObject, preUnit_);
      wkObj.name = "HomePartyUnit" + wkList.Count.ToString();
      var wkUnit = wkObj.GetComponent<CmpHomePartyUnit>();
      wkUnit.SetUnitData(data);
      wkList.Add(wkUnit);
    }

    cmpHomePartyUnit_ = CommonUtility.ListToArray<CmpHomePartyUnit>(wkList);

    wkList.Clear();
    wkList = null;
  }

  /// <summary>
  /// Places one evolution display inside the detail window's Window sprite, sized to fit it, with
  /// its frame hidden and its content empty until onCenter fills it.
  /// </summary>
  private void CreateUnitIconEvolution() {
    if (cmpUnitIconEvolution_ != null) {
      return;
    }

    // 進化パーツを表示する枠
    var wkWindow = datailWindow_.transform.FindChild("Window").GetComponent<UISprite>();

    // 進化パーツのプレハブから生成して子に置く
    var wkPrefabBase = Singleton<ResourceLoader>.instance.LoadPrefab(CmpUnitIconEvolution.PrefabPath);
    var wkObj = NGUITools.AddChild(wkWindow.gameObject, wkPrefabBase);
    cmpUnitIconEvolution_ = wkObj.GetComponent<CmpUnitIconEvolution>();

    cmpUnitIconEvolution_.SetSpriteSizeNameL(true);

    // 横の描画サイズ
    var WIDTH_ADD_VALUE = 20f;
    // For a window 400 wide the display gets 380, and the x below becomes 190 minus one icon's
    // width.
    var wkWidth = wkWindow.width - WIDTH_ADD_VALUE;
    cmpUnitIconEvolution_.SetWidth(wkWidth);

    var wkSize = cmpUnitIconEvolution_.GetSize();
    var wkOneSize = cmpUnitIconEvolution_.GetOneSize();
    Vector2 wkPos = Vector2.zero;
    wkPos.x = wkWidth / 2 - wkOneSize.x; // 描画幅 - アイコン半分で左寄せ
    wkPos.y = wkWindow.height / 2; // 位置はウィンドウの半分
    wkObj.transform.localPosition = new Vector3(wkPos.x, wkPos.y);

    // デフォルトでは枠は表示しない
    cmpUnitIconEvolution_.SetBackVisble(false);

    // デフォルトでは空表示
    cmpUnitIconEvolution_.SetEvolution(0, 0, false);
  }

  /// <summary>
  /// Runs after each SetData. Item spacing is the view width less 20, split evenly among the units,
  /// so a 1000-wide view with five units places them 196 apart.
  /// </summary>
  private IEnumerator Reset () {
    scrollFlag_ = true;

    // アイテムの幅を設定する
    wrap_.itemSize = (int)((scrollPanel_.GetViewSize().x - 20) / cmpHomePartyUnit_.Length);

    // アイテムを並べ直す
    wrap_.SortBasedOnScrollMovement();
    // Waits one frame after re-sorting, before the center callback is hooked and the list is
    // repositioned and re-centered.
    yield return 0;

    // 動き終わったときのイベントを付ける
    centerOnChild_.onCenter = onCenter;

    // スクロール位置を戻す
    scrollView_.ResetPosition();

    // 見た目おかしくなるから一つずらす
    scrollView_.MoveRelative( new Vector3(-1f, 0f, 0f));

    // センターのユニットを検出
    centerOnChild_.Recenter();

    // スクロールUIを動かす
    UIScrollAnimation();
  }

  /// <summary>
  /// Bends the row into an arc and shrinks units that are away from the center. lineDistance is a
  /// unit's x offset from the panel's clip center; the angle is Atan2(lineDistance, -600), which is
  /// π at the center and 3π/4 at 600 to the right, and y is PointAnchor's y plus 600 times MyCos of
  /// that angle. Only x is kept from the unit's own position; y is replaced on every pass.
  /// </summary>
  public void UIScrollAnimation() {
    if (cmpHomePartyUnit_ == null) {
      return;
    }

    // ローカルのX位置をゲットする
    float panelX = scrollPanel_.clipOffset.x;

    // 各アイテムの位置と大きさを更新
    for ( int i=0; i<cmpHomePartyUnit_.Length; i++) {
      // 初期化されてなかったら
      if(cmpHomePartyUnit_[i] == null){
        continue;
      }

      CmpHomePartyUnit wkUnitObj = cmpHomePartyUnit_[i];

      GameObject wkObj = wkUnitObj.gameObject;

      // 無効だったら
      if (wkObj.activeSelf == false) {
        continue;
      }

      // 各アイテムのローカルXをゲットする
      Vector3 itemPosition = wkObj.transform.localPosition;
      // スクロールビューの中心からアイテムの距離を割り出す
      float lineDistance = itemPosition.x - panelX;

      // 半径
      float R = 600f;
      // 半径から中心へ伸ばした時の弧度
      float CR = Mathf.Atan2(lineDistance, -R);
      // 半径をコサインに変える
      float y = PointAnchor.localPosition.y + R * CommonUtility.MyCos(CR);
      // Absolute distance from the center, used for both the scale and the overlap correction.
      float x = lineDistance * (lineDistance > 0 ? 1f : -1f);

      Vector3 wkPos = wkObj.transform.localPosition;
      wkPos.y = y;
      wkUnitObj.SetPosition(wkPos);

      // Scale falls in a straight line with distance: in a 1000-wide view a centered unit gets 1,
      // a unit 250 away gets 0.75, and one a full view width away gets 0.
      float tempX = 1f / scrollPanel_.GetViewSize().x * (scrollPanel_.GetViewSize().x - x);
      wkUnitObj.SetScale(new Vector3(tempX, tempX, 1f));

      // Nearer units draw on top: scale 1 gives depth 50, and scale 0.75 gives 37.
      int depth = (int)(tempX * 50);
      wkUnitObj.SetDepth(depth);

      // キャラ相互の見切れ防止
      Vector3 updatePos = Vector3.zero;
      // Beyond a quarter of the usable width the sprite is pulled back toward the center. With a
      // 1000-wide view the threshold is 245, so a unit 300 right of center at scale 0.7 moves its
      // sprite 55 × 2 / 0.7 ≈ 157 to the left.
      var wkItemSizeX = (scrollPanel_.GetViewSize().x - 20) / 4;
      if (x > wkItemSizeX) {
        float sca = 1f / tempX * 2f;
        updatePos.x = (x - wkItemSizeX) * sca * (lineDistance > 0 ? -1f : 1f);
      }

      wkUnitObj.SetSpritePosition(updatePos);
    }
  }

  /// <summary>
  /// Fills the Name, Lv and Species labels; for the player unit the account's user name replaces
  /// the master name. A null unit leaves the labels as they were.
  /// </summary>
  private void SetDatailWindow(AllInOneUnitData _unit)
  {
    if (_unit != null)
    {
      string name = _unit.master_.name_;
      if (_unit.IsPlayer())
      {
        name = Singleton<UserDataManager>.instance.UserName;
      }

      // 名前
      datailWindow_.transform.FindChild("Window/Name").GetComponent<UILabel>()
        .text = "【" + name + "】";

      // レベル
      datailWindow_.transform.FindChild("Window/Lv").GetComponent<UILabel>()
        .text = _unit.lv_.ToString();

      // ユニット種族
      string label = "";
      label = MasterUnitData.GetLabel(_unit.master_.species_) + "・" + _unit.master_.subSpecies_.name_;

      datailWindow_.transform.FindChild("Window/Species").GetComponent<UILabel>()
        .text = label;
    }
  }

  /// <summary>
  /// Called by UICenterOnChild when a unit settles at the center. That unit is brightened, set to
  /// full scale and shown in the detail window and evolution display, and every other unit is
  /// dimmed. For the player the evolution display is emptied.
  /// </summary>
  private void onCenter(GameObject _obj){
    if(cmpHomePartyUnit_ == null){
      return;
    }
    
    for (int i = 0; i < cmpHomePartyUnit_.Length; i++) {
      CmpHomePartyUnit wkUnitObj = cmpHomePartyUnit_[i];

      if (wkUnitObj == null) {
        continue;
      }

      if (wkUnitObj.gameObject.name == _obj.name) {
        if (wkUnitObj.data_ == null) {
          continue;
        }

        wkUnitObj.SetColorUnitCenter(true);
        // The next UIScrollAnimation pass overwrites this scale whenever scrollFlag_ is set again.
        wkUnitObj.SetScale(Vector3.one);

        // ユニットスキルウィンドウの文言を設定
        SetDatailWindow(wkUnitObj.data_);
        
        if (cmpUnitIconEvolution_ != null) {
          if (wkUnitObj.data_.IsPlayer()) {
            cmpUnitIconEvolution_.SetEvolution(0, 0, false);
          } else {
            cmpUnitIconEvolution_.SetEvolution(wkUnitObj.data_.master_, false);
          }
        }
      } else {
        wkUnitObj.SetColorUnitCenter(false);
      }
    }
  }

  /// <summary>
  /// Plays the swipe sound and turns on per-frame layout until onStoppedMoving clears the flag.
  /// </summary>
  private void onDragStarted(){
    Singleton<SoundManager>.instance.Play(SoundType.SE, SoundResource.CommonSE(SoundResource.SE_COMMON_TYPE.SWIP));
    scrollFlag_ = true;
  }

  private void onStoppedMoving(){
    scrollFlag_ = false;
  }

  /// <summary>
  /// Records where a press began so TapUpParty can tell a tap from a drag.
  /// </summary>
  public void TapDownParty() {
    tapPosition_ = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1f));
  }

  public void TapUpParty() {
    Vector3 tapUpPosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1f));

    // A release within 0.3 world units of the press counts as a tap and opens the centered unit's
    // details; larger movements are treated as scrolling.
    if (Vector3.Distance(tapPosition_, tapUpPosition) < 0.3f) {
      DatailSceneCenterUnit();
    }
  }

  /// <summary>
  /// Finds the centered unit by object name and leaves the scene. The player unit goes to player
  /// info; any other unit goes to the unit list, with its partyId_ passed under InfoIndex. Only the
  /// first match is handled.
  /// </summary>
  public void DatailSceneCenterUnit(){
    if(cmpHomePartyUnit_ == null){
      return;
    }

    // 中心にあるオブジェクトを取得して
    GameObject centerObj = centerOnChild_.centeredObject;

    for (int i = 0; i < cmpHomePartyUnit_.Length; i++) {
      CmpHomePartyUnit wkUnitObj = cmpHomePartyUnit_[i];

      if (wkUnitObj == null) {
        continue;
      }

      // 同じ調べて
      if (wkUnitObj.gameObject.name != centerObj.name) {
        continue;
      }

      // プレイヤーならプレイヤー情報へ
      AllInOneUnitData centerUnit = wkUnitObj.data_;
      if (centerUnit.IsPlayer()) {
        // Footerから呼ぶ
        CmpFooterMenu.GotoPlayerInfoScene(null);
      } else {
        IntentManager intentManager = Singleton<IntentManager>.instance;

        IntentManager.Intent intent = intentManager.getIntent("UnitList");
        if (intent == null) {
          intent = new IntentManager.Intent();
          intentManager.putIntent("UnitList", intent);
          // Reads the intent again after storing it, so the value below is written to the instance
          // the manager returns for UnitList.
          intent = intentManager.getIntent("UnitList");
        }

        // 表示する中心のユニットのindexをセットして
        intent.putInt("InfoIndex", centerUnit.partyId_);

        Singleton<FadeManager>.instance.LoadLevel("UnitListScene");
      }
      break;
    }
  }

  /// <summary>
  /// Shows or hides the action-touch panel if one is assigned; without one the call does nothing.
  /// </summary>
  public void SetActionTouchPanel(bool _active) {
    if (panel_actionTouch_) {
      panel_actionTouch_.gameObject.SetActive(_active);
    }
  }
}
