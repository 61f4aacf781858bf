/*
 * Describes one reward by type, master id, amount and optional drop rank, built from values or
 * from JSON. GetIconName maps a reward to an icon sprite name and a display name. Unit, material
 * and fitment rewards are looked up in their master tables; other types use the fixed ITEM_ICON
 * table.
 */
using System.Collections.Generic;

/// <summary>
/// 報酬一つ(ミッション報酬、プレゼント、狩りのドロップ).
/// サーバーのJSONは {"type":種別, "id":マスターID, "volume":数, "rank":ドロップランク(ドロップのみ)}.
/// </summary>
public class RewardData
{
	/// <summary>報酬の種別(サーバーの値)</summary>
	public enum TYPE
	{
		Unit = 1,
		Material,
		Fitment,
		Gold,
		Food,
		Stone,
		FriendPoint,
		ConstructionMaterial,
	}

	public TYPE type_;
	/// <summary>ユニット・素材・装備のマスターID</summary>
	public int id_;
	public int volume_;
	public int rank_;

	public RewardData()
	{
	}

	public RewardData(int _type, int _id, int _volume)
	{
		// Numbers outside the enum still cast; GetIconName then finds them in no table and changes
		// nothing.
		type_ = (TYPE)_type;
		id_ = _id;
		volume_ = _volume;
	}

	public RewardData(JsonData _json) : this(_json.GetInt("type"), _json.GetInt("id"), _json.GetInt("volume"))
	{
		// rank is read only when present, so rewards without it get 0.
		rank_ = _json.IsKey("rank") ? _json.GetInt("rank") : 0;
	}

	/// <summary>
	/// アイコンのスプライト名と報酬の名前.
	/// ユニットはUnitAssetの画像名、素材・装備は素材アトラスの枠パーツ名、その他はUIアトラスのアイコン名.
	/// </summary>
	public static void GetIconName(RewardData _reward, ref string _spriteName, ref string _rewardName)
	{
		// The ref outputs are written only when a lookup succeeds, so callers keep their own
		// values for unknown ids or types.
		switch (_reward.type_)
		{
		case TYPE.Unit:
			MasterUnitData unit;
			if (MasterUnitData.Load().TryGetValue(_reward.id_, out unit))
			{
				_spriteName = unit.imgName_;
				_rewardName = unit.name_;
			}
			break;
		case TYPE.Material:
			MasterMaterialData material;
			if (MasterMaterialData.Load().TryGetValue(_reward.id_, out material))
			{
				_spriteName = material.iconPartsName_;
				_rewardName = material.name_;
			}
			break;
		case TYPE.Fitment:
			MasterFitmentData fitment;
			if (MasterFitmentData.Load().TryGetValue(_reward.id_, out fitment))
			{
				_spriteName = MasterFitmentData.GetFitmentIconParts(fitment);
				_rewardName = fitment.name_;
			}
			break;
		default:
			string[] icon;
			// Index 0 is the sprite name and index 1 the display name.
			if (ITEM_ICON.TryGetValue(_reward.type_, out icon))
			{
				_spriteName = icon[0];
				_rewardName = icon[1];
			}
			break;
		}
	}

	// ユニット・素材・装備以外のアイコン名と名前
	static readonly Dictionary<TYPE, string[]> ITEM_ICON = new Dictionary<TYPE, string[]>
	{
		{ TYPE.Gold, new[] { "icon_3", "ゴールド" } },
		{ TYPE.Food, new[] { "icon_2", "食料" } },
		{ TYPE.Stone, new[] { "icon_1", "精霊石" } },
		{ TYPE.FriendPoint, new[] { "icon_4", "友軍P" } },
		{ TYPE.ConstructionMaterial, new[] { "icon_7", "資材" } },
	};
}
