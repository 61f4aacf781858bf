/// <summary>
/// チュートリアルの段階(サーバーのtutorial_status). Endで終わり.
/// </summary>
public enum TutorialState
{
	State_7 = 7,
	State_10 = 10,
	State_11 = 11,
	State_19 = 19,
	End = 99,
}

/// <summary>
/// チュートリアルの進み具合(UserDataManager.tutorial).
/// 最初のチュートリアルは段階(State)とその中の手順(StateNumber)、
/// ゲーム中の各画面の初回説明は済んだかどうか(サーバーのtutorial_flagのビット).
/// </summary>
public class TutorialManager
{
	/// <summary>ゲーム中の初回説明(tutorial_flagのビット番号)</summary>
	public enum InGameType
	{
		Smithy,
		War,
	}

	/// <summary>
	/// End is the default, so a new TutorialManager has no first tutorial running.
	/// </summary>
	public TutorialState State = TutorialState.End;
	public int StateNumber = 0;
	/// <summary>
	/// Each InGameType is one bit at its enum position: Smithy is bit 0 (value 1) and War is bit 1
	/// (value 2).
	/// </summary>
	public int InGameFlag = 0;

	public bool Smithy { get { return IsInGameEnd(InGameType.Smithy); } }
	public bool War { get { return IsInGameEnd(InGameType.War); } }

	public bool IsInGameEnd(InGameType _type)
	{
		return (InGameFlag & (1 << (int)_type)) != 0;
	}

	public void SetInGame(InGameType _type, bool _end)
	{
		// Sets or clears only that type's bit; for example, InGameFlag 3 with SetInGame(War,
		// false) becomes 1.
		InGameFlag = _end ? InGameFlag | (1 << (int)_type) : InGameFlag & ~(1 << (int)_type);
	}
}
