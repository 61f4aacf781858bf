/// <summary>
/// ゲーム中の初回説明の進み具合をサーバーに送る.
/// </summary>
public partial class CmpBaseScene
{
	/// <param name="_callback">送れたか</param>
	public void TutorialInGameStatusUpdate(TutorialManager.InGameType _type, bool _end, System.Action<bool> _callback)
	{
		Singleton<API.Connector>.instance.UpdateTutorialInGame((API.Response _res) =>
		{
			if (_res.isSuccess())
			{
				Singleton<UserDataManager>.instance.tutorial.SetInGame(_type, _end);
			}
			_callback(_res.isSuccess());
		}, _type, _end);
	}
}
