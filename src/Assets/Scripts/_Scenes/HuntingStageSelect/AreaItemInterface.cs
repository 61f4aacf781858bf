/// <summary>
/// エリア一覧(CmpContentWindow)の項目のボタンを受け取る.
/// </summary>
public interface AreaItemInterface
{
	/// <summary>委任ボタン</summary>
	void OnClickAreaItemDelegation(HuntingStage.SubHuntArea _areaData);

	/// <summary>情報ボタン</summary>
	void OnClickAreaItemInformation(HuntingStage.SubHuntArea _areaData);
}
