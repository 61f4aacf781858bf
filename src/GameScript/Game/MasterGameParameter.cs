/*
 * Caches game parameter rows keyed by id, each holding two integers whose ratio is the parameter
 * value. Load builds the cache once from the parameter table, and GetParameter looks up a value by
 * a GameParameter key.
 */
using System.Collections.Generic;
using MaterialParam;

public class MasterGameParameter
{
	public enum MasterParam
	{
		id,
		val1,
		val2,
	}

	public static Dictionary<int, MasterGameParameter> master_ = null;

	public int id_ { get; private set; }  
	public int val1_ { get; private set; }
	public int val2_ { get; private set; }

	/// <summary>
	/// val1_ divided by val2_. For example, 150 and 100 give 1.5. It stays 0 when val2_ is zero or
	/// negative.
	/// </summary>
	public float paramter_ { get; private set; }

	public MasterGameParameter(ContentValues _values)
	{
		if(_values != null){
			// Each column is read only if present, so an absent column leaves its value at 0.
			if(_values.Values.ContainsKey(MasterGameParameter.MasterParam.id.ToString())){
				id_ = (int)_values.Values[MasterGameParameter.MasterParam.id.ToString()];
			}
			if(_values.Values.ContainsKey(MasterGameParameter.MasterParam.val1.ToString())){
				val1_ = (int)_values.Values[MasterGameParameter.MasterParam.val1.ToString()];
			}
			if(_values.Values.ContainsKey(MasterGameParameter.MasterParam.val2.ToString())){
				val2_ = (int)_values.Values[MasterGameParameter.MasterParam.val2.ToString()];
			}

			if(0 < val2_){
				paramter_ = (float)val1_/(float)val2_;
			}
		}
	}
	public static Dictionary<int, MasterGameParameter> Load()
	{
		if(master_ == null)
		{
			master_ = new Dictionary<int, MasterGameParameter>();
			//DBからテーブル情報を取得
			List<ContentValues> masterList = MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_game_param);
			foreach(ContentValues itemValues in masterList){
				MasterGameParameter data = new MasterGameParameter(itemValues);
				int id = data.id_;
				master_[id] = data;
			}
		}
		return master_;
	}
	//データを再読み込み
	public static Dictionary<int, MasterGameParameter> ReLoad(){
		if(master_ != null){
			master_.Clear();
			master_ = null;
		}
		return Load();
	}
	public static float GetParameter(GameParameter _type)
	{
		Dictionary<int, MasterGameParameter> master =  Load();
		int key = (int)_type;
		// An id missing from the table gives 1.0. A row whose val2 is not positive still gives its
		// paramter_ of 0.
		if(master.ContainsKey(key)){
			return master[key].paramter_;
		}
		return 1.0f;
	}
}
