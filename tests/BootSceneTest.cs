/*
 * Runs the boot and title scenes, checking their timing and the login bonus that Home then shows.
 * Boot drives the boot scene with a logo screen and a text screen, and tracks the brightest alpha
 * each screen's label reaches. It can tap skip once the text screen is active, and it returns the
 * game time at which TitleScene was loaded.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BootSceneTest : GameTest
{
	/// <summary>Runs the boot scene with a logo and a text screen; answers the time TitleScene was loaded at.</summary>
	private static float Boot(bool skipText, out float[] brightest)
	{
		CmpBootScene boot = LoadScene<CmpBootScene>("BootScene", Program.BootScreens);
		GameObject[] screens = boot.screenItem_;
		float[] seen = new float[2];
		bool skipped = false;
		Assert.True(Host.RunUntil(() =>
		{
			if (Application.loadedLevelName == "TitleScene") return true;
			for (int i = 0; i < 2; i++)
			{
				// Only frames after the first count, and only while the screen is active; Single()
				// fails the test if a screen holds other than exactly one label.
				if (Time.frameCount > 0 && screens[i].activeSelf) seen[i] = Mathf.Max(seen[i], screens[i].GetComponentsInChildren<UILabel>().Single().alpha);
			}
			if (skipText && !skipped && Time.frameCount > 0 && screens[1].activeSelf)
			{
				boot.OnPressSkipScreenText();
				skipped = true;
			}
			return false;
		}, 20f));
		brightest = seen;
		return Time.time;
	}

	[Fact]
	public void BootShowsBothScreensThenTitleAndSkipShortensIt()
	{
		float full = Boot(false, out float[] brightest);
		Assert.Equal(new[] { 1f, 1f }, brightest);
		Assert.Equal("TitleScene", Application.loadedLevelName);
		// Host.Reset clears the engine, so the second boot starts from the same empty state as the
		// first.
		Host.Reset();
		float skipped = Boot(true, out brightest);
		Assert.Equal(1f, brightest[0]);
		Assert.True(brightest[1] < 0.1f);
		// Skipping must save more than two seconds; the message shows both times if it does not.
		Assert.True(skipped < full - 2f, skipped + " vs " + full);
	}

	[Fact]
	public void TitleTapLogsInAndHomeShowsTheDaysBonus()
	{
		LoadScene<CmpTitleScene>("TitleScene").OnPressTitle();
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "HomeScene", 5f));
		Host.Run(8f);
		Transform window = ((CmpHomeScene)Host.SceneScript).cmpHomeLoginWindow_.transform;
		Assert.Equal("【3日目】[00000000]", window.Find("readDay_").GetComponent<UILabel>().text);
		Assert.Equal("報酬として、精霊石を5個手に入れた![00000000]", window.Find("readBonus_").GetComponent<UILabel>().text);
		// The bonus also reaches the server as a new last entry in present_list.
		Assert.Equal(6, Server.State["present_list"].AsArray().Last()["reward"]["type"].GetValue<int>());
		UserDataManager user = UserDataManager.instance;
		Assert.Equal(("ユウキ", "A1B2C3D4", 1), (user.UserName, user.SeachKey, user.PushNoticeFlag));
		Assert.Empty(Host.Errors);
	}
}
