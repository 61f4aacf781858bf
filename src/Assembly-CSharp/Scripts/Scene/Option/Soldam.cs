// 強化シーンのファイルがusingする名前空間(型はまだ無い).
namespace Soldam
{
}
