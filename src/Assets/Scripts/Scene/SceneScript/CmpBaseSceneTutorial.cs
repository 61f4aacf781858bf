/// <summary>
/// チュートリアルの進み具合. ゲーム中の初回説明の進み具合はサーバーに送る.
/// </summary>
public partial class CmpBaseScene
{
	/// <param name="_callback">送れたか</param>
	public void TutorialInGameStatusUpdate(TutorialManager.InGameType _type, bool _end, System.Action<bool> _callback)
	{
		Singleton<API.Connector>.instance.UpdateTutorialInGame((API.Response _res) =>
		{
			// Local state changes only on success, but _callback is called in both cases.
			if (_res.isSuccess())
			{
				Singleton<UserDataManager>.instance.tutorial.SetInGame(_type, _end);
			}
			_callback(_res.isSuccess());
		}, _type, _end);
	}

	/// <summary>
	/// サーバーは通信の中で進めているので、手元のチュートリアルの段階だけを次に進める.
	/// </summary>
	public void TutorialStatusNoApiUpdate()
	{
		TutorialManager tutorial = Singleton<UserDataManager>.instance.tutorial;
		// Enum.GetValues lists the states sorted by value, and the index is clamped. With states
		// A, B, C, B moves to C and C stays at C; a state not in the list gives -1 and moves to
		// the first.
		TutorialState[] states = (TutorialState[])System.Enum.GetValues(typeof(TutorialState));
		int index = System.Array.IndexOf(states, tutorial.State);
		tutorial.State = states[System.Math.Min(index + 1, states.Length - 1)];
		tutorial.StateNumber = 0;
	}
}
