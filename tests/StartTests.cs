using UnityEngine;
using Xunit;

/// <summary>The start: the logos lead to the game scene's title, and its start button begins the game.</summary>
public class StartTests : GameTest
{
	[Fact]
	public void TitleStartsAGameWhoseWavesStreamAndScoreRises()
	{
		Launch();
		Assert.Equal("submit_Launchar_tate", Application.loadedLevelName);
		Assert.Contains("buttons: StartButton, RankingButton, OptionButton", Say("screen"));
		var title = GameObject.Find("TitleWave(Clone)");
		Assert.True(title);
		Say("tap StartButton", "wait 12");
		Assert.Equal(quadelia.GameManager.State.MainGame, quadelia.GameManager.getGameState());
		Assert.True(quadelia.GameManager.getScore() > 0);
		Assert.False(title);
		Assert.Contains(Object.FindObjectsOfType<GameObject>(), g => g.name.StartsWith("Wave") && g.name.EndsWith("(Clone)"));
	}
}
