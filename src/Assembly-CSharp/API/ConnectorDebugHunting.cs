/*
 * Reports hunting progress by wave and by area, and ends the hunt; the wave count is sent through
 * HuntRequest.
 */
using System;

namespace API
{
	public partial class Connector
	{
		/// <summary>狩り中の_wave番目(0から)のウェーブを倒した. 答えは"wave"(倒したウェーブの数).</summary>
		public void WaveHunting(Action<Response> _callback, int _wave)
		{
			HuntRequest("WaveHunting", _callback, "wave", _wave);
		}

		/// <summary>狩り中のエリアを_waveウェーブ倒して抜けた. 答えは"area_id", "status"(HuntingStage.STATUS).</summary>
		public void AreaHunting(Action<Response> _callback, int _wave)
		{
			// Uses the same "wave" key as WaveHunting; only the endpoint differs.
			HuntRequest("AreaHunting", _callback, "wave", _wave);
		}

		/// <summary>狩りを終える. 答えは委任(AutoHunting)と同じ"drop"(RewardData), "exp", "gold", "m_exp".</summary>
		public void ClearHunting(Action<Response> _callback)
		{
			Request("ClearHunting", null, _callback);
		}
	}
}
