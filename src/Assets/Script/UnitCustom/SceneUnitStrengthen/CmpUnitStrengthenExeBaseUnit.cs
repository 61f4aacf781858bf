/*
 * Displays the base unit on the strengthen screen. It shows the name, species label, sub-species
 * name and portrait, a piece image that depends on rarity, an optional attribute icon, an
 * evolution icon and a level/experience bar. SetData fills these fields, SetLevel draws the bar
 * under a given level object, and GetUnitState computes the numbers the bar uses.
 */
using UnityEngine;

public class CmpUnitStrengthenExeBaseUnit : MonoBehaviour
{
	//===================================================
	//　public,protected変数
	//===================================================
	public GameObject objNowLevel_;
	public GameObject objAfterLevel_;
	public UILabel name_;
	public UILabel type_;
	public UILabel job_;
	public UI2DSprite image_;
	public UI2DSprite pieceImage_;	// コマ用イメージ
    public UI2DSprite pieceImage2_;	// コマ用イメージ
	
	//===================================================
	//　private変数
	//===================================================
    CmpUnitIconEvolution cmpIconEvolution_;

	//===================================================
	//　Unity関係
	//===================================================
	private void Start ()
	{
	}
	
	private void Update ()
	{
	}

	//===================================================
	//　通常関係
	//===================================================
    public void SetData(AllInOneUnitData _data, bool _attribute, Sprite _unitSprite, Sprite _pieceSprite)
    {
		// forTutorial
        SetData( _data, 25, 5, 500, 250, _attribute, _unitSprite, _pieceSprite );
    }

    public void SetData(AllInOneUnitData _data, int _afterMaxLevel, int _afterLevel, int _afterMaxExp, int _afterExp, bool _attribute, Sprite _unitSprite, Sprite _pieceSprite)
    {
        name_.text = _data.master_.name_;
        type_.text = MasterUnitData.GetLabel(_data.master_.species_);
        job_.text = _data.master_.subSpecies_.name_;
        image_.sprite2D = _unitSprite;
		// SR and higher rarities use pieceImage2_ and lower ones use pieceImage_; only the chosen
		// one is updated.
		if( _data.master_.rarity_ >= UnitParam.UNIT_RARITY.SR )
	        pieceImage2_.sprite2D = _pieceSprite;
		else
	        pieceImage_.sprite2D = _pieceSprite;

        if (_attribute && _data.color_ != null && _data.color_.Length != 0 && _data.color_[0] != UnitParam.ATTRIBUTE.NONE)
        {
            image_.transform.FindChild("Attribute").gameObject.SetActive(true);
            image_.transform.FindChild("Attribute").GetComponent<UISprite>().spriteName = CmpUnitStrengthenExeUnitSceneMain.GetAttributeSpriteName(_data.color_);
            SetUnitAttributeColor(Color.white);
        }

        // The evolution icon is built once under UnitFrame, using the frame's width and a third of
        // that width. After that it is only updated.
        if (cmpIconEvolution_ == null)
        {
			UISprite unitFrame = transform.Find("UnitFrame").GetComponent<UISprite>();
			// first time
            cmpIconEvolution_ = CmpUnitIconEvolution.CreateUnitListIconEvolution( unitFrame.gameObject, _data.master_, unitFrame.width, unitFrame.width / 3, true, false );
        }
        else
        {
			cmpIconEvolution_.SetEvolution( _data.master_, false );
		}

        // Only objNowLevel_ is drawn here, from the unit's own cap, level, exp and table.
        SetLevel(objNowLevel_, _data.lvCap_, _data.lv_, _data.exp_, _data.GetExpTable());
    }

    public void SetLevel(GameObject _obj, int _maxLevel, int _level, int _exp, int[] _expTable)
    {
        UISprite sprite = _obj.transform.FindChild("BarFrame/Bar").GetComponent<UISprite>();
        int width = _obj.transform.FindChild("BarFrame").GetComponent<UISprite>().width;
        // The full bar length passed in is the bar frame's width plus 4.
        int[] state = GetUnitState(_level, _maxLevel, _expTable, _exp, width + 4);

        _obj.transform.FindChild("Level").GetComponent<UILabel>().text = "Lv." + _level + "/" + _maxLevel;
        _obj.transform.FindChild("ExpText").GetComponent<UILabel>().text = state[0] + "/" + state[1] + " exp";
        sprite.SetDimensions(state[2], sprite.height);
    }

    public void SetUnitAttributeColor(Color _color)
    {
        image_.transform.FindChild("Attribute").GetComponent<UISprite>().color = _color;
    }

    /// <summary>
    /// Returns {exp into the current level, exp span of that level, bar width}. _exp and _expTable
    /// are cumulative totals. For example, at level 3 of 10 with table[2]=250, table[3]=450, exp
    /// 300 and a bar of 104, the span is 200, progress is 50 and the width is 50*104/200 = 26.
    /// </summary>
    public static int[] GetUnitState(int _level, int _maxLevel, int[] _expTable, int _exp, int _maxBarWidth)
    {
        int sumOfLevelExp = 0;
        int levelExp = 0;
        int barWidth = 0;

        // Levels above the cap are treated as the cap.
        if (_level > _maxLevel) _level = _maxLevel;

        // 最大レベル
        if (_maxLevel == _level)
        {
            // At the cap, the span is the last step, table[level-1]-table[level-2], and progress
            // equals it. The bar is therefore full whatever _exp is, and the level must be at
            // least 2.
            sumOfLevelExp = _expTable[_level - 1] - _expTable[_level - 2];
            levelExp = sumOfLevelExp;
        }
        else if (_level <= 1)
        {
            // At level 1 or below, table[1] is the span and the raw exp is the progress.
            sumOfLevelExp = _expTable[1];
            levelExp = _exp;
        }
        else
        {
            sumOfLevelExp = _expTable[_level] - _expTable[_level - 1];
            levelExp = _exp - _expTable[_level - 1];
        }

        // Integer division truncates; the width is capped at _maxBarWidth when progress exceeds
        // the span.
        barWidth = levelExp * _maxBarWidth / sumOfLevelExp;
        if (barWidth >= _maxBarWidth)
        {
            barWidth = _maxBarWidth;
        }

        return new int[] { levelExp, sumOfLevelExp, barWidth };
    }
}
