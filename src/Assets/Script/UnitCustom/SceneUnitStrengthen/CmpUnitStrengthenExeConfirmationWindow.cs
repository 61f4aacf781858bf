/*
 * Confirmation dialog for spending materials or selling units. The unit SetWindow variants add one
 * icon per material unit under parent_materialUnit_; when selling, they switch to a sell-price
 * layout or a rare-unit warning layout. The material and fitment variants show one item under
 * parent_materialItem_ in a smaller layout. The unit variant turns touch input off, and touch
 * comes back when the Yes or No close finishes. Yes also clears the icons and calls
 * delegate_goResultWindow_.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmpUnitStrengthenExeConfirmationWindow : CmpUIWindow
{
	//===================================================
	//　public,protected変数
	//===================================================
    public GameObject objButton_;
    public GameObject objTitle_;
    public GameObject objText_;
    public GameObject objClose_;
    public GameObject objRearityCautionLabel_;
    public CmpHomeStatusBar myGold_;
    public GameObject preMaterialUnit_;
    public GameObject preMaterialItem_;
    public GameObject parent_materialItem_;
    public UIGrid parent_materialUnit_;
    public GoResultWindow delegate_goResultWindow_;

	//===================================================
	//　Unity関係
	//===================================================
	private void OnDestroy() 
	{
        base.OnDestroy();
        objButton_ = null;
        objTitle_ = null;
        objText_ = null;
        objClose_ = null;
        objRearityCautionLabel_ = null;
        myGold_ = null;
        preMaterialUnit_ = null;
        preMaterialItem_ = null;
        parent_materialItem_ = null;
        parent_materialUnit_ = null;
        delegate_goResultWindow_ = null;
	}

	//=================================================================
	//	通常関数
	//=================================================================
    public void SetWindow(AllInOneUnitData[] _data, Dictionary<string, UnitAsset> _unitAssets, UnitOptionAsset _optionAssets)
    {
        // The non-sell form adds the icons and opens the window with its default layout.
        SetWindow(_data, _unitAssets, _optionAssets, false, 0);
    }

	public void SetWindow(AllInOneUnitData[] _data, Dictionary<string, UnitAsset> _unitAssets, UnitOptionAsset _optionAssets, bool _sell, int _gold)
	{
        // Touch stays off until the close callback of TapYesButton or TapNoButton turns it back
        // on.
        CmpTouchManager.SetTouchable(false);

        //基本
        SetUnitItem(_data, _unitAssets, _optionAssets);

        if (_sell)
        {
            // A gold value of -1 selects the rare-unit warning instead of a price.
            if(_gold == -1)
            {
                SetSellConfimationData();
            }
            else
            {
                SetSellData(_gold);
            }
        }
        else
        {
            Open();
        }
	}

    /// <summary>
    /// Creates an icon for each non-null entry and names it MaterialUnit plus its array index so
    /// ItemClear can find it. Skipped null entries leave gaps in the numbering.
    /// </summary>
    private void SetUnitItem(AllInOneUnitData[] _data, Dictionary<string, UnitAsset> _unitAssets, UnitOptionAsset _optionAssets)
    {
        //生成
        string materialUnit = "MaterialUnit";
        if (_data != null)
        {
            for (int i = 0; i < _data.Length; ++i)
            {
                if(_data[i] == null)
                {
                    continue;
                }

                GameObject unitObject = NGUITools.AddChild(parent_materialUnit_.gameObject, preMaterialUnit_);
                CmpUnitStrengthenExeUnitItem item = unitObject.GetComponent<CmpUnitStrengthenExeUnitItem>();

                unitObject.name = materialUnit + i.ToString();

                item.SetPanelDepth(13);

                Sprite sprite = null;
                // A missing asset leaves the portrait null; the frame still comes from the unit's
                // rarity.
                if (_unitAssets.ContainsKey(_data[i].master_.imgName_))
                {
                    sprite = _unitAssets[_data[i].master_.imgName_].GetFrontSprite();
                }

                Sprite frame = _optionAssets.GetUnitKoma(_data[i].master_.rarity_);

                item.SetData(sprite, frame, _data[i]);
            }

            //再配置
            parent_materialUnit_.Reposition();
        }

        //レアユニットのワーニング
        if(objRearityCautionLabel_ != null)
        {
            // The caution label is turned on whenever it is assigned, both for selling and for
            // strengthening.
            objRearityCautionLabel_.SetActive(true);
        }
    }

    public void SetWindow(AllInOneMaterialData _data, int _num, UIAtlas _atlas)
    {
        SetData("素材");

        //古いデータ削除
        string materialName = "MaterialItem";
        // Any earlier item named MaterialItem is destroyed before a new one is added. Unity's
        // Destroy takes effect at the end of the frame.
        Transform beforeTransform = parent_materialItem_.transform.FindChild(materialName);
        if(beforeTransform != null)
        {
            //古いデータ削除
            Destroy(beforeTransform.gameObject);
        }

        GameObject itemObject = NGUITools.AddChild(parent_materialItem_.gameObject, preMaterialItem_);
        // The collider is removed so the preview item does not react to taps.
        Destroy(itemObject.GetComponent<BoxCollider>());
        itemObject.name = materialName;
        CmpMaterialItem item = itemObject.GetComponent<CmpMaterialItem>();
        item.SetData(_data, _num, _atlas);

        Open();
    }

    public void SetWindow(AllInOneFitmentData _data, int _num, UIAtlas _atlas)
    {
        SetData("装備品");

        //古いデータ削除
        string materialName = "MaterialItem";
        Transform beforeTransform = parent_materialItem_.transform.FindChild(materialName);
        if(beforeTransform != null)
        {
            //古いデータ削除
            Destroy(beforeTransform.gameObject);
        }

        GameObject itemObject = NGUITools.AddChild(parent_materialItem_.gameObject, preMaterialItem_);
        Destroy(itemObject.GetComponent<BoxCollider>());

        itemObject.name = materialName;
        CmpMaterialItem item = itemObject.GetComponent<CmpMaterialItem>();
        item.SetData(_data, _num, _atlas);

        Open();
    }

    /// <summary>
    /// Switches to the 400-high layout used for material and fitment confirmation. It hides the
    /// title icon, puts _type into the title and the question, and repositions the close button,
    /// buttons, title and text.
    /// </summary>
    private void SetData(string _type)
    {
        //他ウィンドウと表示系統違うから空白
        objTitle_.transform.FindChild("Icon").gameObject.SetActive(false);
        objTitle_.transform.FindChild("Value").GetComponent<UILabel>().text = _type + "強化";
        float height = 400;
        // The old height must be read before SetDimensions runs. The close button moves by half
        // the height change; for example, shrinking from 600 to 400 lowers it by 100.
        float windowSub = objClose_.transform.localPosition.y - (windowUISprite_.height - height) / 2.0f;
        windowUISprite_.SetDimensions(windowUISprite_.width, (int)height);
        objClose_.transform.localPosition = new Vector3(objClose_.transform.localPosition.x, windowSub, 0);
        objButton_.transform.localPosition = new Vector3(objButton_.transform.localPosition.x, -120, 0);
        objTitle_.transform.localPosition = new Vector3(objTitle_.transform.localPosition.x, 150, 0);
        objText_.transform.localPosition = new Vector3(objText_.transform.localPosition.x, 70, 0);
        objText_.GetComponent<UILabel>().text = _type + "を使って強化しますがよろしいですか?";
    }

    /// <summary>
    /// Sell layout: shows the price text, labels the Yes button as sell, and shows _gold in the
    /// Gold panel under the window sprite.
    /// </summary>
    private void SetSellData(int _gold)
    {
        //他ウィンドウと表示系統違うから空白
        objTitle_.transform.FindChild("Icon").gameObject.SetActive(false);
        objTitle_.transform.FindChild("Value").GetComponent<UILabel>().text = "ユニット売却";
        objText_.transform.localPosition = new Vector3(objText_.transform.localPosition.x, 205, 0);
        objText_.GetComponent<UILabel>().text = _gold + "ゴルドでユニットを売却します";
        objButton_.transform.localPosition = new Vector3(objButton_.transform.localPosition.x, -220, 0);
        objButton_.transform.FindChild("YesButton/Label").GetComponent<UILabel>().text = "売却する";
        windowUISprite_.transform.FindChild("Gold").gameObject.SetActive(true);
        windowUISprite_.transform.FindChild("Gold/Value").GetComponent<UILabel>().text = string.Empty + _gold;

        Open();
    }

    /// <summary>
    /// Rare-unit warning layout: shows the title icon, clears the body text, and hides both the
    /// Gold panel and the player's gold bar.
    /// </summary>
    private void SetSellConfimationData()
    {
        //他ウィンドウと表示系統違うから空白
        objTitle_.transform.FindChild("Icon").gameObject.SetActive(true);
        objTitle_.transform.FindChild("Value").GetComponent<UILabel>().text = "レアユニットが売却対象に含まれています";
        objText_.GetComponent<UILabel>().text = string.Empty;
        objButton_.transform.localPosition = new Vector3(objButton_.transform.localPosition.x, -220, 0);
        objButton_.transform.FindChild("YesButton/Label").GetComponent<UILabel>().text = "売却する";
        windowUISprite_.transform.FindChild("Gold").gameObject.SetActive(false);
        myGold_.gameObject.SetActive(false);

        Open();
    }

    /// <summary>
    /// Shows the player's gold bar; SetSellConfimationData hides it again.
    /// </summary>
    public void SetMyGold(int _max, int _now)
    {
        myGold_.gameObject.SetActive(true);
        myGold_.SetData(_max, _now, true);
    }

    public void ItemClear()
    {
        string materialUnit = "MaterialUnit";
        // Only the names MaterialUnit0 to MaterialUnit9 are searched, matching the index naming in
        // SetUnitItem.
        for (int i = 0; i < 10; ++i)
        {
            Transform obj = parent_materialUnit_.transform.FindChild(materialUnit + i.ToString());
            if(obj != null)
            {
                Destroy(obj.gameObject);
            }
        }
    }

    public void TapYesButton()
    {
        //閉じる
        Close();

        // Close is started first and the finish callback is assigned right after; when the
        // callback runs, it calls YesResult.
        closeFinishDelegate_ = () =>
        {
            YesResult();
        };
    }

    public void YesResult()
    {
        // The icons are cleared and touch is restored before control passes to the result window.
        ItemClear();
        CmpTouchManager.SetTouchable(true);
        //結果閉じる
        delegate_goResultWindow_();
    }

    public void TapNoButton()
    {
        //閉じる
        Close();

        // Cancelling restores touch and clears the icons without calling the result delegate.
        closeFinishDelegate_ = () =>
        {
            CmpTouchManager.SetTouchable(true);
            ItemClear();
        };
    }

    /// <summary>
    /// Callback type for moving on to the result window after Yes.
    /// </summary>
    public delegate void GoResultWindow();
}
