/// <summary>
/// ボタンのSEの種類 (CmpSEButtonでサウンド名に変換する).
/// </summary>
public enum ButtonSeType
{
	None = 0,
	SELECT,		// 汎用SE
	TITLE,		// タイトル画面決定ボタン
	CLOSE,		// 汎用ウィンドウ全般　x系の閉じるボタン
}
