/// <summary>
/// Window(鍛冶屋_新しいレシピ開放). シーンに置かれるのみ.
/// </summary>
public class CmpUIOpenNewRecipeWindow : CmpUIWindow
{
}
