/*
 * Wraps a server reply. The constructor parses the text and reads result_info, and the Read
 * methods turn lists in the body into game objects through ReadList. isSuccess is true only when
 * result_info was read and its err_code is SUCCESS.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace API
{
	/// <summary>
	/// サーバーの答え. result_info(エラーコードとサーバー時刻)と本体のJSON.
	/// </summary>
	public partial class Response
	{
		public class ResultInfo
		{
			public int err_code_;
			/// <summary>サーバー時刻(UNIX時間).</summary>
			public long set_time_;
		}

		public JsonData json_;

		/// <summary>通信できなかった時はnull.</summary>
		public ResultInfo resultInfo_;

		public Response(string _text)
		{
			// Set before parsing, so json_ is never null even when the text cannot be parsed.
			json_ = new JsonData();
			try
			{
				json_ = JsonData.Parse(_text);
			}
			catch (Exception)
			{
				// Text that cannot be parsed, such as an empty reply, leaves resultInfo_ null, and
				// LaunchError treats that as no connection.
				return;
			}
			JsonData info = json_.GetJson("result_info");
			if (info != null)
			{
				resultInfo_ = new ResultInfo();
				// Both err_code and set_time must be present, because GetInt and GetLong throw on
				// an absent key.
				resultInfo_.err_code_ = info.GetInt("err_code");
				resultInfo_.set_time_ = info.GetLong("set_time");
			}
		}

		public bool isSuccess()
		{
			return resultInfo_ != null && resultInfo_.err_code_ == (int)ErrorCode.SUCCESS;
		}

		/// <summary>ユーザーステータス.</summary>
		public UserStatusData ReadUserStatus()
		{
			return new UserStatusData(json_);
		}

		/// <summary>所持ユニット. _sortなら可有ユニットID順.</summary>
		public UnitData[] ReadUnits(bool _sort)
		{
			return ReadList("unit_list", _sort).Select(json => new UnitData(json)).ToArray();
		}

		/// <summary>デッキ. セルのIDを所持ユニットに結び付ける.</summary>
		public DeckData[] ReadDeck(AllInOneUnitData[] _units)
		{
			return ReadList("deck_list", false).Select(json => new DeckData(json, _units)).ToArray();
		}

		/// <summary>所持素材(AllInOneMaterialData.Parseに渡す). _sortなら素材ID順.</summary>
		public JsonData[] ReadMaterials(bool _sort)
		{
			return ReadList("material_list", _sort);
		}

		/// <summary>所持装備(AllInOneFitmentData.Parseに渡す). _sortなら装備ID順.</summary>
		public JsonData[] ReadFitments(bool _sort)
		{
			return ReadList("fitment_list", _sort);
		}

		private JsonData[] ReadList(string _key, bool _sort)
		{
			JsonData[] list = json_.GetJsonArray(_key) ?? new JsonData[0];
			// A missing list gives an empty array. Sorting orders entries by their id, so when
			// sorting every entry needs an id.
			return _sort ? list.OrderBy(json => json.GetInt("id")).ToArray() : list;
		}
	}

	/// <summary>
	/// サーバーのエラーコード.
	/// </summary>
	public enum ErrorCode
	{
		SUCCESS = 0,
		ERR_FRIEND_ALREDY_FRIEND = 12004,
	}
}
