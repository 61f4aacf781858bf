/*
 * Loads the unit master once into a static dictionary keyed by id. Load reads the sub-species
 * table first, because each MasterUnitData constructor resolves its sub species from it. The
 * constructor also loads the material master to resolve dismantle materials. The class also gives
 * the species label and an int-to-attribute conversion that maps unknown values to NONE.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ユニットマスター.
/// </summary>
public class MasterUnitData
{
	/// <summary>サブ種族(職業)</summary>
	public class SubSpecies
	{
		public int id_;
		public UnitParam.SPECIES type_;
		public string name_;
	}

	/// <summary>解体で得られる可能性のある素材</summary>
	public class DismantleData
	{
		public MasterMaterialData material_;
	}

	static Dictionary<int, MasterUnitData> master_ = null;

	public int id_;
	public string name_;
	public string imgName_;
	public UnitParam.UNIT_RARITY rarity_;
	public UnitParam.SPECIES species_;
	public SubSpecies subSpecies_;
	/// <summary>図鑑ID</summary>
	public int collectionId_;
	/// <summary>進化段階と最大段階</summary>
	public int evolutionNow_;
	public int evolutionMax_;
	public int price_;
	/// <summary>素材にした時の経験値</summary>
	public int exp_;
	/// <summary>ユニットタイプ(アイコンの種類)</summary>
	public int unitType_;
	public DismantleData[] dismantleData_;
	private bool player_;

	public MasterUnitData(JsonData _json, Dictionary<int, SubSpecies> _subSpecies)
	{
		id_ = _json.GetInt("id");
		name_ = _json.GetString("name");
		imgName_ = _json.GetString("img_name");
		rarity_ = (UnitParam.UNIT_RARITY)_json.GetInt("rarity");
		species_ = (UnitParam.SPECIES)_json.GetInt("species");
		// An unknown sub species id leaves subSpecies_ null.
		_subSpecies.TryGetValue(_json.GetInt("sub_species"), out subSpecies_);
		collectionId_ = _json.GetInt("collection_id");
		evolutionNow_ = _json.GetInt("evolution_now");
		evolutionMax_ = _json.GetInt("evolution_max");
		price_ = _json.GetInt("price");
		exp_ = _json.GetInt("exp");
		unitType_ = _json.GetInt("unit_type");
		// Only 1 marks a player unit; any other value is false.
		player_ = _json.GetInt("player") == 1;
		List<DismantleData> dismantle = new List<DismantleData>();
		Dictionary<int, MasterMaterialData> materials = MasterMaterialData.Load();
		// A null dismantle column counts as empty. "3,,7" gives ids 3 and 7, and a non-numeric
		// entry makes int.Parse throw.
		foreach (string id in (_json.GetString("dismantle") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
		{
			DismantleData data = new DismantleData();
			// An id missing from the material master still adds an entry, with material_ null.
			materials.TryGetValue(int.Parse(id), out data.material_);
			dismantle.Add(data);
		}
		dismantleData_ = dismantle.ToArray();
	}

	/// <summary>プレイヤー自身のユニットか.</summary>
	public bool IsPlayer()
	{
		return player_;
	}

	public static Dictionary<int, MasterUnitData> Load()
	{
		if (master_ == null)
		{
			Dictionary<int, SubSpecies> subSpecies = new Dictionary<int, SubSpecies>();
			foreach (ContentValues values in MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_unit_sub_species))
			{
				SubSpecies sub = new SubSpecies();
				sub.id_ = (int)values.Values["id"];
				sub.type_ = (UnitParam.SPECIES)(int)values.Values["type"];
				sub.name_ = (string)values.Values["name"];
				subSpecies[sub.id_] = sub;
			}
			// Built only when the cache is empty; later calls return it untouched, and a repeated
			// id keeps the last row.
			master_ = new Dictionary<int, MasterUnitData>();
			foreach (ContentValues values in MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_unit))
			{
				// Each row's dictionary is wrapped in JsonData so the constructor can read it with
				// GetInt and GetString.
				MasterUnitData data = new MasterUnitData(new JsonData(values.Values), subSpecies);
				master_[data.id_] = data;
			}
		}
		return master_;
	}

	/// <summary>種族の表示名.</summary>
	public static string GetLabel(UnitParam.SPECIES _species)
	{
		// Species other than these three give an empty string.
		switch (_species)
		{
		case UnitParam.SPECIES.HUMAN: return "人間";
		case UnitParam.SPECIES.DEMIHUMAN: return "亜人";
		case UnitParam.SPECIES.BEAST: return "獣";
		}
		return string.Empty;
	}

	/// <summary>数値から属性に変換(範囲外はNONE).</summary>
	public static UnitParam.ATTRIBUTE IntToAttribute(int _attribute)
	{
		return Enum.IsDefined(typeof(UnitParam.ATTRIBUTE), _attribute) ? (UnitParam.ATTRIBUTE)_attribute : UnitParam.ATTRIBUTE.NONE;
	}
}
