namespace Mission
{
	/// <summary>
	/// ミッションのタブ. Normal～Limitedはタブの番号(タブ・リストの配列の添字).
	/// </summary>
	public enum MissionType
	{
		Wait = -1,		// 読み込み中(タブなし)
		Normal = 0,
		Daily,
		Weekly,
		Limited,
	}
}
