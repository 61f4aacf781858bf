/// <summary>
/// BGM・SEの種類とサウンド名.
/// </summary>
public class SoundResource
{
	public enum BGM_TYPE
	{
		HOME = 0,		// ホーム・各メニュー
		TITLE,			// タイトル
		HUNTING,		// 討伐
		BATTLE,			// 大戦
	}

	// BGM_TYPE順のサウンド名
	public static readonly string[] BGM_LIST = { "bgm001", "bgm002", "bgm003", "bgm004" };

	public enum SE_COMMON_TYPE
	{
		BUTTON = 0,			// 汎用ボタン
		BUTTON_GO_HUNT,		// 討伐開始ボタン
		TEXT,				// 文字送り
		SWIP,				// スワイプ
		SUCCESS,			// 成功
		GET_REWARD,			// 報酬受取
		UNIT_EAT,			// ユニットを食べる
		EXP_UP,				// 経験値上昇
		LV_UP1,				// レベルアップ
		BASE_GRADE_UP,		// 拠点グレードアップ
	}

	// SE_COMMON_TYPE順のサウンド名 (汎用ボタンはCmpSEButtonの汎用SEと同じ)
	private static readonly string[] SE_COMMON_LIST = { "se001", "se004", "se005", "se006", "se007", "se008", "se009", "se010", "se011", "se012" };

	public enum SE_HUNT_TYPE
	{
		ENEMY_SUMMON = 0,	// 敵の出現
		ABILITY_DRAG,		// アビリティのドラッグ
		ABILITY_SCROLL,		// アビリティのスクロール
	}

	// SE_HUNT_TYPE順のサウンド名
	private static readonly string[] SE_HUNT_LIST = { "se101", "se102", "se103" };

	public static string CommonSE(SE_COMMON_TYPE _type)
	{
		return SE_COMMON_LIST[(int)_type];
	}

	public static string HuntSE(SE_HUNT_TYPE _type)
	{
		return SE_HUNT_LIST[(int)_type];
	}
}
