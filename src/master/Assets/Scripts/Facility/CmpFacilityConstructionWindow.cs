/*
 * Shows the confirmation dialog for building a facility or raising it one level. SetData fills in
 * the title, the description, the sprite, a before/after comparison of every value that changes,
 * and the gold and material costs, then usually opens the window. The comparison compares the
 * master data for the next level with either the current level's data or the user's current caps,
 * and SetFacilityUseNumItem formats each row. If Yes is tapped without enough gold,
 * OpenGoldLackWindow opens a purchase window, and a successful purchase re-runs SetData without
 * reopening. Yes and No otherwise call the caller's delegates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CmpFacilityConstructionWindow : CmpUIWindow
{
    public static readonly string PrefabPath = "Prefabs/Facility/ConstructionWindow";
    /// <summary>
    /// Index of the friend-cap slot in the value arrays built by SetData. A changed value in this
    /// slot goes to the separate Before2/After2 columns instead of the main list, and
    /// SetFacilityUseNumItem gives it a person-count suffix.
    /// </summary>
    public static readonly int CHANGE_VALUE_FRIEND_MAX = 5;

    public ButtonDelegate	yes_delegate_;
    public ButtonDelegate	no_delegate_;

    public UILabel			label_title_;
    public UILabel			label_changeDatail_;
    public UILabel			label_changeDatail2_;

    /// <summary>
    /// Arguments of the last SetData call, kept so the gold-purchase callback can rebuild the
    /// window for the same facility.
    /// </summary>
    private string	spriteName_;
    private bool	construction_;
    private CmpFacilityItem item_;
    /// <summary>
    /// Set by SetData. A gold shortfall keeps Yes tappable but sends the tap to the purchase window
    /// with goldCost_, while a material shortfall disables the Yes collider.
    /// </summary>
    private bool	goldCostOver_;
    private bool	materialCostOver_;
    private int		goldCost_;

    protected override void OnDestroy()
    {
        base.OnDestroy();

        yes_delegate_		= null;
        no_delegate_		= null;

        label_title_		= null;
        label_changeDatail_	= null;
        label_changeDatail2_	= null;

        item_ = null;
    }

    /// <summary>
    /// Same as the four-argument overload with _isOpen true, so the window opens once it is filled.
    /// </summary>
    public void SetData( string _spriteName, bool _construction, CmpFacilityItem _item )
    {
        SetData( _spriteName, _construction, _item, true );
    }

    /// <summary>
    /// Can run again on a window that is already showing; passing false for _isOpen refreshes the
    /// contents without calling Open, which is how the gold-purchase callback uses it.
    /// </summary>
    public void SetData( string _spriteName, bool _construction, CmpFacilityItem _item, bool _isOpen )
    {
        spriteName_		= _spriteName;
        construction_	= _construction;
        item_ = _item;

        // The level-up wording names the target level, level_ + 1, so a facility at level 2 is
        // offered Lv.3.
        label_title_.text = CmpFacilitySceneMain.GetFacilityName( _item.facilityType ) + ( _construction ? "を建てますか?" : "をLv." + ( _item.facilityData.level_ + 1 ) + "にレベルアップしますか?" );
        windowUISprite_.transform.FindChild( "YesButton/Label" ).GetComponent<UILabel>().text = _construction ? "建設する" : "レベルアップする";
        label_changeDatail_.text = CmpFacilitySceneMain.GetFacilityDetailText( _item.facilityType );
        label_changeDatail2_.text = CmpFacilitySceneMain.GetFacilityDetail2Text( _item.facilityType );
        windowUISprite_.transform.FindChild( "Img" ).GetComponent<UISprite>().spriteName = _spriteName;

        // The arrow sprite between the before and after columns is hidden only for the Smithy.
        GameObject slideArrowObject = windowUISprite_.transform.FindChild( "ChangeWindow/Sprite" ).gameObject;
        if ( _item.facilityType == CmpFacilitySceneMain.FacilityType.Smithy )
        {
            slideArrowObject.SetActive( false );
        }
        else
        {
            slideArrowObject.SetActive( true );
        }
        GameObject parentObject = windowUISprite_.transform.FindChild( "ChangeWindow/Befor" ).gameObject;
        GameObject parentObject2 = windowUISprite_.transform.FindChild( "ChangeWindow/After" ).gameObject;
        GameObject parentObject3 = windowUISprite_.transform.FindChild( "ChangeWindow/Before2" ).gameObject;
        GameObject parentObject4 = windowUISprite_.transform.FindChild( "ChangeWindow/After2" ).gameObject;
        // 出し直す時は前の値を消す
        foreach ( CmpFacilityUseNumItem oldItem in windowUISprite_.transform.FindChild( "ChangeWindow" ).GetComponentsInChildren<CmpFacilityUseNumItem>( true ) )
            Destroy( oldItem.gameObject );
        // The next level's row must exist, because the Dictionary indexer throws if level_ + 1 has
        // no entry. At level 0 there is no current row, so masterDataBefore stays null.
        Dictionary<int, MasterFacilityData> table = MasterFacilityData.GetFacilityTable( CmpFacilitySceneMain.GetFacilityType( _item.facilityType ) );
        MasterFacilityData masterData = table[_item.facilityData.level_ + 1];
        MasterFacilityData masterDataBefore = null;
        if ( _item.facilityData.level_ != 0 )
            masterDataBefore = table[_item.facilityData.level_];

        // Fixed slot order: 0 food cap, 1 gold cap, 2 unit cap, 3 production limit, 4 production
        // volume, 5 friend cap. Slots 0-2 hold the master amounts, which the after row later adds
        // to the user's current cap; slot 5 already includes the current cap plus the next level's
        // bonus.
        int[] valueList	= new int[] {
            masterData		.maxFood_,
            masterData		.maxGold_,
            masterData		.maxUnit_,
            masterData		.productionLimit_,
            masterData		.productionVolume_,
            Singleton<UserDataManager>.instance.FriendMax + masterData.maxFriendPlus_,
        };
        // Slots 0-2 are 0 here, so any nonzero master amount counts as a change; the displayed
        // before value is replaced later. Production slots come from the current level, or 0 when
        // building from level 0. The friend slot is the current cap, so it differs only when
        // maxFriendPlus_ is nonzero.
        int[] valueBefore = null;
        if ( _item.facilityData.level_ != 0 )
        {
            valueBefore	= new int[] {
                0,
                0,
                0,
                masterDataBefore.productionLimit_,
                masterDataBefore.productionVolume_,
                Singleton<UserDataManager>.instance.FriendMax
            };
        }
        else
        {
            valueBefore	= new int[] {
                0,0,0,
                0,0,
                Singleton<UserDataManager>.instance.FriendMax
            };
        }


        // The first pass decides whether the friend row is shown (slide, HomeBase only) and counts
        // the other changed slots in noSlide_num, so the second pass can center the list.
        bool slide = false;
        int	noSlide_num = 0;

        // スライドの計算
        for ( int i = 0; i < valueList.Length; i++ )
        {
            // 差分があるやつをみる
            if ( valueList[i] != valueBefore[i] )
            {
                // 添え物HPの場合
                if ( i == CHANGE_VALUE_FRIEND_MAX  )
                {
                    // ベースの場合のみスライド発生
                    if ( _item.facilityType == CmpFacilitySceneMain.FacilityType.HomeBase )
                    {
                        slide = true;
                    }
                }
                else
                {
                    noSlide_num++;
                }
            }
        }

        // 左右分け
        bool leftOrRight = ((noSlide_num % 2) == 0) ? true : false;
        // index counts the rows placed so far. Rows alternate around y 0: index 0 at 0, 1 at +50,
        // 2 at -50, 3 at +100, 4 at -100. With an even total, leftOrRight shifts every row by -25,
        // so two rows sit at -25 and +25.
        int index = 0;
        for ( int i = 0; i < valueList.Length; i++ )
        {
            // 差分があるやつをみる
            if ( valueList[i] != valueBefore[i] )
            {
                // 添え物ＨＰの場合
                if ( i == CHANGE_VALUE_FRIEND_MAX  )
                {
                    // スライドフラグがたってる場合
                    if ( slide == true )
                    {
                        // The friend row goes into the Before2/After2 columns and keeps the
                        // prefab's default position.
                        GameObject beforeObject = NGUITools.AddChild( parentObject3, Singleton<ResourceLoader>.instance.LoadPrefab( CmpFacilityUseNumItem.PrefabPath ) );
                        CmpFacilityUseNumItem cmpUseNumItem = beforeObject.GetComponent<CmpFacilityUseNumItem>();
                        SetFacilityUseNumItem( _item.facilityType, cmpUseNumItem, i, valueBefore[i] );

                        GameObject afterObject = NGUITools.AddChild( parentObject4, Singleton<ResourceLoader>.instance.LoadPrefab( CmpFacilityUseNumItem.PrefabPath ) );
                        CmpFacilityUseNumItem cmpUseNumItem2 = afterObject.GetComponent<CmpFacilityUseNumItem>();
                        SetFacilityUseNumItem( _item.facilityType, cmpUseNumItem2, i, valueList[i] );
                    }
                }
                else
                {
                    // Although it is named changeX, this offset is applied to localPosition.y
                    // below.
                    bool lor = ( index ) % 2 == 0 ? true : false;
                    float changeX = lor ? ( index ) / 2 * -50f : ( index + 1 ) / 2 * 50f;
                    GameObject beforeObject = NGUITools.AddChild( parentObject, Singleton<ResourceLoader>.instance.LoadPrefab( CmpFacilityUseNumItem.PrefabPath ) );
                    CmpFacilityUseNumItem cmpUseNumItem = beforeObject.GetComponent<CmpFacilityUseNumItem>();
                    int numBefor = valueBefore[i];

                    // For the capacity slots, the before value is the user's current cap. When the
                    // friend row is also shown, the food and gold rows are moved up by 40 and 30.
                    switch ( i )
                    {
                        case 0:
                            numBefor = Singleton<UserDataManager>.instance.MaxFood;
                            if ( slide )
                                changeX += 40;
                            break;
                        case 1:
                            numBefor = Singleton<UserDataManager>.instance.MaxGold;
                            if ( slide )
                                changeX += 30;
                            break;
                        case 2:
                            numBefor = Singleton<UserDataManager>.instance.MaxUnit;
                            break;
                        // When a Lumber is built from level 0, slot 4 shows 100 as its before
                        // value; SetFacilityUseNumItem shows this slot as a percentage for Lumber.
                        case 4:
                            if ( ( _item.facilityData.level_ == 0 ) && ( _item.facilityType == CmpFacilitySceneMain.FacilityType.Lumber ) )
                                numBefor = 100;
                            break;
                    }
                    SetFacilityUseNumItem( _item.facilityType, cmpUseNumItem, i, numBefor );
                    Vector3 localPos = beforeObject.transform.localPosition;
                    localPos.y = changeX + ( leftOrRight ? -25f : 0 );
                    beforeObject.transform.localPosition = localPos;


                    GameObject afterObject = NGUITools.AddChild( parentObject2, Singleton<ResourceLoader>.instance.LoadPrefab( CmpFacilityUseNumItem.PrefabPath ) );
                    CmpFacilityUseNumItem cmpUseNumItem2 = afterObject.GetComponent<CmpFacilityUseNumItem>();
                    // The after row reuses the before row's position. For slots 0-2 it shows the
                    // current cap plus the master amount: MaxGold 1000 with maxGold_ 500 shows
                    // 1000, then 1500. Other slots show the next level's value as it is.
                    afterObject.transform.localPosition = localPos;
                    SetFacilityUseNumItem( _item.facilityType, cmpUseNumItem2, i, valueList[i] + ( ( ( i >= 0 ) && ( i <= 2 ) ) ? numBefor : 0 ) );
                    index++;
                }
            }
        }

        // The second detail label and the description font size of 30 are applied only when the
        // friend row is shown, and the arrow then moves to y 8.
        label_changeDatail2_.gameObject.SetActive( slide );
        if ( slide )
        {
            label_changeDatail_.fontSize = 30;

            Vector3 arrowPos = slideArrowObject.transform.localPosition;
            arrowPos.y = 8;
            slideArrowObject.transform.localPosition = arrowPos;
        }

        // The flags and the Yes collider are reset on every call, so a refresh after buying gold
        // starts over; only the material check below can disable Yes again.
        goldCostOver_ = false;
        materialCostOver_ = false;
        windowUISprite_.transform.FindChild( "YesButton" ).GetComponent<BoxCollider>().enabled = true;

        goldCost_ = masterData.reqMoney_;
        int StuffCost = masterData.reqStuff_;
        string goldCostStr = string.Empty;
        // Costs the user can't cover are wrapped in NGUI color markup. A gold shortfall only sets
        // its flag, while a material shortfall disables Yes below.
        if ( goldCost_ > Singleton<UserDataManager>.instance.Gold )
        {
            goldCostStr = "[ff0000]" + goldCost_ + "[-]";
            goldCostOver_ = true;
        }
        else
        {
            goldCostStr = "" + goldCost_;
        }

        string materialCostStr = string.Empty;
        if ( StuffCost > Singleton<UserDataManager>.instance.FacilitySutff )
        {
            materialCostStr = "[ff0000]" + StuffCost + "[-]";
            materialCostOver_ = true;
        }
        else
        {
            materialCostStr = "" + StuffCost;
        }

        // 必要ゴールド
        windowUISprite_.transform.FindChild( "CostWindow/UseGold" ).GetComponent<UILabel>().text = goldCostStr;
        // 必要素材
        windowUISprite_.transform.FindChild( "CostWindow/UseMaterial" ).GetComponent<UILabel>().text = materialCostStr;

        if ( materialCostOver_ == true )
            SetNotButton();

        if ( _isOpen == true )
        {
            Open();
        }
    }

    // 建築できないときのボタンを変更
    public void SetNotButton()
    {
        windowUISprite_.transform.FindChild( "YesButton" ).GetComponent<BoxCollider>().enabled = false;
    }
    // 建築である
    public void TapYesButton()
    {
        // With a gold shortfall, Yes plays the select sound and opens the purchase window instead
        // of confirming. Otherwise it calls yes_delegate_ and then plays the grade-up sound, and
        // it does nothing when no delegate is set.
        if ( goldCostOver_ == true )
        {
            Singleton<SoundManager>.instance.Play( SoundType.SE, CmpSEButton.GetSeName( ButtonSeType.SELECT ), 1f );
            OpenGoldLackWindow( goldCost_ );
        }
        else
        {
            if ( yes_delegate_ != null )
            {
                yes_delegate_();
                Singleton<SoundManager>.instance.Play( SoundType.SE, SoundResource.CommonSE( SoundResource.SE_COMMON_TYPE.BASE_GRADE_UP ), 1f );
            }
        }
    }
    // 中止する
    public void TapNoButton()
    {
        // When no_delegate_ is set, the caller decides what closing means. Without it, the window
        // closes itself and is destroyed through closeFinishDelegate_.
        if ( no_delegate_ != null )
        {
            no_delegate_();
        }
        else
        {
            Close();
            closeFinishDelegate_ = delegate
            {
                Destroy( gameObject );
            };
        }
    }

    /// <summary>
    /// Formats one comparison row. Slots 0 and 1 get an icon sprite (icon_2 for food, icon_3 for
    /// gold) with the number, and slot 5 gets a MAX label with a person suffix. Slots 2-4 get a
    /// text label, and for Lumber slot 4 becomes a time-reduction percentage. A null item is
    /// ignored, and any other slot number gets an empty label.
    /// </summary>
    public void SetFacilityUseNumItem( CmpFacilitySceneMain.FacilityType _facilityType, CmpFacilityUseNumItem _cmpUseNumItem, int _changeType, int _value )
    {
        string strValue = "" + _value + "";
        if ( _cmpUseNumItem != null )
        {
            if ( ( _changeType == 0 ) || ( _changeType == 1 ) )
            {
                string iconName = "icon_";
                if ( _changeType == 0 )
                {
                    iconName += "2";
                }
                if ( _changeType == 1 )
                {
                    iconName += "3";
                }
                _cmpUseNumItem.SetIconType( iconName, "" + _value + "" );
            }
            else
            {
                string textName = string.Empty;
                if ( _changeType == CHANGE_VALUE_FRIEND_MAX )
                {
                    textName = " MAX  ";
                    _cmpUseNumItem.SetTextType( textName, strValue + "人" );
                }
                else
                {
                    if ( _changeType == 2 ) // ユニット
                        textName = "ユニット:";
                    if ( _changeType == 3 ) // 生産上限
                    {
                        textName = "生産上限:";
                    }
                    if ( _changeType == 4 )
                    {
                        if ( _facilityType == CmpFacilitySceneMain.FacilityType.Lumber )
                        {
                            textName = "時間短縮:";
                            strValue = _value + "%";
                        }
                        else
                            textName = "生産量:";
                    }
                    _cmpUseNumItem.SetTextType( textName, strValue + "" );
                }
            }
        }
    }

    // 所持金不足表示
    public void OpenGoldLackWindow( int _cost )
    {
        // The prefab is loaded through a callback and added under the UI Root object; setup
        // continues in _OpenGoldLackWindow.
        Singleton<ResourceLoader>.instance.LoadPrefab( CmpUIGoldLackWindow.PrefabPath, delegate ( GameObject _prefab )
        {
            GameObject uiRoot = GameObject.Find( "UI Root" );
            GameObject obj = NGUITools.AddChild( uiRoot, _prefab );
            StartCoroutine( _OpenGoldLackWindow( obj, _cost ) );
        } );
    }

    /// <summary>
    /// Waits one frame after the object is added, then reads its component and opens it. If the
    /// component is missing, nothing further is done.
    /// </summary>
    private IEnumerator _OpenGoldLackWindow( GameObject _obj, int _cost )
    {
        yield return null;

        CmpUIGoldLackWindow cmpGoldLackWindow = _obj.GetComponent<CmpUIGoldLackWindow>();
        if ( cmpGoldLackWindow != null )
        {
            // Closing the purchase window destroys its object. A successful purchase rebuilds this
            // window in place with _isOpen false, which re-runs the cost checks against the new
            // gold amount.
            cmpGoldLackWindow.OpenWindow( null, _cost );
            cmpGoldLackWindow.closeFinishDelegate_ = delegate
            {
                Destroy( _obj );
            };
            cmpGoldLackWindow.successBuyDelegate_ = delegate
            {
                // 購入成功したら、設備施設購入ウインドウを作り、「はい」と押したときの挙動を予約する
                SetData( spriteName_, construction_, item_, false );
                CmpFacilitySceneMain cmpFSceneMain = GameObject.Find ("RootObject/Script").GetComponent<CmpFacilitySceneMain> ();
                cmpFSceneMain.UpDataStatusBar ();
            };
        }
    }
    /// <summary>
    /// Signature shared by the Yes and No callbacks: no arguments, no return value.
    /// </summary>
    public delegate void ButtonDelegate();
}
