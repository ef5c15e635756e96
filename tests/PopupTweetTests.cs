/*
 * Drives the result screen through GameTest's Launch and Say commands and the PopupWindow
 * singleton. It checks when the review popup appears, what each answer stores under the launch
 * keys, and that the Twitter button posts the score. The launch count and the popup state live in
 * PlayerPrefs under CountKey and StateKey. Each test therefore sets them before Launch or reads
 * them back after an answer.
 */
using System.Linq;
using quadelia;
using submit;
using UnityEngine;
using Xunit;

/// <summary>The review popup and the Twitter button on the result screen.</summary>
public class PopupTweetTests : GameTest
{
	const string StateKey = "submit_launch_key_state", CountKey = "submit_launch_key_count";

	[Fact]
	public void After_enough_launches_a_high_score_asks_for_a_review_that_holds_the_result_and_yes_opens_the_store_for_good()
	{
		PlayerPrefs.SetInt(CountKey, 2);	// two earlier launches: this one is the third
		// Ten old entries that all score zero, so any score from this run ranks as a high score.
		RankingOptionTests.SaveRanking(Enumerable.Repeat("Old", 10).ToArray(), new int[10]);
		Launch();
		Say("tap StartButton", "wait 2");
		PauseResultTests.Die();
		Assert.Contains("popup: " + UrlToReview.title + " / " + UrlToReview.mes + " [" + UrlToReview.yes + "]", Say("wait 1"));
		// Showing the popup resets the stored launch count to zero.
		Assert.Equal(0, PlayerPrefs.GetInt(CountKey));

		Say("tap RestartButton", "wait 2");
		// While the popup is up, the restart tap must not leave the result screen.
		Assert.Equal(GameManager.State.Result, GameManager.getGameState());	// no leaving while it asks
		Assert.Contains("opened URL: " + UrlToReview.url, Say("answer yes"));
		Assert.Equal((int)PopupWindow.STATE.NO_POPUP_FOREVER, PlayerPrefs.GetInt(StateKey));
		Say("tap RestartButton", "wait 2");
		Assert.Equal(GameManager.State.MainGame, GameManager.getGameState());
	}

	[Fact]
	public void Review_prompt_needs_three_launches_a_tap_drops_it_cancel_moves_it_to_game_overs_and_other_ends_it()
	{
		Launch();
		PopupWindow popup = PopupWindow.Instance;
		// A count of 2 is below the three launches needed, so the high-score call stays silent.
		popup.mLaunchCount = 2;
		popup.DisplayPopupWindowHighScore();
		Assert.DoesNotContain("popup:", Say("wait 1.5"));
		popup.mLaunchCount = 3;
		popup.DisplayPopupWindow();	// a game over asks only after a cancel
		Assert.DoesNotContain("popup:", Say("wait 1.5"));
		popup.DisplayPopupWindowHighScore();
		Assert.DoesNotContain("popup:", Say("tap 10 10", "wait 1.5"));	// a tap in the wait drops it
		popup.DisplayPopupWindowHighScore();
		Assert.Contains("popup:", Say("wait 1.5"));
		Say("answer cancel");
		Assert.Equal((int)PopupWindow.STATE.LATE_POPUP, PlayerPrefs.GetInt(StateKey));

		popup.mLaunchCount = 3;	// as three more launches leave it
		popup.DisplayPopupWindowHighScore();
		Assert.DoesNotContain("popup:", Say("wait 1.5"));
		popup.DisplayPopupWindow();
		Assert.Contains("popup:", Say("wait 1.5"));
		// The answer other opens no store page and still stops every later ask.
		Assert.DoesNotContain("opened URL", Say("answer other"));
		Assert.Equal((int)PopupWindow.STATE.NO_POPUP_FOREVER, PlayerPrefs.GetInt(StateKey));
		PopupWindow.AddLaunchCount();
		Assert.Equal(0, PlayerPrefs.GetInt(CountKey));	// launches are no longer counted
	}

	[Fact]
	public void Twitter_button_shares_the_score_and_a_press_dragged_off_it_shares_nothing()
	{
		Launch();
		Say("tap StartButton", "wait 3");
		PauseResultTests.Die();
		string tweet = Say("tap TwitterButton");
		Assert.Contains("tweet: ", tweet);
		Assert.Contains("で" + GameManager.getScore() + "点", tweet);
		// A press that starts on the button but is dragged 150 away shares nothing.
		Assert.DoesNotContain("tweet:", Say("drag TwitterButton 150"));
	}
}
