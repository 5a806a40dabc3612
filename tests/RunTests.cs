/*
 * Plays runs through Game.Falling and the Scene helpers, steering by Tilt or Swipe. The tests then
 * check the pers's position, speed, HP, animation state and the end screen. x 0 is the centre of
 * the 720-wide screen, and steering stops between 300 and 340 on either side. Swipe tests set
 * accelOff so that swipes, not tilt, move the pers, and NoHints keeps hint pauses out of the
 * timing.
 */
using System.IO;
using UnityEngine;
using TMPro;
using VoxelBusters.NativePlugins;
using Xunit;

// The run, through the scene as the program builds it.
public class RunTests
{
	[Fact]
	public void StartSizesTheScreenLoadsProgressAndStandsThePersOnTheDesk()
	{
		// On a 1080×1920 screen coefW is 1080/720 = 1.5, scW stays 720, and the height scales back
		// to 1920/1.5 = 1280, giving an orthographic size of 640.
		Scene scene = Game.Start(() => {
			Screen.width = 1080;
			Screen.height = 1920;
			// Only useHelp_0 is saved, so useHelp loads as {1,0,0}; curLang=1 gives the Russian
			// labels.
			File.WriteAllLines(PlayerPrefs.path, new[] { "FlyOrDieSaveData00=1", "goldSumm=42", "pointsRec=7", "curLang=1", "useHelp_0=1" });
		});
		Assert.Equal(1.5f, GD.coefW);
		Assert.Equal(720, GD.scW);
		Assert.Equal(640, Camera.main.orthographicSize);
		Assert.Equal("42", scene.Text(3));
		Assert.Equal("7", scene.Text(6));
		Assert.Equal(new long[] { 1, 0, 0 }, GD.useHelp);
		Assert.Equal(44, GD.achieveData.Count);
		Assert.Equal("Настройки", scene.game.prop.objProp[1].GetComponent<TextMeshProUGUI>().text);
		Assert.Equal("Назад", scene.shop.backBut.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text);
		// Shop positions follow the screen width, so the centre is at 540 here and at 360 on the
		// 720-wide screen.
		Assert.Equal(540, scene.shop.itemCont.transform.GetChild(0).position.x, 3);
		Assert.Equal("100", scene.Text(4));
		Assert.Equal("game_jump_down", scene.pers.persAnimState);
		float y = scene.pers.transform.position.y;
		scene.Wait(2);
		// Before play the pers stands at 75 + 100 × 16/9 ≈ 252.8 and does not move.
		Assert.Equal(75 + 100 * 16f / 9, y, 3);
		Assert.Equal(y, scene.pers.transform.position.y);
	}

	[Fact]
	public void ARunFallsFasterStageByStageAndDrainsHP()
	{
		Scene scene = Game.Falling(Game.NoHints);
		float y = scene.pers.transform.position.y;
		scene.Wait(1);
		Assert.True(scene.pers.transform.position.y < y - 300);
		// Within a second of the jump the pers falls over 300 units at 400 to 600 speed; the
		// target speed then grows by 20 per point, so 3 points give 660.
		Assert.InRange(scene.pers.persCurrentSpeed, 400, 600);
		scene.Wait(4);
		int points = int.Parse(scene.Text(5));
		Assert.True(points >= 2);
		Assert.Equal(600 + 20 * points, scene.pers.persBaseTargetSpeed);
		Assert.True(scene.pers.persHP < 100);
	}

	[Fact]
	public void TiltSteersUpToTheWall()
	{
		Scene scene = Game.Falling(Game.NoHints);
		scene.Tilt(1);
		scene.Wait(1.5f);
		Assert.InRange(scene.pers.transform.position.x, 300, 340);
		scene.Wait(2);
		Assert.InRange(scene.pers.transform.position.x, 300, 340);
	}

	[Fact]
	public void SwipesSteerWhenTheAccelerometerIsOff()
	{
		Scene scene = Game.Falling(Game.NoHints);
		// With tilt off, a tilt leaves x at 0, a 100-unit swipe moves the pers exactly 100, and a
		// 1000-unit swipe stops at the wall.
		Assert.True(scene.Click("accel"));
		scene.Tilt(1);
		scene.Wait(0.5f);
		Assert.Equal(0, scene.pers.transform.position.x, 1);
		scene.Swipe(-100, 0);
		scene.Wait(1);
		Assert.InRange(scene.pers.transform.position.x, -101, -99);
		scene.Swipe(-1000, 0);
		scene.Wait(1);
		Assert.InRange(scene.pers.transform.position.x, -330, -300);
	}

	[Fact]
	public void VerticalSwipesBrakeAndSpeedUpUntilTheTimerRunsOut()
	{
		Scene scene = Game.Falling(Game.NoHints);
		scene.Wait(2);
		float speed = scene.pers.persCurrentSpeed;
		// An upward swipe brakes and a downward one speeds up. Each shows an enter state, changes
		// speed by over 100 in a second, shows an exit state at two seconds and is back to falling
		// by four.
		scene.Swipe(0, 200);
		Assert.Equal("game_braking_enter", scene.pers.persAnimState);
		scene.Wait(1);
		Assert.True(scene.pers.persCurrentSpeed < speed - 100);
		scene.Wait(1);
		Assert.Equal("game_braking_exit", scene.pers.persAnimState);
		scene.Wait(2);
		Assert.Equal("game_falling", scene.pers.persAnimState);
		speed = scene.pers.persCurrentSpeed;
		scene.Swipe(0, -200);
		Assert.Equal("game_acceleration_enter", scene.pers.persAnimState);
		scene.Wait(1);
		Assert.True(scene.pers.persCurrentSpeed > speed + 100);
		scene.Wait(1);
		Assert.Equal("game_acceleration_exit", scene.pers.persAnimState);
	}

	[Fact]
	public void RubbingAWallPlaysAbrasionAndDrainsHPFaster()
	{
		Scene scene = Game.Falling(Game.NoHints);
		float hp = scene.pers.persHP;
		scene.Wait(1);
		// loss is the plain drain over one second; rubbing the left wall must cost more than 2.5
		// times that.
		float loss = hp - scene.pers.persHP;
		scene.Tilt(-1);
		scene.Wait(1);
		Assert.Equal("game_abrasion_left", scene.pers.persAnimState);
		Assert.True(scene.pers.GetComponent<AudioSource>().isPlaying);
		hp = scene.pers.persHP;
		scene.Wait(1);
		Assert.True(hp - scene.pers.persHP > 2.5f * loss);
		scene.Tilt(1);
		scene.Wait(0.5f);
		Assert.Equal("game_falling", scene.pers.persAnimState);
		Assert.False(scene.pers.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void TheTrapHitsPartlyOrKills()
	{
		Scene scene = Game.Falling(() => { Game.NoHints(); GD.accelOff = 1; });
		scene.Swipe(-150, 0);
		float hp = 0;
		// hp keeps the value from the frame before the collision, so the difference is exactly the
		// hit's 20 damage.
		while (scene.pers.persTargetAnimState != "game_collision_left") {
			hp = scene.pers.persHP;
			scene.Wait(Scene.FrameTime);
		}
		Assert.Equal(hp - 20, scene.pers.persHP, 0);
		scene.Wait(Scene.FrameTime);
		// The shown state follows the target state one frame later.
		Assert.Equal("game_collision_left", scene.pers.persAnimState);
		Assert.InRange(scene.pers.transform.position.y, -4200, -3840);
		Assert.False(scene.pers.persDeath);

		scene = Game.Falling(() => { Game.NoHints(); GD.accelOff = 1; });
		scene.Swipe(-1000, 0);
		scene.Wait(8);
		Assert.True(scene.pers.persDeath);
		Assert.Equal("game_collision", scene.pers.persAnimState);
		// A full swipe into the trap kills, and the pers rests at -4000 + 200 - 40 = -3760.
		Assert.Equal(-4000 + 200 - 40, scene.pers.transform.position.y);
	}

	[Fact]
	public void ADropHeals()
	{
		Scene scene = Game.Falling(Game.NoHints);
		// The drop turns off once taken; HP is then near full, and two seconds of normal drain
		// take it below 100.
		while (scene.game.drops[0].gameObject.activeSelf) {
			scene.Wait(Scene.FrameTime);
		}
		Assert.True(scene.pers.persHP > 99.5f);
		Assert.True(scene.game.drops[0].taked);
		scene.Wait(2);
		Assert.True(scene.pers.persHP < 100);
	}

	[Fact]
	public void HintsPauseTheRunUntilTheirGestureAndAreRemembered()
	{
		Scene scene = Game.Falling(() => GD.accelOff = 1);
		// Without NoHints the three hints come one after another, each after helpTimer. The swipe
		// hint pauses the run, so y stays put; a wrong gesture leaves a hint showing, and the
		// right one clears it.
		scene.Wait(GD.helpTimer);
		Assert.Equal("helpSwipe", scene.Hint());
		float y = scene.pers.transform.position.y;
		scene.Wait(1);
		Assert.Equal(y, scene.pers.transform.position.y);
		scene.Swipe(100, 0);
		Assert.Equal("-", scene.Hint());
		scene.Wait(GD.helpTimer);
		Assert.Equal("helpBrake", scene.Hint());
		scene.Swipe(0, -200);
		Assert.Equal("helpBrake", scene.Hint());
		scene.Swipe(0, 200);
		Assert.Equal("game_braking_enter", scene.pers.persAnimState);
		scene.Wait(GD.helpTimer);
		Assert.Equal("helpSpeedUp", scene.Hint());
		scene.Swipe(0, -200);
		Assert.Equal("-", scene.Hint());
		Assert.Equal(new long[] { 1, 1, 1 }, GD.useHelp);
		Assert.Contains("useHelp_2=1", File.ReadAllLines(PlayerPrefs.path));
	}

	[Fact]
	public void TiltHintDoesNotPauseAndGoesWithATilt()
	{
		Scene scene = Game.Falling();
		scene.Wait(GD.helpTimer);
		Assert.Equal("helpTilt", scene.Hint());
		// The tilt hint does not set helpPause, and a half tilt is enough to clear it.
		Assert.False(scene.game.helpPause);
		scene.Tilt(0.5f);
		Assert.Equal("-", scene.Hint());
		Assert.Equal(1, GD.useHelp[0]);
	}

	[Fact]
	public void DeathShowsTheEndScreenRecordAndGoldAfterTheCoin()
	{
		Scene scene = Game.Falling(Game.NoHints);
		while (!scene.game.uiObjects[1].activeSelf) {
			scene.Wait(1);
		}
		long points = long.Parse(scene.Text(5));
		Assert.True(points > 0);
		Assert.Equal("game_zilch", scene.pers.persAnimState);
		Assert.Equal(GD.someTexts[1], scene.Text(2));
		Assert.Equal("end_game_neutral", scene.game.endPers.AnimationState.GetCurrent(0).Animation.name);
		Assert.Equal(points, GD.pointsRec);
		Assert.Equal(points.ToString(), scene.Text(6));
		Assert.Equal(points, NPBinding.GameServices.scores[GD.leaderboardId]);
		Assert.True(scene.coin.fly);
		// Gold is still 0 while the coin flies; it equals the points a second later and is saved.
		Assert.Equal(0, GD.goldSumm);
		scene.Wait(1);
		Assert.Equal(points, GD.goldSumm);
		Assert.Equal(points.ToString(), scene.Text(3));
		Assert.Contains("goldSumm=" + points, File.ReadAllLines(PlayerPrefs.path));

		// A fast death that does not beat the record of 50 shows someTexts[0] and the crying
		// animation, and the record is kept.
		scene = Game.Falling(() => { Game.NoHints(); GD.accelOff = 1; GD.pointsRec = 50; });
		scene.Swipe(-1000, 0);
		scene.Wait(10);
		Assert.Equal(GD.someTexts[0], scene.Text(2));
		Assert.Equal("end_game_cry_tears", scene.game.endPers.AnimationState.GetCurrent(0).Animation.name);
		Assert.Equal(50, GD.pointsRec);
	}

	[Fact]
	public void ContinueRevivesThePers()
	{
		Scene scene = Game.Falling(Game.NoHints);
		while (!scene.game.uiObjects[1].activeSelf) {
			scene.Wait(1);
		}
		// continue hides the end screen, shows uiObjects[28], refills HP, and the pers falls again
		// within a second.
		Assert.True(scene.Click("continue"));
		Assert.False(scene.game.uiObjects[1].activeSelf);
		Assert.True(scene.game.uiObjects[28].activeSelf);
		Assert.True(scene.pers.persHP > 99.5f);
		float y = scene.pers.transform.position.y;
		scene.Wait(1);
		Assert.Equal("game_falling", scene.pers.persAnimState);
		Assert.True(scene.pers.transform.position.y < y - 100);
	}
}
