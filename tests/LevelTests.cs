/*
 * Plays a new player's first level and checks that it opens frozen on control selection, that
 * choosing tilt sets the control and resumes time, and that the counter runs from 3 to GO.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
	[Fact]
	public void FirstPlayShowsControlSelectFrozenThenCountsDown()
	{
		Play.NewPlayer();
		Play.LoadLevel();

		Assert.Equal(HUD.eState.controlSelect, Play.Hud.hudState);
		Assert.Equal(0, Time.timeScale);
		Assert.True(Play.Bike.IsPaused());

		Play.Tap(Play.Hud.btn_controlTilt);
		Play.Tap(Play.Hud.btn_selectControl);

		Assert.Equal(eControlType.Tilt, User.ControlType);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(HUD.eState.play, Play.Hud.hudState);
		Play.Frames(2);
		Assert.Equal("3", Play.Hud.txt_counter.text);
		Play.Seconds(3);
		Assert.Equal("GO", Play.Hud.txt_counter.text);
	}
}
