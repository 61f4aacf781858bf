using System.Linq;
using UnityEngine;
using Xunit;

public class BootSceneTest : GameTest
{
	private static GameObject Screen(string name)
	{
		GameObject screen = Host.CreatePlaceholder(name, null);
		screen.transform.Find("Image").gameObject.AddComponent<UI2DSprite>();
		screen.transform.Find("Label").gameObject.AddComponent<UILabel>();
		return screen;
	}

	/// <summary>Runs the boot scene with a logo and a text screen; answers the time TitleScene was loaded at.</summary>
	private static float Boot(bool skipText, out float[] brightest)
	{
		GameObject[] screens = null;
		CmpBootScene boot = LoadScene<CmpBootScene>("BootScene", s => s.screenItem_ = screens = new[] { Screen("Logo"), Screen("Text") });
		float[] seen = new float[2];
		bool skipped = false;
		Assert.True(Host.RunUntil(() =>
		{
			if (Application.loadedLevelName == "TitleScene") return true;
			for (int i = 0; i < 2; i++)
			{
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
		Host.Reset();
		float skipped = Boot(true, out brightest);
		Assert.Equal(1f, brightest[0]);
		Assert.True(brightest[1] < 0.1f);
		Assert.True(skipped < full - 2f, skipped + " vs " + full);
	}
}
