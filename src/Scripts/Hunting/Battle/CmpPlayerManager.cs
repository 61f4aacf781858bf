/*
 * Holds the party unit the player's abilities act through; the property is set from outside.
 */
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// プレイヤー(アビリティを使う自分のユニット).
	/// </summary>
	public class CmpPlayerManager : MonoBehaviour
	{
		public CmpBattlePartyUnit playerUnit_ { get; set; }
	}
}
