/*
 * Drives the adventure (story) player with scripted taps and checks three things: the pages it
 * shows, how it hands control back, and how story JSON is parsed into pages. PlayToEnd is the
 * shared driver. It polls each frame through Host.RunUntil, taps once to finish the first page's
 * typing, then records each fully shown page and taps past it until the adventure object is gone.
 * The preview test starts a story through the AdventureCall scene, and the tutorial test starts
 * one through AdventureCall.CallAdventure on placeholder objects. Both read the "name:text:x"
 * entries that PlayToEnd builds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AdventureTest : GameTest
{
	/// <summary>Plays a story as a person taps: once while the first typed text runs, then once on each page's
	/// whole text. Answers "name:text:right character x" for each page.</summary>
	private static List<string> PlayToEnd(CmpAdventureMain adv)
	{
		// Each entry ends with the integer part of CharB's local x, so the right character's
		// position is checked along with each page's name and text.
		var seen = new List<string>();
		// Makes sure the mid-typing tap happens only once; every later tap is meant for a whole
		// page.
		bool skipped = false;
		Transform charB = adv.transform.Find("CharB");
		Assert.True(Host.RunUntil(() =>
		{
			// A destroyed Unity object compares equal to null, so the loop ends once the adventure
			// removes itself after the last tap.
			if (adv == null) return true;
			// The window is looked up again on every frame rather than cached, and a frame without
			// one just waits.
			CmpAdventureMainWindowText window = adv.GetComponentsInChildren<CmpAdventureMainWindowText>().FirstOrDefault();
			if (window == null) return false;
			// This first tap, made while the text is still typing, must complete the text at once
			// rather than turn the page, which the next assertion checks.
			if (!window.isEnd && window.label_text_.text.Length > 0 && !skipped)
			{
				adv.OnClick();
				Assert.True(window.isEnd);
				skipped = true;
			}
			string page = window.label_name_.text + ":" + window.label_text_.text + ":";
			// A page is recorded and tapped only once. If the last entry already starts with the
			// same name and text, the page is still the one from the previous tap, and a change in
			// x alone does not count as a new page.
			if (window.isEnd && (seen.Count == 0 || !seen[seen.Count - 1].StartsWith(page)))
			{
				seen.Add(page + (int)charB.localPosition.x);
				adv.OnClick();
			}
			return false;
		}, 60f));
		return seen;
	}

	[Fact]
	public void PreviewPlaysStory500ByTapsAndGivesTheButtonBack()
	{
		CmpAdventureCall call = LoadScene<CmpAdventureCall>("AdventureCall");
		// The start button reads 再生 only once the preview is ready, so the tap waits for that.
		Assert.True(Host.RunUntil(() => call.startButton_Text_.text == "再生"));
		call.TapStartButton();
		// One step lets the tap take effect, and the label switches to 再生中 while the story plays.
		Host.Step();
		Assert.Equal("再生中", call.startButton_Text_.text);
		CmpAdventureMain adv = Object.FindObjectOfType<CmpAdventureMain>();
		Assert.Equal(new[]
		{
			":冒険譚　～はじまりの村～:360",
			":はじまりの村:360",
			"宇治松:ようこそ、冒険者さん。\nここは、はじまりの村です。:0",
			"主人公:よろしくお願いします！:0",
			"宇治松:きゃっ！　地震です！:0",
			":こうして、冒険が始まった。:360",
		}, PlayToEnd(adv));
		// After the adventure closes, one more step is needed before the button's label and
		// enabled state come back.
		Host.Step();
		Assert.Equal("再生", call.startButton_Text_.text);
		Assert.True(call.startButton_.isEnabled);
		Assert.Null(Object.FindObjectOfType<CmpAdventureMain>());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TutorialStoryGoesBackToTheSceneAndItsBgm()
	{
		GameObject root = Host.CreatePlaceholder("UI Root", null);
		CmpBaseScene scene = Host.CreatePlaceholder("Script", null).AddComponent<CmpBaseScene>();
		// Story 9301 is started directly on placeholders, without the preview scene.
		CmpAdventureMain adv = AdventureCall.CallAdventure(root, "9301", scene);
		bool ended = false;
		// The delegate toggles ended, so a second call would flip it back to false and the later
		// check would fail.
		adv.endDelegate_ = () => ended = !ended;
		List<string> pages = PlayToEnd(adv);
		Assert.Equal(3, pages.Count);
		Assert.StartsWith("鍛冶屋の親方:", pages[1]);
		Assert.True(ended);
		// Ending the story must restart the HOME BGM of the scene it was called from.
		Assert.True(Singleton<SoundManager>.instance.isPlaying(SoundType.BGM, "HOME"));
	}

	[Fact]
	public void PageFieldsAreReadAndAnUnknownSceneTypeIsNomal()
	{
		// The second page leaves out textspeed, maintext, bgm and the names, and uses scenetype
		// talk, so it exercises the defaults.
		JsonData json = JsonData.Parse("{\"story\":[" +
			"{\"scenetype\":\"novel_ct\",\"textspeed\":\"0.2\",\"bgm\":\"HOME\",\"bgname\":\"village\",\"bg_s\":2,\"bg_e\":5," +
			"\"nametext\":\"宇治松\",\"speaknum\":2,\"winpat\":1,\"charr_name\":\"uji\",\"charr_face\":1,\"charr_s\":3,\"charr_p\":9,\"charr_e\":5," +
			"\"charl_face\":0,\"charl_s\":1,\"charl_p\":0,\"charl_e\":6,\"maintext\":\"本文\",\"textmoment\":true,\"textpat\":1}," +
			"{\"scenetype\":\"talk\",\"bg_s\":0,\"bg_e\":0,\"speaknum\":0,\"winpat\":0,\"charr_face\":0,\"charr_s\":0,\"charr_p\":0,\"charr_e\":0," +
			"\"charl_face\":0,\"charl_s\":0,\"charl_p\":0,\"charl_e\":0,\"textmoment\":false,\"textpat\":0}]}");
		AdventureData[] pages = AdventureData.GetData(json);
		AdventureData p = pages[0];
		Assert.Equal(AdventureData.SCENETYPE.novel_ct, p.sceneType_);
		Assert.Equal(0.2f, p.textSpeed_);
		// Missing string fields, such as se here, come back as empty strings rather than null.
		Assert.Equal(new object[] { "HOME", "", "village", 2, 5, "宇治松", 2, 1, "本文", true, 1 },
			new object[] { p.bgmName_, p.seName_, p.bgName_, p.bgStartExePat_, p.bgEndExePat_, p.nameText_, p.speakerNumber_, p.windowPat_, p.mainText_, p.textMoment_, p.textPat_ });
		Assert.Equal(new AdventureData.CHARSTATE("uji", 1, 3, 9, 5), p.charR_);
		// charl_name is missing, so the left character's name defaults to empty while its numbers
		// are still read.
		Assert.Equal(new AdventureData.CHARSTATE("", 0, 1, 0, 6), p.charL_);
		Assert.Equal(AdventureData.SCENETYPE.nomal, pages[1].sceneType_);
		Assert.Equal(0.1f, pages[1].textSpeed_);
		Assert.Equal("", pages[1].mainText_);
	}

	[Fact]
	public void PreviewGetsReadyWhenSoundEffectsFailToLoad()
	{
		// Marks the /sound/se/ path as missing; the preview must still reach its ready label
		// without any logged error.
		AssetBundle.Missing.Add("/sound/se/");
		CmpAdventureCall call = LoadScene<CmpAdventureCall>("AdventureCall");
		Assert.True(Host.RunUntil(() => call.startButton_Text_.text == "再生"));
		Assert.Empty(Host.Errors);
	}
}
