/*
 * Static read-only pass-through to the UserDataManager singleton's stamina values; each read asks
 * the singleton again, so nothing is cached.
 */
namespace KeyDataControl
{
	/// <summary>
	/// スタミナの値(UserDataManagerのユーザーステータスのもの).
	/// </summary>
	public static class StaminaKeyData
	{
		/// <summary>スタミナ全回復までの秒数</summary>
		public static int TimeStamina
		{
			get { return Singleton<UserDataManager>.instance.TimeStamina; }
		}

		public static int MaxStamina
		{
			get { return Singleton<UserDataManager>.instance.MaxStamina; }
		}
	}
}
