/*
 * Loads a species icon asset bundle through AssetManager and wraps it so sprites can be looked up
 * by species and attribute. The static Load picks an image name from the UseType, runs a coroutine
 * that waits for the bundle, then hands a new instance to the callback. For War use, ReadAll
 * copies the sprites of the named image into spriteList_ and unloads the bundle, after which
 * GetIconSprite builds a key such as "species2_13" and reads it from that dictionary.
 * ReadIconAsync instead loads one sprite by that key from the bundle and caches it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WarSpeciesAsset
{
	//======Public Static Delegate================================================
	public delegate void Callback(WarSpeciesAsset _data);

	//======Enum================================================
	public enum UseType
	{
		/// <summary>戦場</summary>
		War = 0,
		/// <summary>モンスター詳細</summary>
		UnitInfo,
	}


	//======Public Static Constant or Static Readonly================================================
	public static readonly string SpeciesImageNameWar = "species";
	public static readonly string SpeciesImageNameInfo = "war_species2";

	private UseType type_;
	private string bundleName_;
	private string imgName_;
	/// <summary>
	/// Sprites keyed by sprite name; filled all at once by ReadAll or one entry at a time by
	/// ReadIconAsync, and read by GetIcon.
	/// </summary>
	private Dictionary<string, Sprite> spriteList_;


	//======Public Method================================================
	public WarSpeciesAsset(UseType _useType, string _imgName)
	{
		this.type_ = _useType;
		this.imgName_ = _imgName;
        // The bundle name is derived again here rather than passed in, so it matches what _Load
        // loaded as long as both call GetBundleName with the same arguments.
        bundleName_ = GetBundleName(_useType, _imgName);

		this.spriteList_ = new Dictionary<string, Sprite>();
	}

	private static string GetBundleName(UseType _useType, string _imageName)
	{
		// War uses the war_species bundle from SpriteAsset.BUNDLE; any other type uses the info
		// image name as the bundle name, and _imageName is not read.
		if(_useType == UseType.War)
		{
			return SpriteAsset.BUNDLE.war_species.ToString();
		}
		else
		{
			return WarSpeciesAsset.SpeciesImageNameInfo;
		}
	}
	
	/// <summary>
	/// 読み込み
	/// </summary>
	/// <param name="_useType">使用先</param>
	/// <param name="_callback">呼び出し元</param>
	public static void Load(
		UseType _useType,
		WarSpeciesAsset.Callback _callback)
	{
		// Default image name; UnitInfo swaps in the info name, so for UnitInfo the image name and
		// the bundle name are the same string.
		string imgName = WarSpeciesAsset.SpeciesImageNameWar;
		if(_useType == UseType.UnitInfo)
		{
			imgName = WarSpeciesAsset.SpeciesImageNameInfo;
		}
		WarSpeciesAsset.Load(_useType, imgName, _callback);
	}
	
	/// <summary>
	/// 読み込み
	/// </summary>
	/// <param name="_useType">使用先</param>
	/// <param name="_imgName">画像名</param>
	/// <param name="_callback">呼び出し元</param>
	private static void Load(
		UseType _useType,
		string _imgName,
		WarSpeciesAsset.Callback _callback)
	{
		// The coroutine is hosted by the AssetManager singleton because this class is not a
		// MonoBehaviour and cannot start one itself.
		Singleton<AssetManager>.instance.StartCoroutine(WarSpeciesAsset._Load(_useType, _imgName, _callback));
	}
	
	private static IEnumerator _Load(
		UseType _useType,
		string _imgName,
		WarSpeciesAsset.Callback _callback)
	{
        string bundleName = GetBundleName(_useType, _imgName);

		// Waits for the nested bundle load to finish before constructing; the callback runs
		// afterwards without any check on whether the load succeeded.
		yield return Singleton<AssetManager>.instance.StartCoroutine(
				Singleton<AssetManager>.instance.LoadCoroutine(bundleName));
		
		_callback(new WarSpeciesAsset(_useType, _imgName));
	}

	//======Get================================================
	public UseType Type
	{ 
		get { return this.type_; }
	}
	
	public string BundleName
	{ 
		get { return this.bundleName_; }
	}
	
	public string ImgName
	{ 
		get { return this.imgName_; }
	}
	
	public void CloseBundle()
	{
		Singleton<AssetManager>.instance.UnloadAssetBundle(this.bundleName_);
	}

    //======一枚画像読み込み処理関連================================================
	/// <summary>
	/// 読み込んだ一枚画像したアセットからレアリティ別スプライトを取得設定する
	/// </summary>
	/// <param name="_callback">終了時コールバック</param>
	public void ReadAll(System.Action<WarSpeciesAsset> _callback = null)
	{
		// UnitInfo assets skip sprite extraction and keep the bundle open; the callback still
		// fires so callers can use one flow for both types.
		if(this.type_ == UseType.UnitInfo)
		{
			if(_callback != null)
			{
				_callback(this);
			}
			return;
		}

		// The sprites inside imgName_ come back as a name-keyed dictionary; a null result leaves
		// the existing dictionary in place, so later lookups return null instead of throwing.
		Dictionary<string, Sprite> rarityIconAll = Singleton<AssetManager>.instance.GetMultipleSpriteFromBundle(this.bundleName_, this.imgName_);
		if(rarityIconAll != null)
		{
			this.spriteList_ = rarityIconAll;
		}

		if (_callback != null)
		{
			_callback(this);
		}

		// The bundle is unloaded only after the callback, so code in the callback can still reach
		// it.
		this.CloseBundle();
	}

	/// <param name="_action">読み込み完了時コールバック</param>
	public IEnumerator ReadIconAsync(AllInOneUnitData _unitData, System.Action<Sprite> _action = null)
	{
		// Waits one frame first, so even the null-unit path reports through _action on a later
		// frame.
		yield return 0;

		if(_unitData == null)
		{
			if (_action != null)
			{
				_action(null);
			}
			yield break;
		}
		
		// Attribute codes are concatenated as integers: attributes with values 1 and 3 give "13";
		// an empty or null list gives "0".
		string attribute = string.Empty;
		if(_unitData.color_ != null)
		{
			foreach(UnitParam.ATTRIBUTE att in _unitData.color_)
			{
				attribute += (int)att;
			}
		}
		if (attribute.Length == 0)
		{
			attribute = "0";
		}

		// Species outside the three handled cases fall back to "species1". Example: a DEMIHUMAN
		// unit with attributes "13" gives the key "species2_13".
		string species = "species1";
		switch(_unitData.master_.subSpecies_.type_)
		{
			case UnitParam.SPECIES.HUMAN:
				species = "species1";
				break;
			case UnitParam.SPECIES.DEMIHUMAN:
				species = "species2";
				break;
			case UnitParam.SPECIES.BEAST:
				species = "species3";
				break;
		}

		string imgName = string.Format("{0}_{1}", species, attribute);
		Sprite iconSprite = null;

        // 非同期処理で画像を取得する
		AssetBundleRequest request = Singleton<AssetManager>.instance.GetAssetFromBundleAsync<Sprite>(this.bundleName_, imgName);
		// A null request leaves iconSprite null, which is still stored below.
		if(request != null)
		{
			// Polls once per frame until the asynchronous load completes.
			while(!request.isDone)
			{
				yield return 0;
			}
			iconSprite = request.asset as Sprite;
		}

		if(this.spriteList_ == null)
		{
			this.spriteList_ = new Dictionary<string, Sprite>();
		}
		
		// Stored even when null, so a failed load overwrites any sprite previously cached under
		// the same key.
		this.spriteList_[imgName] = iconSprite;

		if(this.spriteList_[imgName] == null)
		{
            TraceLogUtility.Log("[!] null asset: " + this.bundleName_ + "/" + imgName );
		}

		if (_action != null)
		{
			_action(this.spriteList_[imgName]);
		}
	}

	public Sprite GetIconSprite(AllInOneUnitData _unitData)
	{
		Sprite ret = null;

		// Returns null unless the unit, its master data, attribute list and sub-species are all
		// present; the key is built the same way as in ReadIconAsync.
		if(_unitData != null &&
		   _unitData.master_ != null &&
		   _unitData.color_ != null &&
		   _unitData.master_.subSpecies_ != null)
		{
			string attribute = string.Empty;
			if(_unitData.color_ != null)
			{
				foreach(UnitParam.ATTRIBUTE att in _unitData.color_)
				{
					attribute += (int)att;
				}
			}
			if (attribute.Length == 0)
			{
				attribute = "0";
			}
			
			string species = "species1";
			switch(_unitData.master_.subSpecies_.type_)
			{
				case UnitParam.SPECIES.HUMAN:
					species = "species1";
					break;
				case UnitParam.SPECIES.DEMIHUMAN:
					species = "species2";
					break;
				case UnitParam.SPECIES.BEAST:
					species = "species3";
					break;
			}
			
			string imgName = string.Format("{0}_{1}", species, attribute);
			
			// Reads only from the cache; nothing is loaded here, so ReadAll or ReadIconAsync must
			// have filled spriteList_ first.
			ret = this.GetIcon(imgName);
		}

		return ret;
	}


	//======Private Method================================================
	/// <summary>
	/// 必ずそのモンスターのレアリティアイコンが取得できる前提で使用すること
	/// </summary>
	private Sprite GetIcon(string _iconName)
	{
		Sprite ret = null;
		
		// Missing keys return null.
		if(this.spriteList_ != null && this.spriteList_.ContainsKey(_iconName))
		{
			ret = this.spriteList_[_iconName];
		}
		
		return ret;
	}



}
