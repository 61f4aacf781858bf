using UnityEngine;

/// <summary>
/// 冒険譚呼び出し.
/// </summary>
public class AdventureCall 
{
	/// <summary>
	/// 冒険譚開始
	/// </summary>
	/// <param name="_objParent">呼び出すオブジェクトの親</param>
	/// <param name="_fileName">情報が記載されているファイル名(DataBase/)</param>
	/// <param name="_storyName">ストーリー名</param>
	/// <param name="_cmpBaseScene">戻り値用.</param>
	public static CmpAdventureMain CallAdventure(GameObject _objParent, string _fileName, string _storyName, CmpBaseScene _cmpBaseScene)
	{
		// Each call instantiates a new panel from the prefab under _objParent. Earlier panels are
		// not reused.
		GameObject newObj = NGUITools.AddChild(_objParent, GetAdventurePrefab());
		newObj.transform.localPosition = new Vector3(0f, 1000f, 0f);
		newObj.transform.name = "AdventurePanel";
		
		// The prefab must carry CmpAdventureMain, otherwise cmpScript is null and SetData throws.
		CmpAdventureMain cmpScript = newObj.GetComponent<CmpAdventureMain>();
		cmpScript.SetData(_fileName, _storyName, _cmpBaseScene);
		
		return cmpScript;
	}
	
	/// <summary>
	/// 冒険譚開始
	/// </summary>
	/// <param name="_objParent">呼び出すオブジェクトの親</param>
	/// <param name="_json">ストーリーの内容.</param>
	/// <param name="_cmpBaseScene">戻り値用.</param>
	public static CmpAdventureMain CallAdventure(GameObject _objParent, JsonData _json, CmpBaseScene _cmpBaseScene)
	{
		GameObject newObj = NGUITools.AddChild(_objParent, GetAdventurePrefab());
		newObj.transform.localPosition = new Vector3(0f, 1000f, 0f);
		newObj.transform.name = "AdventurePanel";
		
		CmpAdventureMain cmpScript = newObj.GetComponent<CmpAdventureMain>();
		cmpScript.SetData(_json, _cmpBaseScene);
		
		return cmpScript;
	}

	/// <summary>
	/// 冒険譚呼び出し
	/// </summary>
	/// <param name="_objParent">Object parent.</param>
	/// <param name="_storyName">ストーリー名</param>
	/// <param name="_cmpBaseScene"></param>
	public static CmpAdventureMain CallAdventure(GameObject _objParent, string _storyName, CmpBaseScene _cmpBaseScene)
	{
		// This overload always reads from the fixed resource "DataBase/Adventure" and looks the
		// story up by name there.
		return CallAdventure(_objParent, "DataBase/Adventure", _storyName, _cmpBaseScene);
	}

	/// <summary>
	/// 冒険譚プレハブ読み込み・返却.
	/// </summary>
	/// <returns>The adventure Data.</returns>
	public static GameObject GetAdventurePrefab()
	{
		// Every CallAdventure overload builds its panel from this single prefab path.
		return Singleton<ResourceLoader>.instance.LoadPrefab(RCATEGORY.Adventure, "Prefabs/Adventure/AdventurePanel");
	}
}
