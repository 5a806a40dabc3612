/*
 * Drives the menu as a player would, with Game.Start or Game.Falling followed by clicks, drags,
 * swipes and waits. It then reads back GD fields, UI objects and the PlayerPrefs file. Every start
 * restores GD's first values and uses a fresh file, so the saved callback is the only earlier
 * state a test has. Billing and GameServices state sit on NPBinding and are checked after the
 * clicks that use them.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using VoxelBusters.NativePlugins;
using Xunit;

// The menu's parts and saved progress, through the scene as the program builds it.
public class MenuTests
{
	[Fact]
	public void ProgressIsSavedAndLoadedByANewScene()
	{
		Scene scene = Game.Falling(Game.NoHints);
		Assert.True(scene.Click("language"));
		// Polls in one-second steps until uiObjects[1] turns on, which is the screen shown once
		// the pers has died.
		while (!scene.game.uiObjects[1].activeSelf) {
			scene.Wait(1);
		}
		scene.Wait(1);
		long points = GD.pointsRec;
		// Zeroing these in memory means the checks below can pass only if the values come back
		// from the saved file.
		GD.pointsRec = GD.goldSumm = GD.curLang = 0;
		GD.achieveComplete[43] = 0;
		// Scene.Build without Game.Start keeps PlayerPrefs.path, so the new scene loads the file
		// the first run wrote.
		scene = Scene.Build();
		scene.Wait(Scene.FrameTime);
		Assert.Equal(points, GD.pointsRec);
		Assert.Equal(points, GD.goldSumm);
		Assert.Equal(1, GD.curLang);
		Assert.Equal(1, GD.achieveComplete[43]);
		Assert.Equal(points.ToString(), scene.Text(6));
	}

	[Fact]
	public void TheShopMovesByArrowsAndDragAndShowsItems()
	{
		// With curPers at 1, the label under item 1 is someTexts[4] and item 0 shows "0" instead.
		Scene scene = Game.Start(() => GD.curPers = 1);
		Transform items = scene.shop.itemCont.transform;
		Assert.Equal("0", items.GetChild(0).GetChild(2).GetComponent<TextMeshProUGUI>().text);
		Assert.Equal(GD.someTexts[4], items.GetChild(1).GetChild(2).GetComponent<TextMeshProUGUI>().text);
		Assert.Same(scene.shop.bonusPics[2], items.GetChild(2).GetChild(1).GetComponent<Image>().sprite);
		Assert.Equal(1.2f, items.GetChild(0).localScale.x, 3);
		Assert.False(scene.shop.lArrow.activeSelf);
		Assert.True(scene.Click("right"));
		scene.Wait(1);
		// After one step right, the newly centred item sits at x 360, half of the 720 width, and
		// is drawn at the 1.2 centre scale.
		Assert.Equal(360, items.GetChild(1).position.x, 1);
		Assert.Equal(1.2f, items.GetChild(1).localScale.x, 3);
		Assert.True(items.GetChild(0).localScale.x < 1.1f);
		Assert.True(scene.shop.lArrow.activeSelf);
		Assert.True(scene.Click("right"));
		scene.Wait(1);
		Assert.False(scene.shop.rArrow.activeSelf);
		Assert.False(scene.Click("right"));
		// A drag of +60 steps back one item and -60 steps forward one; either way the shop settles
		// with an item centred at 360.
		scene.Drag(60);
		scene.Wait(1);
		Assert.Equal(360, items.GetChild(1).position.x, 1);
		scene.Drag(-60);
		scene.Wait(1);
		Assert.Equal(360, items.GetChild(2).position.x, 1);
	}

	[Fact]
	public void SettingsToggleShowAndSave()
	{
		Scene scene = Game.Start();
		GameObject[] props = scene.game.prop.objProp;
		Assert.True(scene.Click("sound"));
		Assert.Equal(1, GD.sndOff);
		Assert.Equal("sound_off", props[2].GetComponent<Image>().sprite.name);
		Assert.True(scene.Click("play"));
		scene.Wait(1.5f);
		// An upward swipe brakes; with sndOff set, sounds[13] must stay silent.
		scene.Swipe(0, 200);
		Assert.False(Camera.main.GetComponent<Audio>().sounds[13].isPlaying);
		Assert.True(scene.Click("language"));
		Assert.Equal("Настройки", props[1].GetComponent<TextMeshProUGUI>().text);
		Assert.Equal("russian", props[3].GetComponent<Image>().sprite.name);
		Assert.Equal("Выбран", scene.shop.itemCont.transform.GetChild(0).GetChild(2).GetComponent<TextMeshProUGUI>().text);
		Assert.True(scene.Click("accel"));
		Assert.Equal("swipes", props[5].GetComponent<Image>().sprite.name);
		// The toggles are written to the file as key=value lines at once, without any exit or save
		// step.
		Assert.Contains("accelOff=1", File.ReadAllLines(PlayerPrefs.path));
		Assert.Contains("sndOff=1", File.ReadAllLines(PlayerPrefs.path));
		Assert.True(scene.Click("sound"));
		scene.Wait(2);
		scene.Swipe(0, -200);
		Assert.True(Camera.main.GetComponent<Audio>().sounds[12].isPlaying);
	}

	[Fact]
	public void NoAdsIsUnpaidUnlessTheProductIsBought()
	{
		Scene scene = Game.Start();
		Assert.True(scene.Click("noads"));
		Assert.Equal(0, GD.addOff);
		Assert.True(scene.game.uiObjects[7].activeSelf);
		// Before this, the click only opened uiObjects[7] and left addOff at 0; a purchase already
		// in Billing.purchased is what sets it.
		NPBinding.Billing.purchased.Add(GD.noAdsProductId);
		Assert.True(scene.Click("noads"));
		Assert.Equal(1, GD.addOff);
		Assert.False(scene.game.uiObjects[7].activeSelf);
		Assert.Equal("ads_off", scene.game.prop.objProp[6].GetComponent<Image>().sprite.name);
		Assert.False(scene.Click("noads"));

		scene = Game.Start(() => NPBinding.Billing.purchased.Add(GD.noAdsProductId));
		Assert.Equal(1, GD.addOff);
		Assert.False(scene.game.uiObjects[7].activeSelf);
	}

	[Fact]
	public void GameServicesSignInSendScoresAndAchievements()
	{
		Scene scene = Game.Start(() => GD.pointsRec = 12);
		GameServices services = NPBinding.GameServices;
		Assert.True(services.LocalUser.IsAuthenticated);
		Assert.Equal(12, services.scores[GD.leaderboardId]);
		Assert.True(scene.Click("play"));
		scene.Wait(1.5f);
		Assert.Equal(100, services.progress["achieve_43"]);
		Assert.Equal(1, GD.achieveComplete[43]);
		var helper = Camera.main.GetComponent<Branovia.BitcoinDealer.Library.Common.ServicesHelper>();
		bool? done = null;
		// The assert right after relies on the callback having run before SignOutServices returns.
		helper.SignOutServices(success => done = success);
		Assert.True(done);
		Assert.False(helper.IsSignedInServices());
		scene = Game.Start();
		helper = Camera.main.GetComponent<Branovia.BitcoinDealer.Library.Common.ServicesHelper>();
		helper.SignOutServices(success => done = success);
		Assert.True(scene.Click("achievements"));
		Assert.True(helper.IsSignedInServices());
		Assert.True(scene.Click("leaderboard"));

		scene = Game.Start(() => NPBinding.GameServices.available = false);
		Assert.False(NPBinding.GameServices.LocalUser.IsAuthenticated);
		helper = Camera.main.GetComponent<Branovia.BitcoinDealer.Library.Common.ServicesHelper>();
		helper.ShowAchevs(success => done = success);
		Assert.False(done);
	}

	[Fact]
	public void TheFpsLabelShowsTheFrameTime()
	{
		Scene scene = Game.Start();
		scene.Wait(2);
		// A frame time of 1/60 s gives 16.7 ms, shown as the only label.
		Assert.Equal(new[] { "16.7 ms (60 fps)" }, GUI.labels);
	}
}
