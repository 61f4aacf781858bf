/*
 * Draws a unit's evolution stage as a row of up to six pip sprites laid out by an NGUI grid, with
 * an optional background bar behind them. SetWidth must run first, because it sets the cell width
 * that SetEvolution and the size getters read. SetEvolution picks each pip's sprite name from the
 * current and maximum stage and hides pips past the maximum. SetSpriteSizeNameL and SetBackVisble
 * only set flags, which take effect on the next SetEvolution call. The static factories load the
 * prefab under a parent, size and place it, then apply a unit's data.
 */
using UnityEngine;

public class CmpUnitIconEvolution : MonoBehaviour {

	//Prefabのパス
	public static readonly string PrefabPath = "Prefabs/UnitCustom/IconEvolution";


	//------------------------------------------------
	//定数
	//------------------------------------------------
	//進化状態小さいスプライト
	readonly string SpriteName_S_Size = "dankai_s";
	//進化状態大きいスプライト
	readonly string SpriteName_L_Size = "dankai_l";

	//Gridの幅
	readonly float Default_GridCellWidth = 20f;
	//スプライトの幅
	readonly float Default_SpriteSize = 22f;
	//最大状態
	readonly int MaxEvolution = 6;

	//-------------------------------------------------
	//private変数
	//-------------------------------------------------
	//セルの幅
	private float	nowCellWidth_;
	//スプライトの幅
	private float	spriteSize_;

	//大きいスプライトを使うかどうか
	private bool	isSprite_L_;
	//背景のスプライトつかうかどうか
	private bool	isBackSprite_;

	//------------------------------------------------
	//public変数
	//------------------------------------------------
	//グリッド
	public UIGrid		grid_evolution_;
	//スプライト(UIGridの子供)
	public UISprite[]	sprite_evolutionGage_;
	//スプライト(UIGridと同じ)
	public UISprite		sprite_back_;

	//-------------------------------------------------
	//基本処理
	//-------------------------------------------------
	void Awake () {
		//大きいスプライトを使うかどうか
		isSprite_L_		= false;
		//背景のスプライトつかうかどうか
		isBackSprite_	= false;
	}
	// Use this for initialization
	void Start ()
	{
	}

	void OnDestroy () {
		grid_evolution_ = null;
		if(sprite_evolutionGage_ != null)
		{
			for(int i=0;i<sprite_evolutionGage_.Length;i++)
			{
				sprite_evolutionGage_[i] = null;
			}
			sprite_evolutionGage_ = null;
		}
		sprite_back_		= null;
	}


	//どんだけの幅でどんだけの位置かを決める
	public void SetWidth(float _width)
	{
		//ほんとうにあるか？
		if(grid_evolution_ == null)
		{
			return;
		}
		if(sprite_evolutionGage_ == null)
		{
			return;
		}

		//セルの幅を決める
		nowCellWidth_	= _width /(MaxEvolution +1);
		//スプライトのサイズを決める
		spriteSize_	= Default_SpriteSize * nowCellWidth_/Default_GridCellWidth;

		// The width is split into MaxEvolution + 1 cells, and pips keep the 22-to-20 default
		// ratio: a width of 140 gives cells of 140 / 7 = 20 and pips of 22 * 20 / 20 = 22,
		// truncated to whole pixels. Null pips are skipped.
		foreach(UISprite sprite in sprite_evolutionGage_)
		{
			if(sprite == null)
			{
				continue;
			}
			sprite.SetDimensions((int)spriteSize_,(int)spriteSize_);
		}

		//背景のサイズを決める
		if(sprite_back_)
		{
			// The bar is half a cell shorter than the width and one cell tall, centred on six
			// cells: with cells of 20, x = -(20 * 6 / 2) + 10 = -50, one unit down.
			sprite_back_.SetDimensions((int)(_width - nowCellWidth_/2),(int)nowCellWidth_);
			sprite_back_.transform.localPosition = new Vector3(-(nowCellWidth_*MaxEvolution/2) + nowCellWidth_/2,-1);
		}

		//Gridのセルの幅を決める
		grid_evolution_.cellWidth	= nowCellWidth_;
	}

	//ユニットのデータから見た目を調整する
	public void SetEvolution(MasterUnitData _unit, bool _center = false)
	{
		// A missing unit is shown as zero stages, which hides the whole gauge.
		if(_unit == null)
		{
			SetEvolution(0,0,_center);
			return;
		}
		SetEvolution(_unit.evolutionNow_,_unit.evolutionMax_, _center);
	}

	//数値から見た目を調整する
	public void SetEvolution(int _nowEvolution,int _MaxEvolution, bool _center = false)
	{
		//ほんとうにあるか？
		if(grid_evolution_ == null)
		{
			return;
		}
		if(sprite_evolutionGage_ == null)
		{
			return;
		}

		int MaxEvolve	= _MaxEvolution;
		int NowEvolve	= _nowEvolution;

		// Uses the cell width from the last SetWidth call, so before SetWidth it is zero.
		Vector3 CenterPos	= new Vector3(-(nowCellWidth_*MaxEvolution/2) + nowCellWidth_/2,0);
		Vector3 LeftPos	= Vector3.zero;
		// A maximum of zero or less hides the grid, and the background when it is enabled, without
		// touching the pips.
		if(MaxEvolve <= 0)
		{
			grid_evolution_.gameObject.SetActive(false);
			if(isBackSprite_)
			{
				sprite_back_.gameObject.SetActive(false);
			}
			return;
		}

		if(isBackSprite_)
		{
			sprite_back_.gameObject.SetActive(true);
		}
		grid_evolution_.gameObject.SetActive(true);

		//スプライトの数は決まっている
		for(int i=0;i <sprite_evolutionGage_.Length;i++)
		{
			if(sprite_evolutionGage_[i] == null)
			{
				continue;
			}
			// Each pip is reactivated first, so one hidden by an earlier call with a lower maximum
			// can return. With now 2 and max 4 on six pips, pips 0 and 1 get the filled name, 2
			// and 3 the _base name, and 4 and 5 are hidden.
			sprite_evolutionGage_[i].gameObject.SetActive(true);
			string spriteName = isSprite_L_ ? SpriteName_L_Size : SpriteName_S_Size;
			spriteName	+= i < NowEvolve ? string.Empty :"_base";
			sprite_evolutionGage_[i].spriteName	= spriteName;
			if(i >= MaxEvolve)
			{
				sprite_evolutionGage_[i].gameObject.SetActive(false);
			}
		}

		// Centred mode anchors the grid's top middle on the background bar's point; otherwise its
		// top-right corner sits at this object's origin.
		if(_center)
		{
			grid_evolution_.pivot = UIWidget.Pivot.Top;
			grid_evolution_.transform.localPosition = CenterPos;
		}
		else
		{
			grid_evolution_.pivot = UIWidget.Pivot.TopRight;
			grid_evolution_.transform.localPosition = LeftPos;
		}

		grid_evolution_.Reposition();
	}

	//進化状態のgridのdepthを決める
	public void SetDepth(int _depth)
	{
		//ほんとうにあるか？
		if(grid_evolution_ == null)
		{
			return;
		}
		if(sprite_evolutionGage_ == null)
		{
			return;
		}

		foreach(UISprite sprite in sprite_evolutionGage_)
		{
			if(sprite == null)
			{
				continue;
			}
			// Pips sit one depth above the background so they draw in front of it.
			sprite.depth = _depth+1;
		}

		if(sprite_back_)
		{
			sprite_back_.depth = _depth;
		}
	}


	//背景の描画
	public void SetBackVisble(bool _visible)
	{
		// The flag makes later SetEvolution calls show or hide the background along with the grid.
		isBackSprite_ = _visible;
		if(sprite_back_)
		{
			sprite_back_.gameObject.SetActive(_visible);
		}
	}


	//このオブジェクトのサイズを返す
	public Vector2 GetSize()
	{
		Vector2 tmp = Vector2.zero;

		//ほんとうにあるか？
		if(sprite_evolutionGage_ != null && sprite_evolutionGage_.Length >0 && grid_evolution_ != null)
		{
			// Height comes from the first pip, already sized by SetWidth; width spans six cells,
			// not the extra cell SetWidth divided by.
			UISprite sprite = sprite_evolutionGage_[0];
			//yはスプライトのサイズ
			tmp.y = sprite.height;
			//xはセルの幅*最大状態
			tmp.x = nowCellWidth_ * MaxEvolution;
		}
		return tmp;
	}

	//一つ分のサイズを返す
	public Vector2 GetOneSize()
	{
		Vector2 tmp = Vector2.zero;

		//ほんとうにあるか？
		if(sprite_evolutionGage_ != null && sprite_evolutionGage_.Length >0 && grid_evolution_ != null)
		{
			UISprite sprite = sprite_evolutionGage_[0];
			//yはスプライトのサイズ
			tmp.y = sprite.height;
			//xはセルの幅
			tmp.x = nowCellWidth_;
		}
		return tmp;
	}

	//スプライトのサイズを大か小かきめる
	public void SetSpriteSizeNameL (bool _isSpriteL)
	{
		// Only stored; new sprite names appear on the next SetEvolution call.
		isSprite_L_ = _isSpriteL;
	}

	public static CmpUnitIconEvolution CreateUnitListIconEvolution(GameObject _parent,MasterUnitData _unitData,float	_iconSize,float _typeIconSize,bool _top,bool _list =false)
	{
		var prefab	= Singleton<ResourceLoader>.instance.LoadPrefab(PrefabPath);
		var child	= NGUITools.AddChild (_parent,prefab);
		var result	= child.GetComponent<CmpUnitIconEvolution>();

		// For _iconSize 100 and _typeIconSize 20: iconSize 80, SetWidth(60), cells of about 8.57
		// and pips of 9.
		float defaultOffset = 20f;
		float iconSize = _iconSize - defaultOffset;
		result.SetWidth(iconSize - _typeIconSize);

		Vector2 EvoSize	= result.GetSize();
		Vector2 OneEvoSize	= result.GetOneSize();

		Vector2 pos	= Vector2.zero;
		// The origin sits one cell in from the icon's right edge, e.g. 40 - 8.57 = 31.43.
		pos.x	= iconSize/2 - OneEvoSize.x;

		// At the top it sits below the edge by half the pip height plus 20 in lists or about 13.3
		// otherwise; at the bottom, above the edge by half the pip height plus 20 or 15.
		if(_top)
		{
			pos.y	= iconSize/2 - EvoSize.y/2 - (_list ? defaultOffset :defaultOffset/1.5f);
		}
		else
		{
			pos.y	= -(iconSize/2)+ EvoSize.y/2 +(_list ? defaultOffset :defaultOffset -5f);
		}
		child.transform.localPosition	= new Vector3(pos.x,pos.y);
		result.SetBackVisble(false);

		result.SetEvolution(_unitData);

		return result;
	}

	public static CmpUnitIconEvolution CreateUnitFaceIconEvolution(GameObject _parent,MasterUnitData _unitData,float	_iconSize)
	{
		var prefab	= Singleton<ResourceLoader>.instance.LoadPrefab(PrefabPath);
		var child	= NGUITools.AddChild (_parent,prefab);
		var result	= child.GetComponent<CmpUnitIconEvolution>();

		// The face version uses a 5-unit margin, gives the whole remaining width to the gauge,
		// sits on the bottom edge, and shows the background with the gauge centred over it.
		float defaultOffset = 5f;
		float iconSize = _iconSize - defaultOffset;
		result.SetWidth(iconSize);

		Vector2 EvoSize	= result.GetSize();
		Vector2 OneEvoSize	= result.GetOneSize();

		Vector2 pos	= Vector2.zero;
		pos.x	= iconSize/2 - OneEvoSize.x;

		pos.y	= -(iconSize/2)+ EvoSize.y/2;
		child.transform.localPosition	= new Vector3(pos.x,pos.y);
		result.SetBackVisble(true);

		result.SetEvolution(_unitData,true);

		return result;
	}
}
