/*
 * Paints one square by stacking layers, each keyed by an index and an option, and shows only the
 * sprite of the most recently added layer. SetColor removes any layer with the same index and
 * option before appending, so setting it again moves it to the top. ClearColor removes that layer,
 * and the square falls back to the layer beneath or to no sprite.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// マス一つの塗り. 番号ごとに塗りを重ね、最後に塗ったものを見せる(画像名「square_種類_大きさ」).
	/// </summary>
	public class CmpSquareColorManager : MonoBehaviour
	{
		public enum SquareOption
		{
			// パーティの行動(アビリティの範囲)
			PartyAction,
		}

		public enum Size
		{
			// マス一杯
			Large,
		}

		public SpriteRenderer colorRenderer_;

		private readonly List<KeyValuePair<long, string>> colorList_ = new List<KeyValuePair<long, string>>();

		public void SetColor(long _index, SquareOption _option, Size _size)
		{
			ClearColor(_index, _option);
			colorList_.Add(new KeyValuePair<long, string>(_index, "square_" + _option + "_" + _size));
			Refresh();
		}

		public void ClearColor(long _index, SquareOption _option)
		{
			// Matching uses the stored sprite name's prefix, so one index and option pair removes
			// every size variant it was set with.
			colorList_.RemoveAll(color => color.Key == _index && color.Value.StartsWith("square_" + _option + "_"));
			Refresh();
		}

		private void Refresh()
		{
			colorRenderer_.sprite = colorList_.Count == 0 ? null
				: Singleton<ResourceLoader>.instance.LoadSprite(RCATEGORY.Hunting, "Image/Hunting/" + colorList_[colorList_.Count - 1].Value);
		}
	}
}
