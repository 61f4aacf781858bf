/*
 * Calls API.Connector against the server state and checks that the answers are read into the
 * game's data classes and the UserDataManager singleton. Call wraps the callback style of the
 * connector: it stores the response from the callback, then steps the host until one arrives or
 * five seconds pass. The tests cover user status, units and decks, materials and equipment, failed
 * calls, and how single data classes read their JSON.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>Connector round trips through the server stand-in, and the answers read into the game's data.</summary>
public class ServerDataTest : GameTest
{
	/// <summary>
	/// The assertion fails the test if no answer arrives within five seconds of host time, so a
	/// result is never null.
	/// </summary>
	private static API.Response Call(Action<API.Connector, Action<API.Response>> call)
	{
		API.Response res = null;
		call(Singleton<API.Connector>.instance, r => res = r);
		Assert.True(Host.RunUntil(() => res != null, 5f));
		return res;
	}

	[Fact]
	public void UserStatusComesBackAndIsStored()
	{
		Server.State["user_status"]["money"] = 9100;
		API.Response res = Call((c, cb) => c.GetUserStatus(cb, API.UserStatusData.IS_GET_WAR_INFO));
		Assert.True(res.isSuccess());
		// The answer's set_time_ must lie within 60 seconds of the current Unix time.
		Assert.True(Math.Abs(res.resultInfo_.set_time_ - DateTimeOffset.UtcNow.ToUnixTimeSeconds()) < 60);
		// SetUserStatus on a new CmpBaseScene copies the answer into the UserDataManager singleton
		// that the next lines read.
		new GameObject("Script").AddComponent<CmpBaseScene>().SetUserStatus(res.ReadUserStatus());
		UserDataManager user = UserDataManager.instance;
		Assert.Equal(new[] { 9100, 20000, 1200, 3000, 25, 300, 3, 650, 42, 60, 50, 25, 350, 1 },
			new[] { user.Gold, user.MaxGold, user.Food, user.MaxFood, user.SpiritStone, user.FacilitySutff, user.Level, user.Exp,
				user.Stamina, user.MaxStamina, user.MaxUnit, user.FriendMax, user.FriendPoint, user.WarPhaseStatus });
		// The time left is allowed to fall between 18 × 300 − 60 = 5340 and 18 × 300 = 5400
		// seconds.
		Assert.InRange(user.TimeStamina, 18 * 300 - 60, 18 * 300);

		// Without the IS_GET_WAR_INFO option, the answer has no war_phase_status key.
		Assert.False(Call((c, cb) => c.GetUserStatus(cb)).json_.IsKey("war_phase_status"));
		// Building a UserBasicData from the server's user_basic fills the user's name, search key
		// and push flag, which is all this line is used for.
		new API.UserBasicData(JsonData.Parse(Server.State["user_basic"].ToJsonString()));
		Assert.Equal(("ユウキ", "A1B2C3D4", 1), (user.UserName, user.SeachKey, user.PushNoticeFlag));
	}

	[Fact]
	public void UnitsAndDecksComeBackJoinedToTheMaster()
	{
		AllInOneUnitData[] units = null;
		API.Response res = Call((c, cb) => c.GetUnitList_server(cb));
		// ParseCoroutine runs on the connector's MonoBehaviour and hands the units to its
		// callback. The host is stepped for up to one second until the callback has run.
		Singleton<API.Connector>.instance.StartCoroutine(AllInOneUnitData.ParseCoroutine(res.ReadUnits(true), r => units = r));
		Assert.True(Host.RunUntil(() => units != null, 1f));
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, units.Select(u => u.partyId_));
		AllInOneUnitData wolf = units[3];
		Assert.Equal(("銀狼", UnitParam.UNIT_RARITY.SR, "狼", 20), (wolf.master_.name_, wolf.master_.rarity_, wolf.master_.subSpecies_.name_, wolf.lv_));
		Assert.Equal(new[] { UnitParam.ATTRIBUTE.ORANGE, UnitParam.ATTRIBUTE.YELLOW }, wolf.color_);
		Assert.True(units[0].IsPlayer());
		// For the wolf at level 20, CheckLevel(210) yields 21.
		Assert.Equal(21, wolf.CheckLevel(210));

		API.DeckData[] decks = Call((c, cb) => c.GetHuntingParty_server(cb)).ReadDeck(units);
		Assert.Equal(new[] { 1, 2 }, decks.Select(d => d.deckId_));
		// A deck has nine slots; the empty ones hold null.
		Assert.Equal(new int?[] { null, 3, null, 2, 1, null, null, null, null }, decks[0].allInOneUnits_.Select(u => u?.partyId_));
	}

	[Fact]
	public void MaterialsAndEquipmentComeBackWithTheHeldVolumes()
	{
		// The first material's volume is changed on the server so the parse is seen reading the
		// held volume and not a fixed value.
		Server.State["material_list"][0]["volume"] = 7;
		AllInOneMaterialData[] materials = AllInOneMaterialData.Parse(Call((c, cb) => c.GetMaterials(cb, false)).ReadMaterials(true));
		Assert.Equal(new[] { 7, 5, 0, 2, 3, 20, 2 }, materials.Select(m => m.volume_));
		Assert.Equal(("竜の鱗", true, true), (materials[3].master_.name_, materials[3].lock_, materials[3].master_.type_.notForSale_));

		AllInOneFitmentData[] fitments = AllInOneFitmentData.Parse(Call((c, cb) => c.GetFitments(cb)).ReadFitments(true));
		Assert.Equal(new[] { "鉄の兜", "革の鎧", "魔法の指輪", "竜の首飾り" }, fitments.Select(f => f.master_.name_));
		Assert.Equal(new[] { 2, 1, 0, 0 }, fitments.Select(f => f.volume_));
		Assert.Equal(2, fitments[2].makeFlag_);
	}

	[Fact]
	public void FailedCallsAreNotSuccess()
	{
		API.Response missing = null;
		// An unknown endpoint still returns a response, with err_code_ 404 and isSuccess false.
		Singleton<API.Connector>.instance.Request("NoSuchEndpoint", null, r => missing = r);
		Assert.True(Host.RunUntil(() => missing != null, 5f));
		Assert.Equal((false, 404), (missing.isSuccess(), missing.resultInfo_.err_code_));

		string url = API.Connector.ServerUrl;
		// Nothing listens on port 1 of the loopback address, so the call fails with no result
		// info. The finally block restores the URL for later tests.
		API.Connector.ServerUrl = "http://127.0.0.1:1/";
		try
		{
			API.Response down = Call((c, cb) => c.GetFitments(cb));
			Assert.False(down.isSuccess());
			Assert.Null(down.resultInfo_);
		}
		finally
		{
			API.Connector.ServerUrl = url;
		}
	}

	[Fact]
	public void ApiDataClassesReadTheServerJsonByTheirRules()
	{
		// friend_max is cut out of the JSON, so its value of 20 comes from the class's own
		// default.
		var status = new API.UserStatusData(JsonData.Parse("{\"user_status\":" + Server.State["user_status"].ToJsonString().Replace(",\"friend_max\":25", "") + "}"));
		Assert.Equal((8500, 20), (status.money_, status.friend_max_));

		var notice = new API.HomeNotice(JsonData.Parse("{\"closed_present\":true,\"completed_mission\":false,\"friend_notification\":false,\"chat_latest_send_datetime\":0," +
			"\"notice_list\":[{\"id\":7,\"type\":3,\"title\":\"t\",\"body\":\"b\",\"info_flag\":2,\"available_start\":1700000000,\"available_end\":1800000000}]}"));
		// A chat time of 0 is read as latestDateTime_ 0. Start times go through
		// CommonUtility.UnixToDate.
		Assert.Equal((true, 0, 7, 3), (notice.closedPressent_, notice.latestDateTime_, notice.noticeList_.Single().id_, notice.noticeList_[0].type_));
		Assert.Equal(CommonUtility.UnixToDate(1700000000), notice.noticeList_[0].available_start_);

		string info = "\"name\":\"n\",\"description\":\"d\",\"type\":3,\"category\":1,\"sort_num\":1,\"start_date\":0,\"end_date\":0,\"rule_detail1\":0,\"rule_detail2\":0," +
			"\"rule_num\":5,\"reward_type\":1,\"reward_id\":4,\"reward_option1\":0,\"reward_option2\":0,\"reward_volume\":1";
		var mission = new API.MissionStatusList(JsonData.Parse("{\"mission_id\":3,\"status\":2,\"current_num\":5,\"limit_date\":0,\"mission_info\":{" + info + ",\"week\":\"1,3,5\"}}"));
		// The week string "1,3,5" is split into an int array, while an empty string yields null.
		Assert.Equal(new[] { 1, 3, 5 }, mission.missionInfo_.week_);
		Assert.Null(new API.MissionInfo(JsonData.Parse("{" + info + ",\"week\":\"\"}")).week_);

		var guild = new API.Guild(JsonData.Parse("{\"id\":1,\"name\":\"g\",\"join_condition\":0,\"policy\":1,\"master_user_id\":9,\"created\":0,\"status\":1}"));
		// A guild answer without a unit id reads unitId_ as 0.
		Assert.Equal((9, 0), (guild.masterUserId_, guild.unitId_));

		var recovery = new API.StaminaRecovery(JsonData.Parse("{\"result\":0,\"stamina\":60,\"stamina_max\":60,\"sstone\":24,\"sstone_free\":19,\"sstone_paid\":5}"));
		Assert.Equal((24, 19), (recovery.sstone_, recovery.sstone_free_));

		// A CashUnit is written out by CreateContent and parsed back, keeping its position and hp.
		var cash = API.CashUnit.Parse(JsonData.Parse(new JsonData(new API.CashUnit(null, 4, 120).CreateContent()).CreateJson()));
		Assert.Equal((4, 120), (cash.position_, cash.hp_));
	}
}
