/*
 * Loads material master data together with its material types and the power-name table. Load first
 * reads every material type into a local map. It then builds each material from its row, resolves
 * the type through that map and fills the material's power amounts. LoadTable caches power id to
 * name in the static TABLE_POWER once. The constructor calls LoadTable before parsing powers, and
 * MasterFitmentData relies on that table as well.
 */
using System.Collections.Generic;
using UnityEngine;


namespace MaterialParam
{
	public class MaterialType
	{
		public int id_;
		public string name_;
		public string imgName_;
		public bool forPlayer_;
		public bool notForSale_;
		public bool sellOnly_;
		//----------------------------------
		public enum MasterParam
		{
			id,
			name,
			for_player,
			icon,
		}

		public MaterialType(JsonData _json, bool _fromMaster = false){
			if(_json != null){
				id_ = _json.GetInt("id");
				name_ = _json.GetString("name");
				imgName_ = _json.GetString("icon");
				int forPlayerInt = 0;
				// The key name depends on the source: master-table rows use "for_player", and
				// other JSON uses "forPlayer".
				if(_fromMaster == false){
					forPlayerInt = _json.GetInt("forPlayer");
				}else{
					forPlayerInt = _json.GetInt("for_player");
				}
				// for_player is a bit field: 1 means forPlayer_, 2 means notForSale_ and 4 means
				// sellOnly_. For example, 5 sets forPlayer_ and sellOnly_.
				forPlayer_ = (forPlayerInt & 1) != 0 ? true : false;
				notForSale_ = (forPlayerInt & 2) != 0 ? true : false;
				sellOnly_ = (forPlayerInt & 4) != 0 ? true : false;
			}
		}
	}
}

/// <summary>
/// 素材マスター.
/// </summary>
public class MasterMaterialData
{
	static Dictionary<int, MasterMaterialData> master_ = null;

	/// <summary>源素ID → 源素名. LoadTableで読む.</summary>
	public static Dictionary<int, string> TABLE_POWER = null;

	public int id_;
	public string name_;
	public MaterialParam.MaterialType type_;
	/// <summary>素材アトラスのスプライト名</summary>
	public string iconName_;
	/// <summary>パーツ枠のスプライト名("X_Y" → "X_partsY")</summary>
	public string iconPartsName_;
	public int price_;
	/// <summary>素材にした時の経験値</summary>
	public int exp_;
	/// <summary>源素ID → 量</summary>
	public Dictionary<int, int> power_;

	public MasterMaterialData(JsonData _json, Dictionary<int, MaterialParam.MaterialType> _types)
	{
		id_ = _json.GetInt("id");
		name_ = _json.GetString("name");
		// type_ stays null when the type number has no entry in the loaded types.
		_types.TryGetValue(_json.GetInt("type"), out type_);
		iconName_ = _json.GetString("icon");
		string[] nameAndNum = iconName_.Split('_');
		// With exactly one underscore, "mat_12" becomes "mat_parts12". Any other name is used
		// unchanged.
		iconPartsName_ = nameAndNum.Length == 2 ? string.Format("{0}_parts{1}", nameAndNum[0], nameAndNum[1]) : iconName_;
		price_ = _json.GetInt("price");
		exp_ = _json.GetInt("exp");
		// The power table must exist before GetListPower runs, or the power map comes out empty.
		LoadTable();
		power_ = MasterFitmentData.GetListPower(_json.GetString("power"));
	}

	public static Dictionary<int, MasterMaterialData> Load()
	{
		if (master_ == null)
		{
			// Types are built into a local map passed to each constructor; they are not cached
			// after Load.
			Dictionary<int, MaterialParam.MaterialType> types = new Dictionary<int, MaterialParam.MaterialType>();
			foreach (ContentValues values in MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_material_type))
			{
				MaterialParam.MaterialType type = new MaterialParam.MaterialType(new JsonData(values.Values), true);
				types[type.id_] = type;
			}
			master_ = new Dictionary<int, MasterMaterialData>();
			foreach (ContentValues values in MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_material))
			{
				MasterMaterialData data = new MasterMaterialData(new JsonData(values.Values), types);
				master_[data.id_] = data;
			}
		}
		return master_;
	}

	/// <summary>源素テーブルを読む.</summary>
	public static void LoadTable()
	{
		// Runs only once. Nothing here clears TABLE_POWER, so later calls keep the first result.
		if (TABLE_POWER == null)
		{
			TABLE_POWER = new Dictionary<int, string>();
			foreach (ContentValues values in MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_material_power))
			{
				TABLE_POWER[(int)values.Values["id"]] = (string)values.Values["name"];
			}
		}
	}
}
