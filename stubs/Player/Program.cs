// Stand-in for the Unity player: starts the game server stand-in, loads a scene (default BootScene), runs one
// simulated second, prints the screen, then reads commands: show, call [<object>:]<Type>[n].<Method> [args],
// wait <seconds>, load <Scene>, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		using GameServer.GameServer server = GameServer.GameServer.Start(API.Connector.ServerUrl);
		Host.Assemblies.Add(typeof(CmpBaseScene).Assembly);
		Host.SceneScripts["UnitStrengthenExeScene"] = typeof(CmpUnitStrengthenExeUnitSceneMain);
		SetSceneData();
		Host.LoadSceneNow(args.Length > 0 ? args[0] : "BootScene");
		Host.Run(1f);
		Show();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			List<string> words = Split(line);
			if (words.Count == 0) continue;
			Console.WriteLine("> " + line);
			switch (words[0])
			{
				case "quit": return 0;
				case "show": Show(); break;
				case "wait": Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
				case "load":
					Application.LoadLevel(words[1]);
					Host.Run(1f);
					Show();
					break;
				case "call":
					Call(words[1], words.Skip(2).ToList());
					Host.Run(1f);
					Show();
					break;
				default: Console.WriteLine("commands: show | call [<object>:]<Type>[n].<Method> [args] | wait <seconds> | load <Scene> | quit"); break;
			}
		}
		return 0;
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
		Host.SceneData["GatshaScene"] = GatshaSceneData;
		Host.SceneData["AbilityLearningScene"] = AbilityLearningSceneData;
		Host.SceneData["AbilityLearningFitmentScene"] = AbilityLearningSceneData;
		Host.SceneData["MissionScene"] = s => MissionLists((CmpMissionScene)s);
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
		scene.cmpNewUnitControl_.prefabGetNewUnit_ = Resources.Load<GameObject>("Prefabs/Gatsha/GetNewUnit");
		scene.cmpNewUnitControl_.prefabGetNewUnit_.AddComponent<CmpGetNewUnit>().realityPanel_ = Enumerable.Range(0, 7).Select(i => new Sprite { name = "rarity" + i }).ToArray();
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
	/// the war panel holds the war button; the simple notice's frame is 1000 wide.</summary>
	public static void HomeSceneData(MonoBehaviour script)
	{
		CmpHomeScene home = (CmpHomeScene)script;
		home.cmpHomeLoginWindow_.transform.SetParent(home.objLoginBonus_.transform);
		home.objLoginBonus_.SetActive(false);
		Host.CreatePlaceholder("warButton", home.warPanel_.transform);
		home.cmpSimpleNotice_.anchorRight_.transform.localPosition = new Vector3(1000f, 0f, 0f);
	}

	/// <summary>GatshaScene's scene data: the top tabs Normal, Rare and Limit, and the Limit tab's page tabs.</summary>
	public static void GatshaSceneData(MonoBehaviour script)
	{
		CmpGatshaSceneMain gatsha = (CmpGatshaSceneMain)script;
		gatsha.objTopTabs_ = new[] { "Normal", "Rare", "Limit" }.Select(name => Host.CreatePlaceholder(name, gatsha.objTopTab_.transform)).ToArray();
		gatsha.objTopLimitTabs_ = new[] { "Limit1", "Limit2", "Limit3" }.Select(name => Host.CreatePlaceholder(name, gatsha.objTopTabs_[2].transform)).ToArray();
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

	/// <summary>Prints each active label's text, input's value and 2D sprite's and sprite renderer's image, with its path.</summary>
	private static void Show()
	{
		Console.WriteLine("== " + Application.loadedLevelName + " (" + Time.time.ToString("F2", CultureInfo.InvariantCulture) + " s)");
		foreach (GameObject go in Host.AllObjects().Where(g => g.activeInHierarchy))
		{
			foreach (UILabel label in go.GetComponents<UILabel>().Where(l => l.enabled && l.text.Length > 0))
				Console.WriteLine(Path(go) + ": " + label.text);
			foreach (UIInput input in go.GetComponents<UIInput>().Where(i => i.enabled))
				Console.WriteLine(Path(go) + " [input]: " + input.value);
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
		MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
			.Where(m => m.Name == name && m.GetParameters().Count(p => !p.IsOptional) <= args.Count && m.GetParameters().Length >= args.Count)
			.OrderBy(m => m.IsStatic == (instance != null))
			.FirstOrDefault();
		if (method == null || (!method.IsStatic && instance == null))
		{
			Console.WriteLine("no active " + type.Name + " with a method " + name + " taking " + args.Count + " arguments");
			return;
		}
		ParameterInfo[] parameters = method.GetParameters();
		object[] values = parameters.Select((p, i) => i < args.Count ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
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
		if (type == typeof(GameObject)) return GameObject.Find(arg);
		if (type == typeof(string)) return arg;
		if (type.IsEnum) return Enum.Parse(type, arg);
		if (type == typeof(object)) return bool.TryParse(arg, out bool b) ? b : arg;
		return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
	}

	/// <summary>Splits a command line into words; double quotes keep spaces.</summary>
	private static List<string> Split(string line)
	{
		var words = new List<string>();
		var word = new StringBuilder();
		bool quoted = false, any = false;
		foreach (char c in line)
		{
			if (c == '"') { quoted = !quoted; any = true; }
			else if (char.IsWhiteSpace(c) && !quoted)
			{
				if (any) words.Add(word.ToString());
				word.Clear();
				any = false;
			}
			else { word.Append(c); any = true; }
		}
		if (any) words.Add(word.ToString());
		return words;
	}
}
