/*
 * Checks single rules of the game through the built scene: which hint comes first, HP limits and
 * death, achievement percentages and the shop's snapping at its ends.
 */
using System.Collections.Generic;
using VoxelBusters.NativePlugins;
using Xunit;

// The rules that the run, the hints, the services and the shop rest on.
public class RuleTests
{
	/// <summary>
	/// useHelp keeps one used-flag per hint; the first flag still 0 picks the hint, so {1,0,1}
	/// gives brake and {1,1,0} gives speed up.
	/// </summary>
	[Theory]
	[InlineData(1, 0, 1, "helpBrake")]
	[InlineData(1, 1, 0, "helpSpeedUp")]
	public void TheFirstHintIsTheFirstOneNotYetUsed(long xMove, long brake, long speedUp, string hint)
	{
		Scene scene = Game.Falling(() => GD.useHelp = new List<long> { xMove, brake, speedUp });
		scene.Wait(GD.helpTimer - 0.5f);
		Assert.Equal("-", scene.Hint());
		scene.Wait(0.5f);
		Assert.Equal(hint, scene.Hint());
	}

	[Fact]
	public void HPStaysWithinLimitsAndCantDieKeepsThePersAlive()
	{
		Scene scene = Game.Falling(Game.NoHints);
		// HP is clamped to 0..100, and scale follows 0.5 + 0.5 × HP/100, so 40 HP gives 0.7.
		scene.pers.PersChangeHP(50);
		Assert.Equal(100, scene.pers.persHP);
		Assert.Equal(1, scene.pers.transform.localScale.x);
		scene.pers.PersChangeHP(-60);
		Assert.Equal(0.5f + 0.5f * 0.4f, scene.pers.transform.localScale.x, 3);
		scene.pers.cantDie = true;
		scene.pers.PersChangeHP(-200);
		Assert.False(scene.pers.persDeath);
		Assert.Equal(100, scene.pers.persHP);
		scene.pers.cantDie = false;
		scene.pers.PersChangeHP(-200);
		Assert.True(scene.pers.persDeath);
		Assert.Equal(0, scene.pers.persHP);
		Assert.False(scene.game.uiObjects[28].activeSelf);
		scene.pers.PersChangeHP(-10);
		Assert.Equal(0, scene.pers.persHP);
	}

	[Fact]
	public void AchievementProgressIsAPercentOfItsStepsAndStopsAt100()
	{
		Scene scene = Game.Start();
		// With 4 steps, one step reports 25 percent; a second call with 9 would pass 100, so
		// progress stops at 100 and the achievement is marked complete.
		NPBinding.GameServices.steps["achieve_5"] = 4;
		scene.game.ChangeAchieveData(new[] { 5 }, 1, false);
		Assert.Equal(25, NPBinding.GameServices.progress["achieve_5"]);
		Assert.Equal(0, GD.achieveComplete[5]);
		scene.game.ChangeAchieveData(new[] { 5 }, 9, true);
		Assert.Equal(100, NPBinding.GameServices.progress["achieve_5"]);
		Assert.Equal(1, GD.achieveComplete[5]);
	}

	[Fact]
	public void TheShopSnapsToItsEndsWhenDraggedPastThem()
	{
		Scene scene = Game.Start();
		scene.Drag(200);
		scene.Wait(1);
		Assert.Equal(0, scene.shop.GetComponent<UnityEngine.UI.ScrollRect>().horizontalNormalizedPosition, 3);
		scene.Drag(-800);
		scene.Wait(2);
		Assert.Equal(1, scene.shop.GetComponent<UnityEngine.UI.ScrollRect>().horizontalNormalizedPosition, 3);
		Assert.False(scene.shop.rArrow.activeSelf);
	}
}
