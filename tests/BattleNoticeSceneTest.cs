/*
 * Loads the battle notice scene and waits for its image to turn on. It then closes the notice and
 * checks the fade. HomeScene must load only after nearly a full FadeTime, the curtain must be
 * fully dark on arrival, and it must be clear one second later.
 */
using UnityEngine;
using Xunit;

public class BattleNoticeSceneTest : GameTest
{
	[Fact]
	public void NoticeWindowShowsTheImageAndCloseGoesHome()
	{
		CmpBattleNoticeScene scene = LoadScene<CmpBattleNoticeScene>("BattleNoticeScene");
		UI2DSprite image = scene.battleNoticeWindow_.infoImage_;
		Assert.False(image.enabled);
		Assert.True(Host.RunUntil(() => image.enabled, 5f));
		Assert.Equal("battle_notice", image.sprite2D.name);
		Assert.True(Singleton<SoundManager>.instance.isPlaying(SoundType.BGM, scene.sceneBGM_.ToString()));

		scene.battleNoticeWindow_.OnCloseButton();
		float pressed = Time.time;
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "HomeScene", 5f));
		// 暗くなってから遷移し、遷移先で明るくなる
		Assert.True(Time.time - pressed > FadeManager.FadeTime - 0.02f);
		UI2DSprite curtain = GameObject.Find("FadeSprite").GetComponent<UI2DSprite>();
		Assert.Equal(1f, curtain.alpha);
		Host.Run(1f);
		Assert.Equal(0f, curtain.alpha);
		Assert.Empty(Host.Errors);
	}
}
