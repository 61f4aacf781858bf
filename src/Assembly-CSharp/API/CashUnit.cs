/*
 * Holds one unit's party ID, position and HP, either built from an AllInOneUnitData plus a
 * position and HP, or parsed from JSON. CreateContent and Parse use the same three keys, "id",
 * "position" and "hp". A dictionary written by CreateContent and later read back as JSON therefore
 * fills the same fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace API
{
    public class CashUnit
    {
        /// <summary>
        /// 可有ユニットマスターID
        /// </summary>
        public int partyId_;
		/// <summary>
        /// ユニット位置
        /// </summary>
		public int position_;
		/// <summary>
        /// ユニットHP
        /// </summary>
		public int hp_;
		
		public CashUnit()
		{
			this.partyId_ = 0;
			this.position_ = 0;
			this.hp_ = 0;
		}

        public CashUnit(AllInOneUnitData _unit, int _position, int _hp)
        {
            // A null unit leaves partyId_ at 0, but position and HP are still set.
            if(_unit != null)
			{
				this.partyId_ = _unit.partyId_;
			}

            this.position_ = _position;
			this.hp_ = _hp;
        }

        public Dictionary<string, object> CreateContent()
        {
			Dictionary<string, object> cashUnit = new Dictionary<string, object>();
			cashUnit.Add("id", this.partyId_);
			cashUnit.Add("position", this.position_);
            cashUnit.Add("hp", this.hp_);
            return cashUnit;
        }

        /// <summary>
        /// Null input gives null, not an empty unit, so callers must check the result.
        /// </summary>
        public static CashUnit Parse(JsonData _json)
        {
            if(_json == null)
            {
                return null;
            }

            return new CashUnit
            {
				partyId_ = _json.GetInt("id"),
				position_ = _json.GetInt("position"),
				hp_ = _json.GetInt("hp")
            };
        }
    }
}
