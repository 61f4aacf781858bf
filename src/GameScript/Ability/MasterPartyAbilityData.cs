/*
 * Defines the ability categories and loads the party ability master table once into a static
 * dictionary keyed by id. Each row's type becomes both type_ and typeInfo_.id_, and the category
 * is read from its own column.
 */
using System.Collections.Generic;

/// <summary>
/// アビリティの分類.
/// </summary>
public class AbilityParam
{
	public enum ABILITY_CATEGORY
	{
		ATTACK,
		MAGIC,
		SUPPORT,
		PASSIVE,
	}

	/// <summary>アビリティのタイプとその分類</summary>
	public class TypeInfo
	{
		public int id_;
		public ABILITY_CATEGORY category_;
	}
}

/// <summary>
/// パーティアビリティのマスター. 源素(material_type_)を量(material_volume_)だけ貯めると覚える.
/// </summary>
public class MasterPartyAbilityData
{
	static Dictionary<int, MasterPartyAbilityData> master_ = null;

	public int id_;
	public string name_;
	public int type_;
	public AbilityParam.TypeInfo typeInfo_;
	/// <summary>使うアビリティか(falseならパッシブ)</summary>
	public bool isActive_;
	public int range_;
	public int power_;
	/// <summary>習得に要る源素IDと量</summary>
	public int material_type_;
	public int material_volume_;
	public string icon_img_;
	/// <summary>バトルの演出のSE</summary>
	public string effect_se_;
	/// <summary>バトルで使った後、また使えるまでの秒数</summary>
	public int cool_time_;

	public static Dictionary<int, MasterPartyAbilityData> Load()
	{
		// The table is read only on the first call and never reloaded; later calls return the same
		// dictionary.
		if (master_ == null)
		{
			master_ = new Dictionary<int, MasterPartyAbilityData>();
			foreach (ContentValues values in MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_party_ability))
			{
				MasterPartyAbilityData data = new MasterPartyAbilityData();
				// Each unboxing cast needs the column to hold exactly that type; unboxing a long
				// or a double with (int) throws InvalidCastException.
				data.id_ = (int)values.Values["id"];
				data.name_ = (string)values.Values["name"];
				data.type_ = (int)values.Values["type"];
				data.typeInfo_ = new AbilityParam.TypeInfo();
				data.typeInfo_.id_ = data.type_;
				data.typeInfo_.category_ = (AbilityParam.ABILITY_CATEGORY)(int)values.Values["category"];
				// Only 1 counts as active; any other value makes the ability passive.
				data.isActive_ = (int)values.Values["active"] == 1;
				data.range_ = (int)values.Values["range"];
				data.power_ = (int)values.Values["power"];
				data.material_type_ = (int)values.Values["material_type"];
				data.material_volume_ = (int)values.Values["material_volume"];
				data.icon_img_ = (string)values.Values["icon_img"];
				data.effect_se_ = (string)values.Values["effect_se"];
				data.cool_time_ = (int)values.Values["cool_time"];
				// A repeated id overwrites the earlier row.
				master_[data.id_] = data;
			}
		}
		return master_;
	}
}
