// 通信・アセットバンドルの名前空間(CmpSmithySceneがusingで名指すのみ).
namespace Http.AssetBundles
{
}
