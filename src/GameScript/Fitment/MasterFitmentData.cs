/*
 * Loads equipment master rows into a static map keyed by id, along with a separately cached map of
 * equipment types. Each row is converted to JsonData before parsing. The constructor resolves the
 * row's type, its attribute and status-effect resistances, its add-effect entries and its
 * comma-separated material and area lists. It also fills the power map, which needs the material
 * power table to be loaded first. The static helpers turn lists of JSON objects into
 * comma-separated "id:num" strings. They also pick the icon frame sprite for an equipment entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using MaterialParam;

namespace FitmentParam
{
	/// <summary>
	///マスターパラメーター装備一覧
     /// </summary>
	public class FitmentType
	{
		public int id_;
		public int category_;
		//
		public enum MasterParam
		{
			id,
			category,
		}

		/// <summary>
		/// Member order sets the number each name maps to, and the entries for categories 5 and 6
		/// appear swapped: number 5 gives icon_parts66 and number 6 gives icon_parts65.
		/// </summary>
		public enum SpriteName
		{
			icon_waku,//枠だけ：カテゴリー0
			icon_parts61,//バンダナ：カテゴリー1
			icon_parts62,//メガネ：カテゴリー2
			icon_parts63,//頭：カテゴリー3
			icon_parts64,//首：カテゴリー4
			icon_parts66,//体上：カテゴリー6
			icon_parts65,//体下：カテゴリー5
			icon_parts68,//アクセサリー：カテゴリー8
			icon_parts69,//マフラー：カテゴリー9
		}
		/// <summary>
		/// Both constructors read only id and category, and leave the fields at 0 when their input
		/// is null.
		/// </summary>
		public FitmentType(JsonData _json){
			if(_json != null){
				id_ = _json.GetInt("id");
				category_ = _json.GetInt("category");
			}
		}
		public FitmentType(ContentValues _values){
			if(_values != null){
				id_ = (int)_values.Values["id"];
				category_ = (int)_values.Values["category"];
			}
		}
		/// <summary>
		/// The number is cast to SpriteName and its name is returned, so 0 gives "icon_waku". A
		/// number with no member, such as 9, converts to its digits, "9".
		/// </summary>
		public static string GetIconName(int _id){
			return ((SpriteName)_id).ToString();
		}
	}

}
///マスターパラメーター装備一覧
public class MasterFitmentData
{
	public enum MasterParam
	{
		id,
		name,
		kana,
		description,
		rank,
		icon_img,
		type,
		eat_flag,
		price,
		hp,
		attack,
		defense,
		intelligence,
		evasion,
		hitrate,
		critical_rate,
		attdef1,
		attdef2,
		attdef3,
		attdef4,
		attdef5,
		attdef6,
		attdef7,
		baddef1,
		baddef2,
		baddef3,
		baddef4,
		baddef5,
		baddef6,
		baddef7,
		baddef8,
		baddef9,
		power,
		open_material,
		open_area,
		make_material,
		event_flag,
		recipe_start_date,
		recipe_end_date,
		recipe_sort_num
	}

	/// <summary>
	/// Null until the first Load; ReLoad sets it back to null so the next Load rebuilds it.
	/// </summary>
	static Dictionary<int, MasterFitmentData> master_ = null;

	public int id_;
	public string name_;
	public string name_kana_;
	public FitmentParam.FitmentType type_;
	public int eatType_;//食えるか？
	public int rank_;
	public string imgName_;
	public string description_;
	public Dictionary<UnitParam.ATTRIBUTE, int> attribute_def_;
	public Dictionary<AddEffectData.TYPE, int> badStatus_def_;
	public int hp_;
	public int atk_;
	public int def_;
	public int int_;
	public int eva_;
	public int hit_;
	public int criticalRate_;
	public int price_;
	public Dictionary<int, int> power_;//源素
	public API.OpenMaterial[] openMaterial_;
	public API.OpenArea[] openArea_;
	public API.MakeMaterial[] makeMaterial_;
	public int addEffectId_;
	public AddEffectData[] addEffect_;
	public int eventFlag_;
	public long recipeStartDate_;
	public long recipeEndDate_;
	public int recipeSortNum_;
	//------------------------------------------------------------------

	public MasterFitmentData(JsonData _json){
		if(_json != null){
			id_ = _json.GetInt("id");
			name_ = _json.GetString("name");
			name_kana_ = _json.GetString("kana");
			if(_json.IsKey("type")){
				// The type number is looked up in the cached type table; when the key is absent,
				// type_ stays null.
				type_ = GetFitmentTypeTable()[_json.GetInt("type")];
			}
			eatType_ = _json.GetInt("eat_flag");
			rank_ = _json.GetInt("rank");
			imgName_ = _json.GetString("icon_img");
			description_ = _json.GetString("description");
			/*属性別対応レート*/
			attribute_def_ = new Dictionary<UnitParam.ATTRIBUTE, int>();
			// Columns attdef1 to attdef7 are mapped to attributes through
			// MasterUnitData.IntToAttribute, one entry per column.
			for (int i = 1; i <= 7; i++)
			{
				attribute_def_[MasterUnitData.IntToAttribute(i)] = _json.GetInt("attdef" + i.ToString());
			}
			/*状態異常別対応レート*/
			badStatus_def_ = new Dictionary<AddEffectData.TYPE, int>();
			// Columns baddef1 to baddef9 are mapped to effect types through
			// AddEffectData.IntToType in the same way.
			for (int i = 1; i <= 9; i++)
			{
				badStatus_def_[AddEffectData.IntToType(i)] = _json.GetInt("baddef" + i.ToString());
			}
			hp_ = _json.GetInt("hp");
			atk_ = _json.GetInt("attack");
			def_ = _json.GetInt("defense");
			int_ = _json.GetInt("intelligence");
			eva_ = _json.GetInt("evasion");
			hit_ = _json.GetInt("hitrate");
			criticalRate_ = _json.GetInt("critical_rate");
			price_ = _json.GetInt("price");
			Dictionary<int, AddEffectData[]> addEffectTable = AddEffectData.Load(false);//追加効果テーブル
			addEffectId_ = _json.GetInt("add_effect");//追加効果ID

			// When the add-effect id has no entry in the table, addEffect_ stays null.
			if(addEffectTable.ContainsKey(addEffectId_)){//追加効果テーブルに追加効果IDのデータが存在するかチェック
				addEffect_ = addEffectTable[addEffectId_];
			}

			// The string is split on commas and each piece is passed to an API.OpenMaterial. Any
			// exception inside this block discards the whole list as null, so a partly built array
			// is never kept.
			try
			{
				string openMaterialStr = _json.GetString(MasterParam.open_material.ToString());//確率発見素材
				TraceLogUtility.Log("openMaterialStr:" + openMaterialStr);
				if(!string.IsNullOrEmpty(openMaterialStr))
				{
					string[] openMaterials = openMaterialStr.Split(',');//一部の素材IDが[,]で区切られている場合は引き出します
					openMaterial_ = new API.OpenMaterial[openMaterials.Length];
					for(int i = 0; i < openMaterials.Length; i++) {
						openMaterial_[i] = new API.OpenMaterial(openMaterials[i]);
					}
				}
			}catch{
				openMaterial_ = null;
			}

			try{
				string openAreaStr = _json.GetString(MasterParam.open_area.ToString());//狩場発見素材データ
				TraceLogUtility.Log("openAreaStr:" + openAreaStr);
				if(!string.IsNullOrEmpty(openAreaStr))
				{
					string[] openAreas = openAreaStr.Split(',');
					openArea_ = new API.OpenArea[openAreas.Length];
					for(int i = 0; i < openAreas.Length; i++){
						openArea_[i] = new API.OpenArea(openAreas[i]);
					}
				}
			}catch{
				openArea_ = null;
			}
			try{
				string makeMaterialStr = _json.GetString(MasterParam.make_material.ToString());//確率制作素材データ
				TraceLogUtility.Log("makeMaterialStr:" + makeMaterialStr);
				if(!string.IsNullOrEmpty(makeMaterialStr))
				{
					string[] makeMaterials = makeMaterialStr.Split(',');//素材IDは[,]で区切られている
					makeMaterial_ = new API.MakeMaterial[makeMaterials.Length];
					for(int i = 0; i < makeMaterials.Length; i++) {
						makeMaterial_[i] = new API.MakeMaterial(makeMaterials[i]);
					}
				}
			}catch{
				makeMaterial_ = null;
			}
			// The event flag defaults to 0 when the column is absent. The recipe dates below have
			// no else branch and keep their default of 0.
			if (_json.IsKey("event_flag"))
			{
				eventFlag_ = _json.GetInt("event_flag");
			}
			else
			{
				eventFlag_ = 0;
			}
			if (_json.IsKey("recipe_start_date"))
			{
				recipeStartDate_ = _json.GetLong("recipe_start_date");
			}
			if (_json.IsKey("recipe_end_date"))
			{
				recipeEndDate_ = _json.GetLong("recipe_end_date");
			}
			if (_json.IsKey("recipe_sort_num"))
			{
				recipeSortNum_ = _json.GetInt("recipe_sort_num");
			}
			else
			{
				recipeSortNum_ = 0;
			}

			/*属性変換*/
			MasterMaterialData.LoadTable();
			power_ = GetListPower(_json.GetString("power"));
		}
	}
	public static Dictionary<int, MasterFitmentData> Load()
	{
		if (master_ == null)
		{
			master_ = new Dictionary<int, MasterFitmentData>();
			List<ContentValues> masterList = MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_equip);
			// All rows are first wrapped as JsonData, which is the form the constructor reads.
			JsonData[] dataList = new JsonData[masterList.Count];
			for(int i = 0; i < masterList.Count; ++i){
				dataList[i] = new JsonData(masterList[i].Values);
			}
			for (int i = 0; i < dataList.Length; ++i)
			{
				MasterFitmentData data = new MasterFitmentData(dataList[i]);
				// A later row with the same id overwrites the earlier one.
				master_[data.id_] = data;
			}
		}
		return master_;
	}
	public static Dictionary<int, MasterFitmentData> ReLoad(){
		if(master_ != null){
			master_.Clear();
		}
		master_ = null;
		return Load();
	}
	/// <summary>
	/// Cached separately from master_ and rebuilt only through ReLoadFitmentTypeTable; ReLoad does
	/// not clear it.
	/// </summary>
	static Dictionary<int, FitmentParam.FitmentType> table_type_ = null;

	public static Dictionary<int, FitmentParam.FitmentType> GetFitmentTypeTable(){
		if(table_type_ == null){
			table_type_ = new Dictionary<int, FitmentParam.FitmentType>();
			List<ContentValues> masterList = MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_fitment_type);
			foreach(ContentValues itemValues in masterList){
				FitmentParam.FitmentType itemType = new FitmentParam.FitmentType(itemValues);
				int id = itemType.id_;
				table_type_[id] = itemType;
			}
		}
		return table_type_;
	}
	public static Dictionary<int, FitmentParam.FitmentType> ReLoadFitmentTypeTable(){
		if(table_type_ != null){
			table_type_.Clear();
		}
		table_type_ = null;
		return GetFitmentTypeTable();
	}
	/*源素を"id:値"の文字列にして返します*/
	public static string GetStrPower(JsonData _json)
	{
		string strPower = string.Empty;
		// This method reads TABLE_POWER but does not load it, so the table must already be loaded
		// or the result is an empty string.
		if(MasterMaterialData.TABLE_POWER == null){
			TraceLogUtility.WarningLog("MasterFitmentData#GetStrPower TABLE_POWER=null");
		}else{
			int[] powerIds = MasterMaterialData.TABLE_POWER.Keys.ToArray();
			// Only power ids present in TABLE_POWER and also present as "p<id>" keys are written.
			// For example, with keys 1, 2 and 3, where p1=5 and p3=2, the result is "1:5,3:2".
			foreach(int powerId in powerIds){
				if(_json.IsKey("p" + powerId) == false) {
					continue;
				}
				if(string.IsNullOrEmpty(strPower) == false)
					strPower += ",";
				strPower += string.Format("{0}:{1}", powerId, _json.GetInt("p" + powerId).ToString());
			}
		}
		return strPower;
	}
	/*源素テーブル*/
	public static Dictionary<int, int> GetListPower(string _powerStr)
	{
		Dictionary<int, int> powerList = new Dictionary<int, int>();//属性リスト
		// Parses the format that GetStrPower writes, so "1:5,3:2" gives {1:5, 3:2}. An empty
		// string, or a TABLE_POWER that is not yet loaded, gives an empty map.
		if(!string.IsNullOrEmpty(_powerStr)){
			if(MasterMaterialData.TABLE_POWER == null){
				TraceLogUtility.WarningLog("MasterFitmentData#GetListPower TABLE_POWER=null");
			}else{
				string[] powersList = _powerStr.Split(',');//[,]と[:]で区切る
				foreach(string powers in powersList){
					string[] power = powers.Split(':');
					// int.Parse throws on a piece that is not a number, and Add throws if the same
					// power id appears twice.
					powerList.Add(int.Parse(power[0]), int.Parse(power[1]));
				}
			}
		}
		return powerList;
	}
	/*発見素材テーブル*/
	public static string GetStrOpenMaterial(JsonData[] _jsonList)
	{
		// Each object's id and num are joined as "id:num" with commas between objects, so
		// [{id:4,num:2},{id:7,num:1}] gives "4:2,7:1". An empty array gives an empty string.
		string strOpenMaterial = string.Empty;
		for(int i = 0; i < _jsonList.Length; i++) {
			JsonData json = _jsonList[i];
			int id = json.GetInt("id");
			int num = json.GetInt("num");
			if(0 < i)
				strOpenMaterial += ",";
			strOpenMaterial += string.Format("{0}:{1}", id, num);
		}
		return strOpenMaterial;
	}
	/*発見狩りエリアテーブル*/
	public static string GetStrOpenArea(JsonData[] _jsonList)
	{
		// Only the ids are written, for example "3,8".
		string strOpenArea = string.Empty;
		for(int i = 0; i < _jsonList.Length; i++)
		{
			JsonData json = _jsonList[i];
			int id = json.GetInt("id");
			if(0 < i)
				strOpenArea += ",";
			strOpenArea += string.Format("{0}", id);
		}
		return strOpenArea;
	}
	public static string GetStrMakeMaterial(JsonData[] _jsonList)
	{
		// Uses the same "id:num" comma format as GetStrOpenMaterial.
		string strMakeMaterial = string.Empty;
		for(int i = 0; i < _jsonList.Length; i++)
		{
			JsonData json = _jsonList[i];
			int id = json.GetInt("id");
			int num = json.GetInt("num");
			if(0 < i)
				strMakeMaterial += ",";
			strMakeMaterial += string.Format("{0}:{1}", id, num);
		}
		return strMakeMaterial;
	}
	/*図面データからアイコン用の枠パーツを選ぶ*/
	public static string GetFitmentIconParts(MasterFitmentData _masterData){
		// A null entry gets the bare frame sprite, "icon_waku".
		if(_masterData == null){
			return FitmentParam.FitmentType.GetIconName(0);
		}
		string iconImgName = _masterData.imgName_;
		if(string.IsNullOrEmpty(iconImgName)){
			int fitmentId = _masterData.type_.id_;
			iconImgName = FitmentParam.FitmentType.GetIconName(fitmentId);
		}else{
			// A name with exactly one underscore is rewritten, so "icon_61" becomes
			// "icon_parts61". A name with no underscore or with several falls back to the sprite
			// chosen by type_.id_, as an empty name does.
			string[] nameAndMax = iconImgName.Split('_');
			if(nameAndMax != null && nameAndMax.Length == 2){
				iconImgName = string.Format("{0}_parts{1}", nameAndMax[0], nameAndMax[1]);
			}else{
				int fitmentId = _masterData.type_.id_;
				iconImgName = FitmentParam.FitmentType.GetIconName(fitmentId);
			}
		}
		return iconImgName;
	}
}
