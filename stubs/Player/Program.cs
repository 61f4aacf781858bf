// Stand-in for the Unity player: starts the game server stand-in, loads a scene (default BootScene), runs one
// simulated second, prints the screen, then reads commands: show, call [<object>:]<Type>[n].<Method> [args],
// wait <seconds>, load <Scene>, quit; several on a line separated by ";".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;

public static class Program
{
	private static GameServer.GameServer server_;

	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		using GameServer.GameServer server = GameServer.GameServer.Start(API.Connector.ServerUrl);
		server_ = server;
		Host.Assemblies.Add(typeof(CmpBaseScene).Assembly);
		Host.SceneScripts["UnitStrengthenExeScene"] = typeof(CmpUnitStrengthenExeUnitSceneMain);
		SetSceneData();
		if (args.Length > 0) PutIntent(args.ToList());
		Host.LoadSceneNow(args.Length > 0 ? args[0] : "BootScene");
		Host.Run(1f);
		Show();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			List<string> words = Split(line);
			if (words.Count == 0) continue;
			Console.WriteLine("> " + line);
			// commands separated by ";" run with no frame between them; the one second after call and load runs after the line
			bool run = false;
			for (int start = 0, end; start < words.Count; start = end + 1)
			{
				end = words.IndexOf(null, start);
				if (end < 0) end = words.Count;
				List<string> command = words.GetRange(start, end - start);
				switch (command.FirstOrDefault())
				{
					case null: break;
					case "quit": return 0;
					case "show": Show(); break;
					case "wait": Host.Run(float.Parse(command[1], CultureInfo.InvariantCulture)); break;
					case "load":
						PutIntent(command.Skip(1).ToList());
						Application.LoadLevel(command[1]);
						run = true;
						break;
					case "call":
						Call(command[1], command.Skip(2).ToList());
						run = true;
						break;
					default: Console.WriteLine("commands: show | call [<object>:]<Type>[n].<Method> [args] | wait <seconds> | load <Scene> | quit; several on a line: <command> ; <command>"); break;
				}
			}
			if (run)
			{
				Host.Run(1f);
				Show();
			}
		}
		return 0;
	}

	/// <summary>What the unit-select scenes (not in the tree) put before "UnitStrengthenExeScene &lt;base unit id&gt;
	/// &lt;material unit id&gt;...": the intent UnitStrengthen with those units of the server's unit list, and the gold
	/// as Home read it.</summary>
	private static void PutIntent(List<string> scene)
	{
		if (scene[0] != "UnitStrengthenExeScene" || scene.Count < 2) return;
		JsonNode[] units = scene.Skip(1).Select(id => server_.State["unit_list"].AsArray().FirstOrDefault(u => u["id"].ToString() == id)).ToArray();
		if (units.Contains(null))
		{
			Console.WriteLine("no unit of such an id in the unit list");
			return;
		}
		AllInOneUnitData[] data = units.Select(u => AllInOneUnitData.Parse(new API.UnitData(JsonData.Parse(u.ToJsonString())))).ToArray();
		var intent = new IntentManager.Intent();
		intent.putObject("BaseUnitData", data[0]);
		intent.putObject("MaterialUnitData", data.Skip(1).ToArray());
		Singleton<IntentManager>.instance.putIntent("UnitStrengthen", intent);
		Singleton<UserDataManager>.instance.MaxGold = (int)server_.State["user_status"]["money_max"];
		Singleton<UserDataManager>.instance.Gold = (int)server_.State["user_status"]["money"];
	}

	/// <summary>What the scene files hold that the scenes' code relies on (tests set it too, after each reset).</summary>
	public static void SetSceneData()
	{
		Host.SceneData["HomeScene"] = HomeSceneData;
		Host.SceneData["HuntingStageSelectScene"] = s => HuntingStageTabs((CmpHuntingStageSelectScene)s);
		Host.SceneData["HuntingScene"] = s => HuntingSceneData((CmpHuntingScene)s);
		Host.SceneData["DebugHuntingLevelupScene"] = s => DebugHuntingLevelupSceneData((CmpDebugHuntingLevelupScene)s);
		Host.SceneData["DebugHuntingAbilityScene"] = DebugHuntingAbilitySceneData;
		Host.SceneData["DebugHuntingPartyScene"] = DebugHuntingPartySceneData;
		Host.SceneData["BootScene"] = s => BootScreens((CmpBootScene)s);
		Host.SceneData["GatshaScene"] = GatshaSceneData;
		Host.SceneData["GatshaResultScene"] = s => GatshaResultSceneData((CmpGatshaResultSceneMain)s);
		Host.SceneData["AbilityLearningScene"] = AbilityLearningSceneData;
		Host.SceneData["AbilityLearningFitmentScene"] = AbilityLearningSceneData;
		Host.SceneData["MissionScene"] = s => MissionLists((CmpMissionScene)s);
		Host.SceneData["HuntingPartyFormationScene"] = s => PartyFormationSquares((CmpHuntingPartyFormationSceneMain)s);
	}

	/// <summary>HuntingPartyFormationScene's scene data: the nine squares, 100 wide, 3x3 from the top left (a unit's
	/// drop goes to the square under the touch), above the list of own units; a unit row's mark for a unit in the party
	/// (FormationSelect) starts hidden.</summary>
	public static void PartyFormationSquares(CmpHuntingPartyFormationSceneMain scene)
	{
		for (int i = 0; i < scene.partyGround_.Length; i++)
		{
			scene.partyGround_[i].transform.localPosition = new Vector3((i % 3 - 1) * 1.2f, (2 - i / 3) * 1.2f + 1f, 0f);
			scene.partyGround_[i].width = scene.partyGround_[i].height = 100;
		}
		scene.myUnit_.transform.localPosition = new Vector3(0f, -3f, 0f);
		GameObject mark = Resources.Load<GameObject>(CmpUnitItem.PrefabPath).transform.Find("FormationSelect").gameObject;
		mark.GetComponent<UILabel>().text = "編成中";
		mark.SetActive(false);
	}

	/// <summary>MissionScene's scene data: a list for each of its four tabs (scroll view, its grid holding the items,
	/// scroll bar); the reward dialog starts hidden; the new-unit cut-in's prefab
	/// holds its seven rarity panels.</summary>
	public static void MissionLists(CmpMissionScene scene)
	{
		scene.scrollMissionList_ = Enumerable.Range(0, CmpMissionScene.TOP_TAB_NUM).Select(i => Host.CreatePlaceholder("MissionList" + i, scene.mainPanel_.transform).AddComponent<UIScrollView>()).ToArray();
		scene.gridMissionList_ = scene.scrollMissionList_.Select(list => list.gameObject.AddComponent<UIGrid>()).ToArray();
		scene.objMissionListParent_ = scene.scrollMissionList_.Select(list => list.gameObject).ToArray();
		scene.scrollbarMissionList_ = scene.scrollMissionList_.Select(list => Host.CreatePlaceholder(list.name + "Bar", scene.mainPanel_.transform).AddComponent<UIScrollBar>()).ToArray();
		scene.cmpRewardDialog_.gameObject.SetActive(false);
		scene.cmpNewUnitControl_.prefabGetNewUnit_ = GetNewUnitPrefab();
	}

	/// <summary>AbilityLearningScene's and AbilityLearningFitmentScene's scene data: the script object holds the base and
	/// the scene's script only; the learning window's plus button is named "Plus"; the result
	/// overlay lies beside the window, not inside it (the window hides itself when closed).</summary>
	public static void AbilityLearningSceneData(MonoBehaviour script)
	{
		CmpAbilityLearningWindow window = script.GetComponent<CmpAbilityLearningBaseSceneMain>().objExeWindow_;
		Host.Complete(script.gameObject);
		window.plus_.name = "Plus";
		window.objResultWindow_.transform.SetParent(script.transform);
	}

	/// <summary>DebugHuntingLevelupScene's scene data: the log and drop tabs with their row templates (a label, a drop
	/// item), the hidden backup area that keeps the unused rows; each popup's change calls OnPopupChangedValue with the
	/// popup and its label.</summary>
	public static void DebugHuntingLevelupSceneData(CmpDebugHuntingLevelupScene scene)
	{
		scene.backupAreaObject_.SetActive(false);
		scene.tabContentList_ = new[] { "tabLog", "tabDrop" }.Select(name => Host.CreatePlaceholder(name, scene.transform)).ToArray();
		scene.templateList_ = new[] { "logTemplate", "dropTemplate" }.Select(name => Host.CreatePlaceholder(name, scene.transform)).ToArray();
		foreach (UIPopupList popup in new[] { scene.stagePopupList_, scene.areaPopupList_ })
		{
			UILabel label = Host.CreatePlaceholder("label", popup.transform).AddComponent<UILabel>();
			popup.onChange.Add(new EventDelegate(() => scene.OnPopupChangedValue(popup, label)));
		}
	}

	/// <summary>DebugHuntingAbilityScene's scene data: the base panel with the slots' place (edit), the list panel with
	/// the abilities' place (pos_label).</summary>
	public static void DebugHuntingAbilitySceneData(MonoBehaviour script)
	{
		Host.CreatePlaceholder("edit", Host.CreatePlaceholder("panel_base", script.transform).transform);
		Host.CreatePlaceholder("pos_label", Host.CreatePlaceholder("panel_list", script.transform).transform);
	}

	/// <summary>DebugHuntingPartyScene's scene data: the party's three rows, empty.</summary>
	public static void DebugHuntingPartySceneData(MonoBehaviour script)
	{
		for (int i = 1; i <= 3; i++) Host.CreatePlaceholder("Party_" + i, script.transform).AddComponent<CmpDebugHuntingPartyEditor>().RemoveData();
	}

	/// <summary>HomeScene's scene data: the login-bonus window lies inside the login-bonus panel, which starts hidden;
	/// the war panel holds the war button; the simple notice's frame is 1000 wide; the stone bar is named Stone; the
	/// evolution icon's prefab holds its six gauge sprites in its grid.</summary>
	public static void HomeSceneData(MonoBehaviour script)
	{
		CmpHomeScene home = (CmpHomeScene)script;
		home.cmpHomeLoginWindow_.transform.SetParent(home.objLoginBonus_.transform);
		home.objLoginBonus_.SetActive(false);
		Host.CreatePlaceholder("warButton", home.warPanel_.transform);
		home.cmpSimpleNotice_.anchorRight_.transform.localPosition = new Vector3(1000f, 0f, 0f);
		home.cmpBar_stone_.name = "Stone";
		CmpUnitIconEvolution evolution = Resources.Load<GameObject>(CmpUnitIconEvolution.PrefabPath).GetComponent<CmpUnitIconEvolution>();
		if (evolution.sprite_evolutionGage_.Length == 0) evolution.sprite_evolutionGage_ = Enumerable.Range(0, 6).Select(i => Host.CreatePlaceholder("gage" + i, evolution.grid_evolution_.transform).AddComponent<UISprite>()).ToArray();
	}

	/// <summary>GatshaScene's scene data: the top tabs Normal, Rare and Limit, and the Limit tab's page tabs.</summary>
	public static void GatshaSceneData(MonoBehaviour script)
	{
		CmpGatshaSceneMain gatsha = (CmpGatshaSceneMain)script;
		gatsha.objTopTabs_ = new[] { "Normal", "Rare", "Limit" }.Select(name => Host.CreatePlaceholder(name, gatsha.objTopTab_.transform)).ToArray();
		gatsha.objTopLimitTabs_ = new[] { "Limit1", "Limit2", "Limit3" }.Select(name => Host.CreatePlaceholder(name, gatsha.objTopTabs_[2].transform)).ToArray();
	}

	/// <summary>BootScene's scene data: its two screens, the logo and the text, each an image and a label.</summary>
	public static void BootScreens(CmpBootScene boot)
	{
		boot.screenItem_ = new[] { "Logo", "Text" }.Select(name =>
		{
			GameObject screen = Host.CreatePlaceholder(name, boot.transform);
			screen.transform.Find("Image").gameObject.AddComponent<UI2DSprite>();
			screen.transform.Find("Label").gameObject.AddComponent<UILabel>();
			return screen;
		}).ToArray();
	}

	/// <summary>GatshaResultScene's scene data: the cut-in's prefab holds its seven rarity panels; a result row's New
	/// mark is an image.</summary>
	public static void GatshaResultSceneData(CmpGatshaResultSceneMain scene)
	{
		scene.preGetNewUnit_ = GetNewUnitPrefab();
		scene.preResultItem_ = Resources.Load<GameObject>("Prefabs/Gatsha/GetUnitResultItem");
		scene.preResultItem_.GetComponent<CmpGetUnitResultItem>().objNew_.GetComponent<UI2DSprite>().sprite2D = new Sprite { name = "new" };
	}

	/// <summary>The new-unit cut-in's prefab, holding its seven rarity panels.</summary>
	private static GameObject GetNewUnitPrefab()
	{
		GameObject prefab = Resources.Load<GameObject>("Prefabs/Gatsha/GetNewUnit");
		prefab.GetComponent<CmpGetNewUnit>().realityPanel_ = Enumerable.Range(0, 7).Select(i => new Sprite { name = "rarity" + i }).ToArray();
		return prefab;
	}

	/// <summary>HuntingScene's scene data: the action ticker's anchors lie 600 apart and it scrolls at 100; the ability
	/// icons' list is the wrap content inside the ability scroll view.</summary>
	public static void HuntingSceneData(CmpHuntingScene scene)
	{
		scene.cmpActionInfo_.anchorLeft_.transform.localPosition = new Vector3(-300f, 0f, 0f);
		scene.cmpActionInfo_.anchorRight_.transform.localPosition = new Vector3(300f, 0f, 0f);
		scene.cmpActionInfo_.scrollSpeed_ = 100f;
		CmpAbilityScrollControl scroll = scene.cmpAbilityScrollControl_;
		scroll.wrapContent_.transform.SetParent(scroll.scrollView_.scrollView.transform, false);
		scroll.abilityListObject_ = scroll.wrapContent_.gameObject;
	}

	/// <summary>Prints each active label's text, input's value, toggle's state, sprite's name and 2D sprite's and sprite renderer's image,
	/// with its path, but none inside a window that its tween control has closed (scaled to nothing).</summary>
	private static void Show()
	{
		Console.WriteLine("== " + Application.loadedLevelName + " (" + Time.time.ToString("F2", CultureInfo.InvariantCulture) + " s)");
		var closed = UnityEngine.Object.FindObjectsOfType<CmpUIWindow>().Where(w => w.tweenControl_ != null && w.tweenControl_.transform.localScale == Vector3.zero).Select(w => w.transform).ToList();
		foreach (GameObject go in Host.AllObjects().Where(g => g.activeInHierarchy && !closed.Any(w => g.transform.IsChildOf(w))))
		{
			foreach (UILabel label in go.GetComponents<UILabel>().Where(l => l.enabled && l.text.Length > 0))
				Console.WriteLine(Path(go) + ": " + label.text);
			foreach (UIInput input in go.GetComponents<UIInput>().Where(i => i.enabled))
				Console.WriteLine(Path(go) + " [input]: " + input.value);
			foreach (UIToggle toggle in go.GetComponents<UIToggle>().Where(t => t.enabled))
				Console.WriteLine(Path(go) + " [toggle]: " + (toggle.value ? "on" : "off"));
			foreach (UISprite sprite in go.GetComponents<UISprite>().Where(s => s.enabled && !string.IsNullOrEmpty(s.spriteName)))
				Console.WriteLine(Path(go) + " [sprite name]: " + sprite.spriteName);
			foreach (UI2DSprite sprite in go.GetComponents<UI2DSprite>().Where(s => s.enabled && s.sprite2D != null))
				Console.WriteLine(Path(go) + " [image]: " + sprite.sprite2D.name);
			foreach (SpriteRenderer sprite in go.GetComponents<SpriteRenderer>().Where(s => s.enabled && s.sprite != null))
				Console.WriteLine(Path(go) + " [sprite]: " + sprite.sprite.name);
		}
	}

	/// <summary>Scene data of the hunting stage select: its three stage windows, each shown by its tab (one toggle group).</summary>
	public static void HuntingStageTabs(CmpHuntingStageSelectScene scene)
	{
		scene.cmpStageWindowList_ = new[] { "Button_story", "Button_week", "Button_period" }.Select(tab =>
		{
			CmpStageWindow window = Host.CreatePlaceholder(tab.Replace("Button", "Window"), scene.viewObject_.transform).AddComponent<CmpStageWindow>();
			window.myToggle_ = Host.CreatePlaceholder(tab, scene.viewObject_.transform).AddComponent<UIToggle>();
			window.myToggle_.group = 1;
			return window;
		}).ToArray();
	}

	private static string Path(GameObject go)
	{
		return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
	}

	private static void Call(string target, List<string> args)
	{
		// "<object name>:<Type>.<Method>" taps the component on that object (one of several alike: a tab, a dialog);
		// "<Type>[n].<Method>" the n-th active one of that type (a row of a list)
		int colon = target.IndexOf(':'), dot = target.LastIndexOf('.');
		string typeName = dot < 0 ? target : target.Substring(colon + 1, dot - colon - 1);
		int index = 0, bracket = typeName.IndexOf('[');
		if (bracket > 0)
		{
			index = int.Parse(typeName.Substring(bracket + 1).TrimEnd(']'));
			typeName = typeName.Substring(0, bracket);
		}
		Type type = dot < 0 ? null : Host.FindType(typeName);
		if (type == null)
		{
			Console.WriteLine("no type " + target);
			return;
		}
		string name = target.Substring(dot + 1);
		object instance = !typeof(Component).IsAssignableFrom(type) ? null
			: colon < 0 ? UnityEngine.Object.FindObjectsOfType(type).ElementAtOrDefault(index) : GameObject.Find(target.Substring(0, colon))?.GetComponent(type);
		// the first overload whose parameters take the args
		MethodInfo method = null;
		object[] values = null;
		foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
			.Where(m => m.Name == name && m.GetParameters().Count(p => !p.IsOptional) <= args.Count && m.GetParameters().Length >= args.Count)
			.OrderBy(m => m.IsStatic == (instance != null)))
		{
			try
			{
				values = m.GetParameters().Select((p, i) => i < args.Count ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException)
			{
				continue;
			}
			method = m;
			break;
		}
		if (method == null || (!method.IsStatic && instance == null))
		{
			Console.WriteLine("no active " + type.Name + " with a method " + name + " taking " + args.Count + " arguments");
			return;
		}
		try
		{
			object result = method.Invoke(method.IsStatic ? null : instance, values);
			if (result is System.Collections.IEnumerator routine && instance is MonoBehaviour mb) mb.StartCoroutine(routine);
			else if (method.ReturnType != typeof(void)) Console.WriteLine("= " + result);
		}
		catch (TargetInvocationException e)
		{
			Console.WriteLine("[Exception] " + e.InnerException);
		}
	}

	private static object Convert(string arg, Type type)
	{
		// a GameObject by its name or path in the scene, else a prefab by its resource path
		if (type == typeof(GameObject)) return GameObject.Find(arg) ?? (arg.Contains('/') ? Resources.Load<GameObject>(arg) : null);
		if (type == typeof(string)) return arg;
		if (type.IsEnum) return Enum.Parse(type, arg);
		if (type == typeof(object)) return bool.TryParse(arg, out bool b) ? b : arg;
		return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
	}

	/// <summary>Splits a command line into words, a ";" between commands into null; double quotes keep spaces.</summary>
	private static List<string> Split(string line)
	{
		var words = new List<string>();
		var word = new StringBuilder();
		bool quoted = false, any = false;
		foreach (char c in line)
		{
			if (c == '"') { quoted = !quoted; any = true; }
			else if ((char.IsWhiteSpace(c) || c == ';') && !quoted)
			{
				if (any) words.Add(word.ToString());
				if (c == ';') words.Add(null);
				word.Clear();
				any = false;
			}
			else { word.Append(c); any = true; }
		}
		if (any) words.Add(word.ToString());
		return words;
	}
}
