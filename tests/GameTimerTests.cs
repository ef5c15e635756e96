/*
 * Checks GameTimer's modes by stepping the host clock and then calling Update: a normal timer
 * stays up, a one-shot is up once until Reset, a loop restarts from zero while a smooth loop keeps
 * its overshoot, and a zero limit is up at once.
 */
using submit;
using UnityEngine;
using Xunit;

public class GameTimerTests : GameTest
{
	// Runs one frame of dt, then updates the timer with that frame's deltaTime.
	static bool Frame(GameTimer t, float dt)
	{
		Host.Step(dt);
		return t.Update();
	}

	[Fact]
	public void Normal_is_up_from_its_limit_on_and_stops_there()
	{
		var t = new GameTimer(1f);
		Assert.False(Frame(t, 0.75f));
		Assert.True(Frame(t, 0.75f));
		Assert.True(Frame(t, 0.75f));
		Assert.Equal(1f, t.leftTime);
	}

	[Fact]
	public void OneShot_is_up_on_one_frame_only_until_Reset()
	{
		var t = new GameTimer(1f, GameTimer.TYPE.ONE_SHOT);
		Assert.False(Frame(t, 0.75f));
		Assert.True(Frame(t, 0.75f));
		Assert.False(Frame(t, 0.75f));
		t.Reset();
		// After Reset the count starts over, so 0.75 s is not yet up and 1.5 s is.
		Assert.False(Frame(t, 0.75f));
		Assert.True(Frame(t, 0.75f));
	}

	[Fact]
	public void Loop_restarts_from_zero_and_LoopSmooth_keeps_the_overshoot()
	{
		var loop = new GameTimer(1f, GameTimer.TYPE.LOOP);
		var smooth = new GameTimer(1f, GameTimer.TYPE.LOOP_SMOOTH);
		Host.Step(0.75f);
		Assert.False(loop.Update());
		Assert.False(smooth.Update());
		Host.Step(0.75f);
		Assert.True(loop.Update());
		Assert.True(smooth.Update());
		Assert.Equal(0f, loop.leftTime);
		// 1.5 s against a 1 s limit leaves 0.5 s, which the smooth loop carries over.
		Assert.Equal(0.5f, smooth.leftTime);
	}

	[Fact]
	public void A_zero_limit_is_up_at_once_and_a_zero_limit_OneShot_only_once()
	{
		var normal = new GameTimer(0f);
		var oneShot = new GameTimer(0f, GameTimer.TYPE.ONE_SHOT);
		Assert.True(normal.Update());
		Assert.True(normal.Update());
		Assert.True(oneShot.Update());
		Assert.False(oneShot.Update());
	}
}
