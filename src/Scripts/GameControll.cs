/*
 * Runs the game's session loop. Start loads saved progress, signs in to game services, restores
 * purchases and sets up the shop and settings. StartGame resets drops, counters and hints and
 * shows the HUD. Each Update then moves the character, hides drops marked as taken, and turns fall
 * distance into points, gold and speed while draining HP. EndGame stops the run, keeps a new
 * record and starts the coin flight. Progress lives in GD's static fields and is written through
 * SaveGameScr after each change.
 */
using UnityEngine;
using Spine.Unity;
using TMPro;
using Branovia.BitcoinDealer.Library.Common;

public class GameControll : MonoBehaviour
{
	public bool helpPause;//a hint pauses the run
	public SaveGameScr save;
	//0 menu, 1 end screen, 2 its title, 3 gold, 4 HP, 5 points, 6 record, 7 ad banner, 8-11 hints (brake, speed up, swipe, tilt), 28 the run's HUD
	public GameObject[] uiObjects;
	public PersControll pers;
	public ShopScr shop;
	public PropScr prop;
	public Coin coin;
	public DropScr[] drops;
	public SkeletonAnimation endPers;//the end screen's character
	private ServicesHelper services;
	private bool inGame;//a run goes on
	private float stageDis;//fall in the current stage
	private long points;//stages of the run
	private long gold;//gold earned and not yet added

	void Start()
	{
		save = GetComponent<SaveGameScr>();
		services = GetComponent<ServicesHelper>();
		save.LoadGame("pref");
		services.OnSignInChanged += SignInChanged;
		services.SignInServices(success => print("signIn " + success));
		GetComponent<BillingManager>().RestoreCompletedTransactions();
		shop.CreateShop(GD.coefW);
		shop.ReloadShopTexts();
		prop.ReloadProp();
		SetText(3, GD.goldSumm);
		SetText(6, GD.pointsRec);
		// The ad banner shows only while ads are on. ChangeUseBanner turns them off and hides it.
		uiObjects[7].SetActive(GD.addOff == 0);
		pers.StartPers(this);
	}

	void SignInChanged(bool signed)
	{
		// Each successful sign-in sends the saved record to the leaderboard.
		if (signed) {
			services.SendScore(GD.leaderboardId, GD.pointsRec);
		}
	}

	public void StartGame()
	{
		pers.StartPers(this);
		pers.sAnim.timeScale = 1;
		foreach (DropScr drop in drops) {
			drop.taked = false;
			drop.gameObject.SetActive(true);
		}
		points = 0;
		gold = 0;
		stageDis = 0;
		SetText(5, points);
		for (int i = 0; i < 4; i++) {
			ActiveHelp(false, i);
		}
		uiObjects[28].SetActive(true);
		uiObjects[0].SetActive(false);
		uiObjects[1].SetActive(false);
		inGame = true;
	}

	void Update()
	{
		shop.UpdateShop();
		if (!inGame) {
			return;
		}
		pers.PersUpdate();
		foreach (DropScr drop in drops) {
			if (!drop.taked) {
				drop.CheackCollision(pers);
				if (drop.taked) {
					drop.gameObject.SetActive(false);
				}
			}
		}
		// No distance is scored and no HP drains while the character is stopped or dead, or while
		// a pausing hint is up.
		if (pers.persCurrentSpeed > 0 && !pers.persDeath && !helpPause) {
			//a stage is one screen height of fall
			stageDis += pers.persCurrentSpeed * Time.deltaTime;
			// With scH 1280 and a speed of 640, stageDis grows by 640 a second, so a stage scores
			// every two seconds. Subtracting keeps the overshoot for the next stage, and at most
			// one stage scores per frame.
			if (stageDis >= GD.scH) {
				stageDis -= GD.scH;
				points++;
				gold++;
				// Each stage raises the base target speed, which also speeds up the HP drain that
				// scales with it.
				pers.persBaseTargetSpeed += pers.persBaseSpeedUpPerCU;
				SetText(5, points);
			}
			//persHPDamagePerCU a stage at base speed
			pers.PersChangeHP(-pers.persHPDamagePerCU * pers.persBaseTargetSpeed / GD.scH * Time.deltaTime * pers.curPersParam.hpLoss * pers.curPersHPDWallAccel);
		}
	}

	public void EndGame(string anim, int type)
	{
		inGame = false;
		uiObjects[1].SetActive(true);
		SetText(2, GD.someTexts[type]);
		endPers.AnimationState.SetAnimation(0, anim, true);
		// Only a run that beats the record updates and reports it.
		if (points > GD.pointsRec) {
			GD.pointsRec = points;
			SetText(6, GD.pointsRec);
			services.SendScore(GD.leaderboardId, GD.pointsRec);
		}
		coin.StartCoinFly(this);
		save.SaveGame();
	}

	public void CoinFlyEnd()
	{
		// Run gold reaches the saved total only here, so gold earned in a run is not added to the
		// total until this is called.
		GD.goldSumm += gold;
		gold = 0;
		SetText(3, GD.goldSumm);
		save.SaveGame();
	}

	public void ResumeGame()
	{
		pers.ResumePers();
		uiObjects[1].SetActive(false);
		uiObjects[28].SetActive(true);
		inGame = true;
	}

	public void ActiveHelp(bool active, int num)
	{
		uiObjects[8 + num].SetActive(active);
		// Hints 0 to 2 pause the run through helpPause. Hint 3, tilt, shows without pausing.
		if (num < 3) {
			helpPause = active;
		}
	}

	public void ChangeAchieveData(int[] nums, int value, bool complete)
	{
		foreach (int num in nums) {
			// Adds value to each listed achievement's counter, marks it done when complete is set,
			// and reports the running total under achieve_N.
			GD.achieveData[num] += value;
			if (complete) {
				GD.achieveComplete[num] = 1;
			}
			services.SendAchiev("achieve_" + num, GD.achieveData[num]);
		}
		save.SaveGame();
	}

	public void ChangePersHPText(float hp)
	{
		// HP shows rounded up, so 0.2 displays as 1.
		SetText(4, Mathf.CeilToInt(hp));
	}

	public void ChangeUseBanner()
	{
		GD.addOff = 1;
		uiObjects[7].SetActive(false);
		save.SaveGame();
		prop.ReloadProp();
	}

	//settings buttons: 2 sound, 3 language, 5 accelerometer
	public void ChangeProp(int num)
	{
		switch (num) {
		case 2:
			// Sound and music share one toggle: 1 - x flips between 0 and 1, and sndOff copies
			// musOff.
			GD.musOff = 1 - GD.musOff;
			GD.sndOff = GD.musOff;
			break;
		case 3:
			GD.curLang = 1 - GD.curLang;
			shop.ReloadShopTexts();
			break;
		case 5:
			GD.accelOff = 1 - GD.accelOff;
			break;
		}
		save.SaveGame();
		prop.ReloadProp();
	}

	public void ShowAchievements()
	{
		services.ShowAchevs(success => print("ShowAchievements " + success));
	}

	public void ShowLeaderboard()
	{
		services.ShowLeaderbord(GD.leaderboardId, success => print("ShowLeaderboard " + success));
	}

	void SetText(int num, object value)
	{
		uiObjects[num].GetComponent<TextMeshProUGUI>().text = value.ToString();
	}
}
