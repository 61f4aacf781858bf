/*
 * Each master loader is called directly and selected records are checked field by field, covering
 * fitments, material type flags, game parameters, hunting stages and areas, and facility levels.
 * The last test fixes the recipe string formats in both directions and JsonData's typed getters,
 * including how they treat missing keys and null values.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>The master loaders on the tables shipped under Resources, and the parsing rules they rest on.</summary>
public class MasterDataTest : GameTest
{
	[Fact]
	public void FitmentMasterReadsItsPowerMaterialAndAreaStrings()
	{
		MasterFitmentData ring = MasterFitmentData.Load()[3];
		Assert.Equal(new Dictionary<int, int> { { 3, 4 }, { 1, 1 } }, ring.power_);
		Assert.Equal(new[] { (3, 2), (4, 1) }, ring.openMaterial_.Select(m => (m.id_, m.num_)));
		Assert.Equal(new[] { 101, 201 }, ring.openArea_.Select(a => a.id_));
		Assert.Equal(new[] { (3, 2), (4, 1), (6, 2) }, ring.makeMaterial_.Select(m => (m.id_, m.num_)));
		Assert.Equal((6, AddEffectData.TYPE.POISON, 20), (ring.type_.category_, ring.addEffect_.Single().type_, ring.badStatus_def_[AddEffectData.TYPE.SILENCE]));
		MasterFitmentData armor = MasterFitmentData.Load()[2];
		// A fitment with no open areas reads as null, not as an empty list.
		Assert.Null(MasterFitmentData.Load()[1].openArea_);
		Assert.Equal((120, 80), (armor.attribute_def_[UnitParam.ATTRIBUTE.RED], armor.attribute_def_[UnitParam.ATTRIBUTE.BLACK]));
		Assert.Equal("icon_parts62", MasterFitmentData.GetFitmentIconParts(armor));
		Assert.Equal("ring_parts6", MasterFitmentData.GetFitmentIconParts(ring));
		// recipeEndDate_ is above int.MaxValue, so it has to be read as a long.
		Assert.Equal((1, 4102444800L), (MasterFitmentData.Load()[4].eventFlag_, MasterFitmentData.Load()[4].recipeEndDate_));
	}

	[Fact]
	public void MaterialMasterReadsTheTypeFlagBits()
	{
		Dictionary<int, MasterMaterialData> materials = MasterMaterialData.Load();
		// Each material type packs three flags into bits: id 1 is only for the player, id 4 adds
		// not-for-sale and id 5 adds sell-only.
		Assert.Equal(new[] { (true, false, false), (true, true, false), (true, false, true) },
			new[] { 1, 4, 5 }.Select(id => (materials[id].type_.forPlayer_, materials[id].type_.notForSale_, materials[id].type_.sellOnly_)));
		Assert.Equal(new Dictionary<int, int> { { 1, 5 }, { 2, 5 } }, materials[4].power_);
		// A material with no powers gets an empty dictionary, not null.
		Assert.Empty(materials[5].power_);
		Assert.Equal("水の源素", MasterMaterialData.TABLE_POWER[2]);

		// forPlayer 6 is binary 110: bit 0 is clear, so it is not for the player, and bits 1 and 2
		// set not-for-sale and sell-only.
		var fromServer = new MaterialParam.MaterialType(JsonData.Parse("{\"id\":9,\"name\":\"x\",\"icon\":\"i\",\"forPlayer\":6}"));
		Assert.Equal((false, true, true), (fromServer.forPlayer_, fromServer.notForSale_, fromServer.sellOnly_));
	}

	[Fact]
	public void GameParameterHuntAndFacilityMastersRead()
	{
		Assert.Equal(0.5f, MasterGameParameter.GetParameter(GameParameter.CA_fitment_fee));
		Assert.Equal(10f, MasterGameParameter.GetParameter(GameParameter.CA_material_fee_food));
		Assert.Equal(2f, MasterGameParameter.Load()[901].paramter_);
		// An id that has no row gives 1 instead of throwing.
		Assert.Equal(1f, MasterGameParameter.GetParameter((GameParameter)999));

		Assert.Equal(new[] { "始まりの森", "古の洞窟" }, MasterHuntingStageData.GetHuntingStage(MasterHuntingStageData.StageType.Story).Select(s => s.name_));
		Assert.Equal(5, MasterHuntingStageData.GetHuntingStage(MasterHuntingStageData.StageType.EndlessDungeon).Single().id_);
		Dictionary<int, MasterHuntingAreaData> areas = MasterHuntingAreaData.Load();
		// Area 202 belongs to gate 2, costs 15 stamina and stays closed until a hunt is cleared.
		Assert.Equal((2, 15, false, MasterHuntingAreaData.UnlockType.HuntClear), (areas[202].sgate_id_, areas[202].stamina_, areas[202].open_, areas[202].unlockType_));
		Assert.True(areas[101].open_);

		MasterFacilityData home3 = MasterFacilityData.GetFacilityData(MasterFacilityData.TYPE.HOME, 3);
		Assert.Equal((5000, 200, 7200, 40), (home3.reqMoney_, home3.reqStuff_, home3.reqTime_, home3.maxUnit_));
		Assert.Equal(10, MasterFacilityData.GetFacilityData(MasterFacilityData.TYPE.GUILD, 2).maxFriendPlus_);
		// A level beyond a facility's table gives null, and a type with no rows gives an empty
		// table.
		Assert.Null(MasterFacilityData.GetFacilityData(MasterFacilityData.TYPE.SAFE, 3));
		Assert.Empty(MasterFacilityData.GetFacilityTable(MasterFacilityData.TYPE.HOT_SPRING));
	}

	[Fact]
	public void RecipeStringsAndJsonReadByTheirRules()
	{
		// Leading zeros are read as decimal, so "012:3" is id 12 with a count of 3.
		Assert.Equal((12, 3), (new API.MakeMaterial("012:3").id_, new API.MakeMaterial("012:3").num_));
		// A material string with no colon leaves the id at 0, while the area string "007" reads as
		// 7.
		Assert.Equal(0, new API.OpenMaterial("7").id_);
		Assert.Equal(7, new API.OpenArea("007").id_);
		JsonData[] parts = JsonData.Parse("{\"l\":[{\"id\":1,\"num\":2},{\"id\":5,\"num\":1}]}").GetJsonArray("l");
		// The builders join id:num pairs, or bare ids, with commas in array order.
		Assert.Equal(("1:2,5:1", "1,5"), (MasterFitmentData.GetStrOpenMaterial(parts), MasterFitmentData.GetStrOpenArea(parts)));
		// p9 is left out of the output while p1 and p4 are written.
		Assert.Equal("1:3,4:2", MasterFitmentData.GetStrPower(JsonData.Parse("{\"p1\":3,\"p4\":2,\"p9\":5}")));

		JsonData json = JsonData.Parse("{\"n\":\"12\",\"big\":4102444800,\"list\":[1,2],\"s\":null}");
		// GetInt accepts the numeric string "12", and GetLong holds a value too large for an int.
		Assert.Equal((12, 4102444800L), (json.GetInt("n"), json.GetLong("big")));
		Assert.Equal(new[] { 1, 2 }, json.GetIntArray("list"));
		// A missing key throws, whereas a null value reads as a null string and does not count as
		// a key.
		Assert.Throws<KeyNotFoundException>(() => json.GetInt("none"));
		Assert.Null(json.GetString("s"));
		Assert.False(json.IsKey("s"));
	}
}
