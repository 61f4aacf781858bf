using UnityEngine;

/// <summary>
/// ユーザーデータを保持する.
/// </summary>
public class UserDataManager : Singleton<UserDataManager>
{
	public string BundleVersion { get; set; }
}
