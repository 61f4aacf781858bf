/*
 * Runs the hunting calls: reading stages, mercenaries, area bonuses and ability sets, starting and
 * auto-running a hunt, and starting and ending the endless dungeon. Calls with several arguments
 * pass alternating key and value pairs to HuntRequest, which turns them into the parameter
 * dictionary. EndlessDungeonEnd must send back the code that the EndlessDungeonStart reply
 * carried. Two Response readers turn the bonus list and the ability set list into game objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace API
{
	public partial class Connector
	{
		/// <summary>狩りステージとエリアの進行状況. 答えは"hunt_stage"(HuntStageData.Parse).</summary>
		public void GetHuntingStage(Action<Response> _callback)
		{
			Request("GetHuntingStage", null, _callback);
		}

		/// <summary>傭兵一覧. 答えは"mercenary_list"(MercenaryData.Parse).</summary>
		public void GetMercenaryList(Action<Response> _callback)
		{
			Request("GetMercenaryList", null, _callback);
		}

		/// <summary>エリアボーナス. 答えはResponse.ReadHuntAreaBonus.</summary>
		public void GetHuntBonusArea(Action<Response> _callback)
		{
			Request("GetHuntBonusArea", null, _callback);
		}

		/// <summary>アビリティセット一覧. 答えはResponse.ReadAbilityFormation.</summary>
		public void GetAbilityFormation(Action<Response> _callback)
		{
			Request("GetAbilityFormation", null, _callback);
		}

		/// <summary>
		/// 狩りを始める(スタミナを払う). 答えはCmpHuntingScene.StartConnectResultで読む.
		/// スタミナ不足は5004、期間外は5012、開放されていないエリアは5015.
		/// </summary>
		/// <param name="_friendId">一緒に行く傭兵(のユーザーID)</param>
		/// <param name="_partyIndex">パーティ(デッキ)の番号(0から)</param>
		/// <param name="_abilityIndex">アビリティセットの番号(0から)</param>
		public void StartHunting(Action<Response> _callback, int _stageId, int _areaId, int _friendId, int _partyIndex, int _abilityIndex)
		{
			HuntRequest("StartHunting", _callback, "stage_id", _stageId, "area_id", _areaId, "friend_id", _friendId,
				"party_index", _partyIndex, "ability_index", _abilityIndex);
		}

		/// <summary>
		/// 委任(完全制覇したエリアをすぐに狩る). 答えは"drop"(RewardData), "gamble", "exp", "gold", "m_exp", "area_bonus".
		/// 完全制覇していないエリアは5015.
		/// </summary>
		public void AutoHunting(Action<Response> _callback, int _stageId, int _areaId, int _deckIndex)
		{
			// Uses deck_index rather than party_index, and sends no friend or ability set.
			HuntRequest("AutoHunting", _callback, "stage_id", _stageId, "area_id", _areaId, "deck_index", _deckIndex);
		}

		/// <summary>無限ダンジョンの記録. 答えは"play_count", "enemy_score", "max_floor".</summary>
		public void GetEndlessDungeonStatus(Action<Response> _callback)
		{
			Request("GetEndlessDungeonStatus", null, _callback);
		}

		/// <summary>無限ダンジョンを始める. 答えはStartHuntingと同じ形に、EndlessDungeonEndで返す"code".</summary>
		public void EndlessDungeonStart(Action<Response> _callback, int _stageId, int _areaId, int _partyIndex, int _abilityIndex, int _eds, int _edsIndex)
		{
			// Sends eds and eds_index along with the same stage, area, party and ability keys as
			// StartHunting, but no friend_id.
			HuntRequest("EndlessDungeonStart", _callback, "stage_id", _stageId, "area_id", _areaId, "party_index", _partyIndex,
				"ability_index", _abilityIndex, "eds", _eds, "eds_index", _edsIndex);
		}

		/// <summary>
		/// 無限ダンジョンを終える. 答えはEndlessResultNeedData(JsonData)で読む.
		/// </summary>
		/// <param name="_floor">到達した階</param>
		/// <param name="_enemyScore">倒した敵の数</param>
		/// <param name="_retire">途中でやめた(1)</param>
		/// <param name="_code">EndlessDungeonStartで受け取ったコード</param>
		public void EndlessDungeonEnd(Action<Response> _callback, int _floor, int _enemyScore, int _retire, string _code,
			int _param1, int _param2, int _param3, int _param4, int _param5)
		{
			// _code is sent as a string while every other value is an int. The five _paramN values
			// are sent unchanged under param1 to param5.
			HuntRequest("EndlessDungeonEnd", _callback, "floor", _floor, "enemy_score", _enemyScore, "retire", _retire, "code", _code,
				"param1", _param1, "param2", _param2, "param3", _param3, "param4", _param4, "param5", _param5);
		}

		/// <summary>狩りから撤退する(テスト用).</summary>
		public void Test_EscapeHunting(Action<Response> _callback)
		{
			Request("Test_EscapeHunting", null, _callback);
		}

		// キーと値を交互に並べたパラメータで送る
		private void HuntRequest(string _endpoint, Action<Response> _callback, params object[] _keyValues)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			// Even positions are keys and odd positions are their values, so ("wave", 2) gives
			// {"wave":2}. A key that appears twice keeps its last value. Keys must be strings,
			// because the cast throws otherwise.
			for (int i = 0; i < _keyValues.Length; i += 2)
			{
				param[(string)_keyValues[i]] = _keyValues[i + 1];
			}
			Request(_endpoint, param, _callback);
		}
	}

	public partial class Response
	{
		/// <summary>エリアボーナス("hunt_bonus").</summary>
		public HuntAreaBonus[] ReadHuntAreaBonus()
		{
			// A reply without hunt_bonus gives an empty array.
			return ReadList("hunt_bonus", false).Select(json => new HuntAreaBonus(json)).ToArray();
		}

		/// <summary>アビリティセットごとのアビリティ("ability_formation"の"ability").</summary>
		public AllInOnePartyAbilityData[][] ReadAbilityFormation()
		{
			// The "ability" id array of each ability_formation entry becomes one
			// AllInOnePartyAbilityData array, so result[i] holds the abilities of set i.
			return ReadList("ability_formation", false).Select(json => AllInOnePartyAbilityData.Parse(json.GetIntArray("ability"))).ToArray();
		}
	}
}
