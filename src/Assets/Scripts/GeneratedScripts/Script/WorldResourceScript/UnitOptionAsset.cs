/*
 * Loads the unit option bundle and caches frame sprites, one per unit rarity, and type icons, one
 * per distinct unit type in the unit master. With _readAll set, all of them are read at once
 * before the callback; otherwise ReadKoma and ReadIcon read them in coroutines. The hunt enemy
 * frame is read on demand.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// ユニットの付属画像: レア度ごとの枠(コマ)、狩りの敵の枠とユニットタイプのアイコン.
/// 画像名は「koma_レア度」「hunt_koma_大きさ」「type_ユニットタイプ」.
/// </summary>
public class UnitOptionAsset : BundleAsset
{
	public static readonly string BundleName = "unit_option";

	private UnitOptionAsset() : base(BundleName) { }

	/// <param name="_readAll">開いてすぐに全部の画像を読み込む</param>
	public static void Load(System.Action<UnitOptionAsset> _callback, bool _readAll = false)
	{
		Load(new UnitOptionAsset(), (UnitOptionAsset _asset) =>
		{
			if (_readAll)
			{
				foreach (string name in KomaNames().Concat(IconNames()))
				{
					_asset.ReadNow<Sprite>(name);
				}
			}
			_callback(_asset);
		});
	}

	private static string[] KomaNames()
	{
		// Concatenating an enum value gives its member name, so each rarity member yields koma_
		// followed by that name.
		return System.Enum.GetValues(typeof(UnitParam.UNIT_RARITY)).Cast<UnitParam.UNIT_RARITY>().Select(KomaName).ToArray();
	}

	private static string[] IconNames()
	{
		// Duplicates are dropped so each type is read once; for example, types 1, 1, 3 give type_1
		// and type_3.
		return MasterUnitData.Load().Values.Select(master => master.unitType_).Distinct().Select(IconName).ToArray();
	}

	private static string KomaName(UnitParam.UNIT_RARITY _rarity)
	{
		return "koma_" + _rarity;
	}

	private static string IconName(int _unitType)
	{
		return "type_" + _unitType;
	}

	public IEnumerator ReadKoma()
	{
		return ReadAll(KomaNames());
	}

	public IEnumerator ReadIcon()
	{
		return ReadAll(IconNames());
	}

	private IEnumerator ReadAll(string[] _names)
	{
		foreach (string name in _names)
		{
			yield return Read<Sprite>(name, null);
		}
	}

	public Sprite GetUnitKoma(UnitParam.UNIT_RARITY _rarity)
	{
		return Get<Sprite>(KomaName(_rarity));
	}

	/// <summary>狩りの敵の枠(大きさごと、画像名「hunt_koma_大きさ」). 読んでいなければ読む.</summary>
	public Sprite GetHuntEnemyKoma(Battle.CmpBattleUnitBase.UnitSize _size)
	{
		string name = "hunt_koma_" + _size;
		// The frame is read and cached on first use; a sprite missing from the bundle returns null
		// and is looked up again on the next call.
		return Get<Sprite>(name) ?? ReadNow<Sprite>(name);
	}

	public Sprite GetIcon(int _unitType)
	{
		return Get<Sprite>(IconName(_unitType));
	}
}
