/// <summary>
/// エリアの情報: 名前・消費スタミナ・ウェーブ数・完全制覇の条件.
/// </summary>
public class CmpAreaInfoWindow : CmpUIWindow
{
	public UILabel staminaLabel_;
	public UILabel waveLabel_;
	public UILabel conditionLabel_;

	public void Setting(HuntingStage.SubHuntArea _area)
	{
		SetTitle(_area.name_);
		// Uses the same halved stamina as the area list, so both screens agree.
		staminaLabel_.text = "スタミナ " + CmpContentWindow.GetStamina(_area);
		waveLabel_.text = _area.master_.wave_ + "ウェーブ";
		// The wave count and condition text come straight from the area's master data.
		conditionLabel_.text = _area.master_.completeDescription_;
	}

	/// <summary>閉じるボタン</summary>
	public void OnClickClose()
	{
		Close();
	}
}
