/*
 * Reads master tables bundled as JSON text assets and returns each row as a ContentValues
 * dictionary of column values. A missing table logs a warning and yields an empty list, so callers
 * such as the master loaders get no rows instead of an error.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// マスターテーブルの一行. 列名から値(int/long/double/string)を引く.
/// </summary>
public class ContentValues
{
	public Dictionary<string, object> Values;

	public ContentValues(Dictionary<string, object> _values)
	{
		Values = _values;
	}
}

/// <summary>
/// マスターデータへのアクセス.
/// テーブルはResources/DataBase/Master/テーブル名.json(行オブジェクトの配列)として同梱している.
/// </summary>
public static class MasterAccess
{
	public const string TABLE_NAME_unit = "unit";
	public const string TABLE_NAME_unit_sub_species = "unit_sub_species";
	public const string TABLE_NAME_unit_library = "unit_library";
	public const string TABLE_NAME_mercenary_exp = "mercenary_exp";
	public const string TABLE_NAME_unit_exp = "unit_exp";
	public const string TABLE_NAME_material = "material";
	public const string TABLE_NAME_material_type = "material_type";
	public const string TABLE_NAME_material_power = "material_power";
	public const string TABLE_NAME_equip = "equip";
	public const string TABLE_NAME_fitment_type = "fitment_type";
	public const string TABLE_NAME_add_effect = "add_effect";
	public const string TABLE_NAME_party_ability = "party_ability";
	public const string TABLE_NAME_hunt_area = "hunt_area";
	public const string TABLE_NAME_hunt_stage = "hunt_stage";
	public const string TABLE_NAME_facility = "facility";
	public const string TABLE_NAME_game_param = "game_param";
	public const string TABLE_NAME_scenario_face = "scenario_face";
	public const string TABLE_NAME_unit_status = "unit_status";

	/// <summary>テーブルの全行. テーブルが無ければ空.</summary>
	public static List<ContentValues> SelectTableAll(string _tableName)
	{
		TextAsset text = Resources.Load<TextAsset>("DataBase/Master/" + _tableName);
		if (text == null)
		{
			TraceLogUtility.WarningLog("MasterAccess: no table " + _tableName);
			return new List<ContentValues>();
		}
		// The root must be a JSON array, or EnumerateArray throws. ToList runs the whole query
		// before the using block disposes the document that the row elements depend on.
		using (JsonDocument doc = JsonDocument.Parse(text.text))
		{
			// The cast needs JsonData.ToObject to return a Dictionary<string, object> for each
			// row.
			return doc.RootElement.EnumerateArray().Select(row => new ContentValues((Dictionary<string, object>)JsonData.ToObject(row))).ToList();
		}
	}
}
