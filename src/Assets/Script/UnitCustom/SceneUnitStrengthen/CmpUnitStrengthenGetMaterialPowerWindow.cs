/// <summary>
/// 強化結果の入手経験値ウィンドウ. 強化確認シーンが持つ.
/// </summary>
public class CmpUnitStrengthenGetMaterialPowerWindow : CmpUIWindow
{
}
