/// <summary>
/// 狩りの前後にストーリーを流すシーン. ステージ選択が渡すIntentのキー.
/// </summary>
public partial class CmpHuntingStoryScene
{
	/// <summary>Intentの名前</summary>
	public static readonly string INTENT_REQUEST_KEY	= "Hunting_Story";
	/// <summary>流した後の遷移先(1:狩り)</summary>
	public static readonly string INTENT_NEXT_SCENE		= "Next_Scene";
	/// <summary>流すストーリー(StoryData)</summary>
	public static readonly string INTENT_DATA			= "Story_Data";
}
