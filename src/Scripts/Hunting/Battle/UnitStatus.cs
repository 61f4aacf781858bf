/*
 * Reads a unit's battle stats from the unit_status master, tracks timed status ailments, and
 * parses an enemy wave from a hunt start response. The master table is loaded into a static
 * dictionary keyed by id when the first UnitStatus is built, and is reused afterwards.
 * UnitBuffManager stores an expiry time for each ailment and checks it against Time.time, so an
 * ailment stays active until ten seconds after its latest AddBuff.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// バトルでのユニットの能力. マスターunit_status(ユニットマスターのIDごと)の、HP・命中・回避・大きさ・行動(アビリティIDの列)・
	/// 攻撃の追加効果(追加効果ID)と、敵の考え方.
	/// </summary>
	public class UnitStatus
	{
		/// <summary>
		/// Shared by every instance; once filled it is never reloaded.
		/// </summary>
		static Dictionary<int, ContentValues> master_ = null;

		public float maxHp_;
		public float hp_;
		public float hitrate_;
		public float evasion_;
		public CmpBattleUnitBase.UnitSize size_;
		public MasterPartyAbilityData[] unitActionList_;
		public AddEffectData[] addEffect_;
		public HuntingAIAction huntingAIAction_ = new HuntingAIAction();
		public HuntingAI huntingAI_ = new HuntingAI();

		public UnitStatus(int _unitId)
		{
			if (master_ == null)
			{
				master_ = MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_unit_status).ToDictionary(values => (int)values.Values["id"]);
			}
			// An id missing from the master throws KeyNotFoundException.
			Dictionary<string, object> values = master_[_unitId].Values;
			maxHp_ = hp_ = (int)values["hp"];
			hitrate_ = (int)values["hitrate"];
			evasion_ = (int)values["evasion"];
			size_ = (CmpBattleUnitBase.UnitSize)(int)values["size"];
			Dictionary<int, MasterPartyAbilityData> abilities = MasterPartyAbilityData.Load();
			// action is a comma-separated list of ability ids with empty pieces dropped; for
			// example, "3,,7" gives abilities 3 and 7, and an empty string gives none. An id
			// absent from the ability master throws.
			unitActionList_ = ((string)values["action"]).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(id => abilities[int.Parse(id)]).ToArray();
			// On a miss, TryGetValue leaves addEffect_ null, and the next line swaps that for an
			// empty array so callers can iterate without a null check.
			AddEffectData.Load(false).TryGetValue((int)values["add_effect"], out addEffect_);
			addEffect_ = addEffect_ ?? new AddEffectData[0];
		}
	}

	/// <summary>
	/// ユニットに掛かった状態異常. 掛かってからBuffTime秒続く.
	/// </summary>
	public class UnitBuffManager
	{
		private const float BuffTime = 10.0f;

		// 状態異常 → 切れる時刻
		private readonly Dictionary<AddEffectData.TYPE, float> buffList_ = new Dictionary<AddEffectData.TYPE, float>();

		public void AddBuff(AddEffectData.TYPE _type)
		{
			// Adding the same ailment again overwrites its expiry, refreshing it to a full ten
			// seconds rather than stacking.
			buffList_[_type] = Time.time + BuffTime;
			TraceLogUtility.Log("状態異常: " + _type);
		}

		public bool CheckSealed()
		{
			return CheckBuff(AddEffectData.TYPE.SEAL);
		}

		public bool CheckSilence()
		{
			return CheckBuff(AddEffectData.TYPE.SILENCE);
		}

		private bool CheckBuff(AddEffectData.TYPE _type)
		{
			float end;
			// An ailment that was never added, or is past its expiry, reads as inactive. Expired
			// entries stay in the dictionary.
			return buffList_.TryGetValue(_type, out end) && Time.time < end;
		}
	}

	/// <summary>
	/// 狩り開始の答えのウェーブ({"enemy":[{"unit_id","lv"}]})を読む.
	/// </summary>
	public class ParserHuntingStage
	{
		public class Enemy
		{
			public int unitId_;
			public int lv_;
		}

		public static Enemy[] ParseWave(JsonData _wave)
		{
			// Each element of the enemy array becomes one Enemy, in response order.
			return _wave.GetJsonArray("enemy").Select(enemy => new Enemy { unitId_ = enemy.GetInt("unit_id"), lv_ = enemy.GetInt("lv") }).ToArray();
		}
	}
}
