// Stand-in for the game's server: the master tables it shares with the client (the client's own JSON tables under
// src/Assets/Resources/DataBase/Master, embedded), read by id.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		/// <summary>The rows of a master table by their id.</summary>
		public static Dictionary<int, JsonNode> Master(string table)
		{
			using Stream s = typeof(GameServer).Assembly.GetManifestResourceStream("master/" + table + ".json");
			return JsonNode.Parse(s).AsArray().ToDictionary(row => row["id"].GetValue<int>());
		}

		/// <summary>A list "id:volume,id:volume" of a master row (a material's power).</summary>
		public static Dictionary<int, int> Volumes(string list)
		{
			return list.Split(',', System.StringSplitOptions.RemoveEmptyEntries).Select(pair => pair.Split(':'))
				.ToDictionary(pair => int.Parse(pair[0]), pair => int.Parse(pair[1]));
		}
	}
}
