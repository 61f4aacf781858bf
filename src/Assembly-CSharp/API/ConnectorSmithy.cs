/*
 * Sends smithy actions: creating, selling and scrapping items, locking materials and fitments, and
 * marking in-game tutorials. Selling and scrapping share ItemsParam for ids, counts and gold, and
 * the two lock calls share LockParam. ScrapMaterials then adds food to the dictionary that
 * ItemsParam returns.
 */
using System;
using System.Collections.Generic;

namespace API
{
	/// <summary>
	/// 鍛冶場の通信. 作成・売却・解体の答えは変わったユーザーステータス(Response.ReadUserStatus).
	/// </summary>
	public partial class Connector
	{
		/// <summary>装備を_num個作る. 素材の在庫から_materialIdsを_materialNums個ずつ使い、_goldを払う.</summary>
		public void CreateFitment(Action<Response> _callback, int _fitmentId, int _num, int[] _materialIds, int[] _materialNums, int _gold)
		{
			// Material ids and counts go as two separate arrays, so _materialNums[i] belongs to
			// _materialIds[i] only by position.
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["fitment_id"] = _fitmentId;
			param["num"] = _num;
			param["material_ids"] = _materialIds;
			param["material_nums"] = _materialNums;
			param["gold"] = _gold;
			Request("CreateFitment", param, _callback);
		}

		/// <summary>装備_idsを_nums個ずつ売り、_goldを受け取る.</summary>
		public void SellFitments(Action<Response> _callback, int[] _ids, int[] _nums, int _gold)
		{
			Request("SellFitments", ItemsParam(_ids, _nums, _gold), _callback);
		}

		/// <summary>素材_idsを_nums個ずつ売り(鍛冶場の在庫になる)、_goldを受け取る.</summary>
		public void SellMaterials(Action<Response> _callback, int[] _ids, int[] _nums, int _gold)
		{
			Request("SellMaterials", ItemsParam(_ids, _nums, _gold), _callback);
		}

		/// <summary>素材_idsを_nums個ずつ解体し、_goldを払って_foodを受け取る.</summary>
		public void ScrapMaterials(Action<Response> _callback, int[] _ids, int[] _nums, int _gold, int _food)
		{
			Dictionary<string, object> param = ItemsParam(_ids, _nums, _gold);
			param["food"] = _food;
			Request("ScrapMaterials", param, _callback);
		}

		/// <summary>
		/// Returns a new dictionary on each call, so callers such as ScrapMaterials can add keys
		/// without affecting other requests.
		/// </summary>
		private Dictionary<string, object> ItemsParam(int[] _ids, int[] _nums, int _gold)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["ids"] = _ids;
			param["nums"] = _nums;
			param["gold"] = _gold;
			return param;
		}

		/// <summary>素材のロック.</summary>
		public void UpdateMaterial(Action<Response> _callback, int _materialId, bool _lock)
		{
			Request("UpdateMaterial", LockParam(_materialId, _lock), _callback);
		}

		/// <summary>装備のロック.</summary>
		public void UpdateFitment(Action<Response> _callback, int _fitmentId, bool _lock)
		{
			Request("UpdateFitment", LockParam(_fitmentId, _lock), _callback);
		}

		/// <summary>
		/// Example: locking id 25 sends {"id":25,"lock":true}. The endpoint, not the dictionary,
		/// tells whether the id is a material or a fitment.
		/// </summary>
		private Dictionary<string, object> LockParam(int _id, bool _lock)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["id"] = _id;
			param["lock"] = _lock;
			return param;
		}

		/// <summary>ゲーム中の初回説明を済んだ(_end)・未了にする.</summary>
		public void UpdateTutorialInGame(Action<Response> _callback, TutorialManager.InGameType _type, bool _end)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			// The tutorial type is sent as the enum's integer value.
			param["type"] = (int)_type;
			param["end"] = _end;
			Request("UpdateTutorialInGame", param, _callback);
		}
	}
}
