/*
 * Spends stamina stones to restore stamina and reads the reply into StaminaRecovery.
 */
using System;
using System.Collections.Generic;

namespace API
{
	public partial class Connector
	{
		/// <summary>スタミナの石_stone個でスタミナを全回復する. 答えはResponse.ReadStaminaRecovery.</summary>
		public void RecoveryStamina(Action<Response> _callback, int _stone)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["stone"] = _stone;
			Request("RecoveryStamina", param, _callback);
		}
	}

	public partial class Response
	{
		public StaminaRecovery ReadStaminaRecovery()
		{
			// Built from the whole reply object, not from one key inside it.
			return new StaminaRecovery(json_);
		}
	}
}
