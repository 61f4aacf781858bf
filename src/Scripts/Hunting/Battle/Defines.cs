/// <summary>
/// 共通の定義.
/// </summary>
public static class Defines
{
	/// <summary>アビリティの範囲(パーティアビリティのマスターのrange)</summary>
	public static class AbilityRange
	{
		// 無し(パッシブ)
		public const int NONE = 0;
		// 落としたマス
		public const int SINGLE = 1;
		// プレイヤーのマス
		public const int SELF = 2;
		// 落としたマスと周りの3x3
		public const int AROUND = 3;
	}
}
