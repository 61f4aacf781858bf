/*
 * Holds one other player's id, name and leader unit.
 */
namespace API
{
	/// <summary>
	/// フレンド(他のプレイヤー)一人分.
	/// </summary>
	public partial class FriendData
	{
		public int userId_;
		public string userName_;
		/// <summary>リーダーのユニット</summary>
		public AllInOneUnitData unit_;
	}
}
