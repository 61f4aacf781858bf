/// <summary>
/// プレゼントボックスのタブ.
/// </summary>
public class PresentBoxData
{
	/// <summary>上のタブ. サーバーに送る種別は値+1.</summary>
	public enum TopTab
	{
		/// <summary>
		/// Order matters: the kind sent to the server is this value plus one.
		/// </summary>
		Unit,		// ユニット
		Exchange,	// 素材・装備
		Other,		// ゴルド・食料・精霊石など
	}

	/// <summary>下のタブ. チェックしたプレゼントをどうするか.</summary>
	public enum SubTab
	{
		Get,		// 受け取る
		Eat,		// 食べる
		Dismantle,	// 解体
	}
}
