/// <summary>
/// 狩りの結果画面. ステージ選択(委任)が渡すIntent(IntentManager.INTENT_REQUEST_SCENE)のキー.
/// </summary>
public class HuntingResultScene
{
	/// <summary>結果(ResultNeedData)</summary>
	public static readonly string INTENT_TAG_NEED_DATA	= "Result_Need_Data";
	/// <summary>委任の結果か(bool)</summary>
	public static readonly string INTENT_TAG_AUTO_HUNT	= "Auto_Hunt";
	/// <summary>結果画面のUIアトラス</summary>
	public static readonly string UI_ATLAS_PATH			= "Image/Atlas/HuntingResult_Atlas";
}
