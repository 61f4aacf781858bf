/// <summary>
/// チュートリアルの進み具合.
/// </summary>
public partial class UserDataManager
{
	/// <summary>
	/// Starts at End, so a fresh instance is not in the first tutorial.
	/// </summary>
	public TutorialManager tutorial = new TutorialManager();

	/// <summary>最初のチュートリアル中か.</summary>
	public bool IsTutorial()
	{
		return tutorial.State != TutorialState.End;
	}

	/// <summary>チュートリアルのその段階のその手順にいるか.</summary>
	public bool CompareTutorial(TutorialState _state, int _number)
	{
		// IsTutorial is checked first, so asking for End always returns false.
		return IsTutorial() && tutorial.State == _state && tutorial.StateNumber == _number;
	}
}
