/*
 * Maps a deck's cells, in order, to the owned units whose party id they name, leaving null where a
 * cell holds no unit.
 */
namespace API
{
	/// <summary>
	/// ハンティングのデッキ. 3x3の9セルに可有ユニットを置く.
	/// </summary>
	public class DeckData
	{
		public class DeckDataCell
		{
			public enum Type
			{
				/// <summary>空きセル</summary>
				NODISP = 0,
				/// <summary>ユニット</summary>
				UNIT = 1,
				/// <summary>使えないセル</summary>
				NODISP2 = 2,
			}
		}

		public int deckId_;

		/// <summary>セル順のユニット. 空きはnull.</summary>
		public AllInOneUnitData[] allInOneUnits_;

		public DeckData(JsonData _json, AllInOneUnitData[] _units)
		{
			deckId_ = _json.GetInt("deck_id");
			JsonData[] cells = _json.GetJsonArray("cells");
			allInOneUnits_ = new AllInOneUnitData[cells.Length];
			for (int i = 0; i < cells.Length; i++)
			{
				// Cells of any type other than UNIT, and every cell when no unit list is given,
				// stay null. For example, cells [{type:1,id:42},{type:0}] give [the unit with
				// partyId_ 42, null]. An id that matches no unit also leaves null.
				if (cells[i].GetInt("type") != (int)DeckDataCell.Type.UNIT || _units == null)
				{
					continue;
				}
				int partyId = cells[i].GetInt("id");
				foreach (AllInOneUnitData unit in _units)
				{
					if (unit != null && unit.partyId_ == partyId)
					{
						allInOneUnits_[i] = unit;
						break;
					}
				}
			}
		}
	}
}
