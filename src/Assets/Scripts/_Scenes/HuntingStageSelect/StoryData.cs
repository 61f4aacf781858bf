/// <summary>
/// 狩りの前に流すストーリー.
/// </summary>
public class StoryData
{
	/// <summary>ストーリー名(DataBase/Adventureの、AdventureCall.CallAdventureに渡す名前)</summary>
	public string storyName_;
}
