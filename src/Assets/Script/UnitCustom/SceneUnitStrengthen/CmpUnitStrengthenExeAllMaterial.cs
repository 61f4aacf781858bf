/*
 * Fills a grid of ten material-unit slots. The first call builds the slots from preUnitMaterial_
 * under parentGrid_ and wires each slot's tap to play the select sound and load
 * UnitStrengthenUnitSelectScene. Later calls reuse the slots and only rewrite their data. When
 * _attribute is set, a slot whose unit has an attribute shows the attribute icon, gray unless
 * CheckPossibleColor accepts the unit against the base unit.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmpUnitStrengthenExeAllMaterial : MonoBehaviour
{
	//===================================================
	//　public,protected変数
	//===================================================
    public GameObject preUnitMaterial_;
    public UIGrid parentGrid_;

	//===================================================
	//　private変数
	//===================================================
    CmpUnitStrengthenExeUnitItem[] cmpUnitItems_;

	//===================================================
	//　Unity関係
	//===================================================
	private void Awake() 
	{
	}

	private void Start() 
	{
	}

	private void Update() 
	{
	}

	//===================================================
	//　初期化関係
	//===================================================
    public void SetMaterialUnitImage(AllInOneUnitData[] _allUnit, bool _attribute, AllInOneUnitData _baseUnit, Dictionary<string, UnitAsset> _unitAssetList, UnitOptionAsset _unitOptionAsset, bool _tutorial = false)
    {
        //初期化
        if (cmpUnitItems_ == null)
        {
            // This is the fixed slot count. _allUnit is read by the same index, so each unit goes
            // into the slot at its array position.
            cmpUnitItems_ = new CmpUnitStrengthenExeUnitItem[10];

            for (int i = 0; i < cmpUnitItems_.Length; ++i)
            {
                //生成
                GameObject gameObj = NGUITools.AddChild(parentGrid_.gameObject, preUnitMaterial_);
                gameObj.name = "Material" + i.ToString();

                CmpUnitStrengthenExeUnitItem cmpUnitItem = gameObj.GetComponent<CmpUnitStrengthenExeUnitItem>();
                cmpUnitItem.tapFrameDelegate_ = () =>
                {
                    Singleton<SoundManager>.instance.Play(SoundType.SE, CmpSEButton.GetSeName(ButtonSeType.SELECT));
                    Singleton<FadeManager>.instance.LoadLevel("UnitStrengthenUnitSelectScene");
                };

                // In tutorial mode the BoxCollider is removed so the slot cannot be tapped. This
                // only has an effect on the first call, when the slots are built.
                if(_tutorial)
                {
                    CommonExtensions.Destroy(gameObj.GetComponent<BoxCollider>());
                }

                cmpUnitItems_[i] = cmpUnitItem;
            }

            // Lays out the children once, after all ten are added.
            parentGrid_.Reposition();
        }

        if(_allUnit != null)
        {
            string imgName = string.Empty;

            if(_baseUnit != null)
            {
                imgName = _baseUnit.master_.imgName_;
            }

            for (int i = 0; i < _allUnit.Length; ++i)
            {
                if(cmpUnitItems_[i] == null)
                {
                    continue;
                }

                // Expects _unitAssetList to hold an entry for each unit's imgName_; the frame
                // sprite comes from the unit's rarity.
                cmpUnitItems_[i].SetData(_unitAssetList[_allUnit[i].master_.imgName_].GetFrontSprite(), _unitOptionAsset.GetUnitKoma(_allUnit[i].master_.rarity_), _allUnit[i]);

                if(!_attribute)
                {
                    continue;
                }

                // Only units with a non-empty color_ whose first entry is not NONE get the icon.
                if (_allUnit[i].color_ != null && _allUnit[i].color_.Length != 0 && _allUnit[i].color_[0] != UnitParam.ATTRIBUTE.NONE)
                {
                    UISprite sprite = cmpUnitItems_[i].sprite_attribute_;
                    sprite.gameObject.SetActive(true);
                    sprite.color = Color.gray;
                    sprite.spriteName = CmpUnitStrengthenExeUnitSceneMain.GetAttributeSpriteName(_allUnit[i].color_);

                    if(CmpUnitStrengthenExeUnitSceneMain.CheckPossibleColor(_baseUnit, _allUnit[i]))
                    {
                        sprite.color = Color.white;
                    }
                }
            }
        }
        else
        {
            // A null list blanks every slot.
            for (int i = 0; i < cmpUnitItems_.Length; ++i)
            {
                cmpUnitItems_[i].SetData(null, null, null);
            }
        }
    }
}
