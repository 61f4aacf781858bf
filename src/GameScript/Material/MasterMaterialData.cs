using UnityEngine;


namespace MaterialParam
{
	public class MaterialType
	{
		public int id_;
		public string name_;
		public string imgName_;
		public bool forPlayer_;
		public bool notForSale_;
		public bool sellOnly_;
		//----------------------------------
		public enum MasterParam
		{
			id,
			name,
			for_player,
			icon,
		}

		public MaterialType(JsonData _json, bool _flag = false){
			if(_json != null){
				id_ = _json.GetInt("id");
				name_ = _json.GetString("name");
				imgName_ = _json.GetString("icon");
				int forPlayerInt = 0;
				if(_flag == false){
					forPlayerInt = _json.GetInt("forPlayer");
				}else{
					forPlayerInt = _json.GetInt("for_player");
				}
				forPlayer_ = (forPlayerInt & 1) != 0 ? true : false;
				notForSale_ = (forPlayerInt & 2) != 0 ? true : false;
				sellOnly_ = (forPlayerInt & 4) != 0 ? true : false;
			}
		}
	}
}
