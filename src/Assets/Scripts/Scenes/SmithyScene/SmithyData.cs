/*
 * Constants and helpers for the smithy: display strings, a weapon category value, sort and filter
 * indexes, name lookups for equipment type and rarity, and comparers that order recipes and owned
 * equipment.
 */
using System;
using System.Collections.Generic;

// 鍛冶場の表示文言・並び替え.
namespace SmithyData
{
	public static class Statics
	{
		// 未開放のレシピ名.
		public static readonly string EQUIP_NAME_UNKNOWN = "？？？？？";
		// 所持数/必要数.
		public static readonly string NECESSARY_MATERIAL_VALUE = "{0}/{1}";
		/// <summary>
		/// Same as the plain value string, but NGUI color markup wraps the needed count.
		/// </summary>
		public static readonly string NECESSARY_MATERIAL_VALUE_ORANGE = "{0}/[ff9900]{1}[-]";

		// 装備の区分(fitment_typeのcategory). 種類表の区分はどれも防具.
		public static class EQUIP_CATEGORY
		{
			public const int WEAPON = 0;
		}

		// 絞り込みのスイッチ(CmpUISortEquipWindow.sortSwitch_の番号).
		public enum LABEL_SORT_MODE
		{
			/// <summary>
			/// The members' positions are the switch numbers: attributes 0 to 7, equipment types 8
			/// to 15 and rarities 16 to 22. Inserting a member shifts every later number.
			/// </summary>
			attr_fire, attr_water, attr_holy, attr_wind, attr_earth, attr_lightning, attr_shadow, attr_non,
			HEAD, UPPER, UNDER, BOOTS, ACC, RING, BREAST, ORNAMENT,
			rarity_n, rarity_r, rarity_sr, rarity_ssr, rarity_ur, rarity_lr, rarity_ler,
		}

		// 並び替えの対象(CmpUISortEquipWindow.sortTarget_の番号).
		public enum LABEL_SORT_TARGET
		{
			/// <summary>
			/// The positions 0 to 8 are the target numbers.
			/// </summary>
			target_atk, target_def, target_eva, target_hit, target_hp, target_int, target_kana, target_rare, target_type,
		}

		static readonly string[] EQUIP_TYPE_NAME = { "頭", "体上", "体下", "足", "アクセサリー", "指輪", "胸", "装飾" };
		static readonly string[] EQUIP_RARITY_NAME = { "N", "R", "SR", "SSR", "UR", "LR", "LER" };

		// 装備の種類名(fitment_typeのid 1～8).
		public static string GetEquipTypeName(int _typeId)
		{
			// Type ids start at 1: 1 gives 頭 and 8 gives 装飾, while 0 or 9 gives an empty string.
			return (0 < _typeId && _typeId <= EQUIP_TYPE_NAME.Length) ? EQUIP_TYPE_NAME[_typeId - 1] : string.Empty;
		}

		// レアリティ名(rank 0～6).
		public static string GetEquipRarityName(int _rank)
		{
			// Ranks start at 0: 3 gives SSR, while 7 or a negative rank gives an empty string.
			return (0 <= _rank && _rank < EQUIP_RARITY_NAME.Length) ? EQUIP_RARITY_NAME[_rank] : string.Empty;
		}
	}

	// 作成レシピの並び(recipe_sort_num順).
	public static class SortRecipeList
	{
		public class Sort_Num : IComparer<MasterFitmentData>
		{
			public int Compare(MasterFitmentData _a, MasterFitmentData _b)
			{
				int result = _a.recipeSortNum_.CompareTo(_b.recipeSortNum_);
				// Ties on the sort number fall back to id, so the order is fixed whenever ids
				// differ.
				return result != 0 ? result : _a.id_.CompareTo(_b.id_);
			}
		}
	}

	// 所持装備の並び(値の小さい順、同じならID順).
	public static class SortEquip
	{
		public class Sort_Param : IComparer<AllInOneFitmentData>
		{
			readonly Func<MasterFitmentData, int> value_;

			public Sort_Param(Func<MasterFitmentData, int> _value)
			{
				value_ = _value;
			}

			public int Compare(AllInOneFitmentData _a, AllInOneFitmentData _b)
			{
				// Sorts in ascending order of the chosen stat, so atk 10 comes before atk 20;
				// equal stats are ordered by master id.
				int result = value_(_a.master_).CompareTo(value_(_b.master_));
				return result != 0 ? result : _a.master_.id_.CompareTo(_b.master_.id_);
			}
		}

		/// <summary>
		/// Each subclass only fixes the stat selector; Sort_Type compares the type id.
		/// </summary>
		public class Sort_Rarity : Sort_Param { public Sort_Rarity() : base(m => m.rank_) { } }
		public class Sort_Atk : Sort_Param { public Sort_Atk() : base(m => m.atk_) { } }
		public class Sort_Def : Sort_Param { public Sort_Def() : base(m => m.def_) { } }
		public class Sort_Eva : Sort_Param { public Sort_Eva() : base(m => m.eva_) { } }
		public class Sort_Hit : Sort_Param { public Sort_Hit() : base(m => m.hit_) { } }
		public class Sort_HP : Sort_Param { public Sort_HP() : base(m => m.hp_) { } }
		public class Sort_Int : Sort_Param { public Sort_Int() : base(m => m.int_) { } }
		public class Sort_Type : Sort_Param { public Sort_Type() : base(m => m.type_.id_) { } }
	}
}
