/*
 * Pairs ability master data with the effect prefab loaded for the side that uses it. PlayerAbility
 * fixes that side to Party. UnitEnemyAbilitySlot is a plain ability list whose Initialize must run
 * before AddAbility, GetAbility or abilityCount_.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// ユニットのアビリティ(行動): アビリティのマスターと、その演出のプレハブ.
	/// </summary>
	public class UnitAbility
	{
		private static readonly string EffectPrefabPath = "Prefabs/Hunting/Effect/";

		public MasterPartyAbilityData data_;
		public GameObject effectPrefab_;

		/// <param name="_unitType">使う陣営(演出は陣営ごと)</param>
		public void SettingData(UnitType _unitType, MasterPartyAbilityData _data)
		{
			data_ = _data;
			// The path is the effect folder plus the side name, an underscore and the ability id;
			// for example, Party with id 12 gives Prefabs/Hunting/Effect/Party_12.
			effectPrefab_ = Singleton<ResourceLoader>.instance.LoadPrefab(RCATEGORY.Hunting, EffectPrefabPath + _unitType + "_" + _data.id_);
		}

		/// <summary>アビリティのマスターに属性は無い.</summary>
		public UnitParam.ATTRIBUTE GetAttribute()
		{
			return UnitParam.ATTRIBUTE.NONE;
		}
	}

	/// <summary>
	/// プレイヤーが使うアビリティ(アビリティセットの一つ).
	/// </summary>
	public class PlayerAbility : UnitAbility
	{
		public PlayerAbility(AllInOnePartyAbilityData _ability)
		{
			SettingData(UnitType.Party, _ability.master_);
		}

		public bool GetIsMagic()
		{
			// True only for the MAGIC category; every other category counts as non-magic.
			return data_.typeInfo_.category_ == AbilityParam.ABILITY_CATEGORY.MAGIC;
		}
	}

	/// <summary>
	/// 敵のアビリティの枠.
	/// </summary>
	public class UnitEnemyAbilitySlot
	{
		private List<UnitAbility> abilityList_;

		public int abilityCount_ { get { return abilityList_.Count; } }

		public void Initialize()
		{
			abilityList_ = new List<UnitAbility>();
		}

		public void AddAbility(UnitAbility _ability)
		{
			abilityList_.Add(_ability);
		}

		public UnitAbility GetAbility(int _index)
		{
			return abilityList_[_index];
		}
	}
}
