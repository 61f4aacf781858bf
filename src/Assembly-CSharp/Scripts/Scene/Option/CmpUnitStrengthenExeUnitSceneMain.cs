/*
 * Drives the strengthen confirmation screen for one base unit and its materials. Startup hands
 * base-unit setup to CmpUnitStrengthenExeSceneMain, and its completion starts loading the material
 * images, the cost and the predicted level. The confirmation window's yes starts the server call.
 * Its result replaces the base unit and empties the materials, both in the fields and in the
 * shared intent, and a changed attribute color opens a separate window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using API;

/// <summary>
/// ユニット強化確認シーン(UnitStrengthenExeScene)のシーンクラスです.
/// Intent「UnitStrengthen」のベースユニット(BaseUnitData)と素材ユニット(MaterialUnitData)を出し、
/// 確認ウィンドウの「はい」で強化します. 処理はCmpUnitStrengthenExeSceneMainが行います.
/// </summary>
public class CmpUnitStrengthenExeUnitSceneMain : CmpBaseScene
{
	// 強化確認シーンの処理
	public CmpUnitStrengthenExeSceneMain cmpExeMain_ = null;
	// 素材ユニットの枠
	public CmpUnitStrengthenExeAllMaterial cmpAllMaterial_ = null;

	// 素材ユニット
	private AllInOneUnitData[] materialUnits_ = new AllInOneUnitData[0];

	public override void _Start()
	{
		PlaySceneBGM();

		cmpExeMain_.SetBaseScene(this);
		cmpExeMain_.delegate_goStrengthen_ = OpenConfirmationWindow;
		// Material loading waits for the base unit, because the totals compare each material
		// against cmpExeMain_.baseUnit.
		cmpExeMain_.SetBaseUnit(() => StartCoroutine(_LoadMaterialUnit()), true);
	}

	/// <summary>
	/// 素材ユニットの画像を読んで枠に出し、金額と強化後のレベルを出す.
	/// </summary>
	private IEnumerator _LoadMaterialUnit()
	{
		// A missing "MaterialUnitData" entry gives an empty list, so the loops below run zero
		// times and cost and exp stay 0.
		materialUnits_ = (AllInOneUnitData[])cmpExeMain_.intent.getObject("MaterialUnitData") ?? new AllInOneUnitData[0];

		Dictionary<string, UnitAsset> unitAssetList = cmpExeMain_.unitAssetList;
		foreach (AllInOneUnitData unit in materialUnits_)
		{
			string imgName = unit.master_.imgName_;
			// Images load one at a time: the loop moves to the next unit only once res is true,
			// which a cached image satisfies at once. A repeated image name is found in the cache
			// on its second turn.
			bool res = unitAssetList.ContainsKey(imgName);
			if (!res)
			{
				UnitAsset.Load(imgName, (UnitAsset _data) => {
					_data.ReadFrontSprite();
					_data.CloseBundle();
					unitAssetList[imgName] = _data;
					res = true;
				});
			}
			while (!res)
			{
				yield return 0;
			}
		}

		cmpAllMaterial_.SetMaterialUnitImage(materialUnits_, true, cmpExeMain_.baseUnit, unitAssetList, cmpExeMain_.unitOptionAsset);

		int cost = 0;
		int exp = 0;
		int numSameUnit = 0;
		foreach (AllInOneUnitData unit in materialUnits_)
		{
			cost += CmpUnitStrengthenExeSceneMain.GetUnitCost(unit);
			exp += CmpUnitStrengthenExeSceneMain.GetUnitExp(unit);
			// Counts materials of the same master unit as the base; two copies of the base among
			// four materials give 2.
			if (unit.master_.id_ == cmpExeMain_.baseUnit.master_.id_)
			{
				numSameUnit++;
			}
		}
		cmpExeMain_.SetCost(cost);
		cmpExeMain_.SetAfterLevel(numSameUnit, exp);
	}

	/// <summary>
	/// 強化ボタン: 確認ウィンドウに素材ユニットを出し、「はい」で強化する.
	/// </summary>
	private void OpenConfirmationWindow()
	{
		CmpUnitStrengthenExeConfirmationWindow window = cmpExeMain_.confirmationWindow_;
		window.delegate_goResultWindow_ = () => {
			// materialUnits_ is read when yes is pressed, not when the window opens.
			StartCoroutine(cmpExeMain_._UnitStrengthen(Strengthened, materialUnits_, null, null, 0));
		};
		window.SetMyGold(Singleton<UserDataManager>.instance.MaxGold, Singleton<UserDataManager>.instance.Gold);
		window.SetWindow(materialUnits_, cmpExeMain_.unitAssetList, cmpExeMain_.unitOptionAsset);
	}

	/// <summary>
	/// 強化後: ベースユニットを強化後のものにして素材を空け、色が変わったら色変化ウィンドウを出す.
	/// </summary>
	private void Strengthened(UnitData _afterUnit, SpriteAsset _asset, int _success)
	{
		DismissLoadingDialgog();

		AllInOneUnitData before = cmpExeMain_.baseUnit;
		AllInOneUnitData after = AllInOneUnitData.Parse(_afterUnit);
		// The materials are used up, so the field and the intent are both set to an empty list
		// before the displays are reset.
		materialUnits_ = new AllInOneUnitData[0];
		cmpExeMain_.intent.putObject("BaseUnitData", after);
		cmpExeMain_.intent.putObject("MaterialUnitData", materialUnits_);
		cmpExeMain_.ResetBaseUnit();
		cmpExeMain_.SetCost(0);
		cmpAllMaterial_.SetMaterialUnitImage(null, true, after, cmpExeMain_.unitAssetList, cmpExeMain_.unitOptionAsset);

		if (!before.color_.SequenceEqual(after.color_))
		{
			cmpExeMain_.changeColorWindow_.OpenWindow(GetAttributeSpriteName(before.color_), GetAttributeSpriteName(after.color_));
		}
	}

	/// <summary>
	/// 属性(色)の画像名. 色の番号を並べる(例: attribute_56).
	/// </summary>
	public static string GetAttributeSpriteName(UnitParam.ATTRIBUTE[] _color)
	{
		// Digits are appended with no separator, so colors [1, 3] give "attribute_13" and an empty
		// array gives "attribute_".
		string name = "attribute_";
		foreach (UnitParam.ATTRIBUTE color in _color)
		{
			name += (int)color;
		}
		return name;
	}

	/// <summary>
	/// 素材ユニットでベースユニットの色が変わりうるか(同じユニットで色が違う).
	/// </summary>
	public static bool CheckPossibleColor(AllInOneUnitData _baseUnit, AllInOneUnitData _unit)
	{
		// A null base gives false. Otherwise both units must share a master id and differ in
		// colors; the same id with colors [1] and [2] gives true.
		return _baseUnit != null && _baseUnit.master_.id_ == _unit.master_.id_ && !_baseUnit.color_.SequenceEqual(_unit.color_);
	}
}
