/*
 * Holds one unit's images from the bundle named unit/ followed by the unit image name. Each sprite
 * name is that image name plus a suffix, so image name u001 gives u001_icon in bundle unit/u001.
 * The Read methods cache a sprite synchronously or in a coroutine, and each Get returns it, or
 * null until it has been read.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ユニット一体分の画像 (アイコン・正面・正面2・全身・破片) のアセットバンドル.
/// 画像名は「ユニット画像名_種類」.
/// </summary>
public class UnitAsset : BundleAsset
{
	private readonly string imgName_;

	private UnitAsset(string _imgName) : base("unit/" + _imgName)
	{
		imgName_ = _imgName;
	}

	public static void Load(string _imgName, System.Action<UnitAsset> _callback)
	{
		Load(new UnitAsset(_imgName), _callback);
	}

	public string ImgName
	{
		get { return imgName_; }
	}

	public void ReadIconSprite()
	{
		ReadNow<Sprite>(imgName_ + "_icon");
	}

	public void ReadFrontSprite()
	{
		ReadNow<Sprite>(imgName_ + "_front");
	}

	public void ReadPieceSprite()
	{
		ReadNow<Sprite>(imgName_ + "_piece");
	}

	/// <summary>
	/// ReadBigSprite and ReadBigSpriteAsync fill the same cache entry, so GetBigSprite works after
	/// either one.
	/// </summary>
	public void ReadBigSprite()
	{
		ReadNow<Sprite>(imgName_ + "_big");
	}

	public IEnumerator ReadFront2SpriteAsync(System.Action<Sprite> _callback)
	{
		return Read(imgName_ + "_front2", _callback);
	}

	public IEnumerator ReadBigSpriteAsync(System.Action<Sprite> _callback)
	{
		return Read(imgName_ + "_big", _callback);
	}

	public Sprite GetIconSprite()
	{
		return Get<Sprite>(imgName_ + "_icon");
	}

	public Sprite GetFrontSprite()
	{
		return Get<Sprite>(imgName_ + "_front");
	}

	public Sprite GetFront2Sprite()
	{
		return Get<Sprite>(imgName_ + "_front2");
	}

	public Sprite GetBigSprite()
	{
		return Get<Sprite>(imgName_ + "_big");
	}

	public Sprite GetPieceSprite()
	{
		return Get<Sprite>(imgName_ + "_piece");
	}
}
