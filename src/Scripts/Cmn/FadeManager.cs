using UnityEngine;

/// <summary>
/// シーン遷移を管理する.
/// </summary>
public class FadeManager : Singleton<FadeManager>
{
	public void LoadLevel(string _sceneName)
	{
		Application.LoadLevel(_sceneName);
	}
}
