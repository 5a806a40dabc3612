// Unity's part: builds in code what the game's scene holds, and feeds frames, touches, tilt and clicks.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Spine.Unity;
using VoxelBusters.NativePlugins;
using Branovia.BitcoinDealer.Library.Common;

/// <summary>
/// Builds the scene and keeps the parts that the input methods drive and the read-back methods
/// report on: the GameControll, the character, the shop, the coin and every button that Click may
/// press.
/// </summary>
public class Scene
{
	/// <summary>
	/// This is one frame at 60 frames a second, and every input method advances time in steps of
	/// this size.
	/// </summary>
	public const float FrameTime = 1f / 60;
	public GameControll game;
	public PersControll pers;
	public ShopScr shop;
	public Coin coin;
	public readonly List<Button> buttons = new List<Button>();

	public static Scene Build()
	{
		// Host.Clear sends OnDisable to the previous scene's live behaviours, drops them and sets
		// Time.time back to 0, so a rebuilt scene starts with a fresh clock and frame loop.
		Host.Clear();
		var scene = new Scene();
		scene.Create();
		return scene;
	}

	void Create()
	{
		// This is set before the camera's components exist, because adding a behaviour already
		// sends it Awake and OnEnable, so anything those read from the billing settings is in
		// place.
		NPSettings.Billing.Products = new[] { new BillingProduct { ProductIdentifier = GD.noAdsProductId } };
		var cam = new GameObject("Main Camera", typeof(Camera), typeof(ShowScreenSize), typeof(SaveGameScr), typeof(ServicesHelper),
			typeof(BillingManager), typeof(Audio), typeof(GameControll), typeof(MoveCamera), typeof(FPSDisplay));
		cam.transform.position = new Vector3(0, 0, -10);
		// This is taken before CreatePers and CreateUI run, because both store the character and
		// the UI objects on this GameControll.
		game = cam.GetComponent<GameControll>();
		// Audio.PlaySnd indexes this array directly, so sound numbers must be 0 to 30.
		var sounds = new AudioSource[31];
		for (int i = 0; i < sounds.Length; i++) {
			sounds[i] = cam.AddComponent<AudioSource>();
		}
		cam.GetComponent<Audio>().sounds = sounds;

		CreatePers();
		var moveCamera = cam.GetComponent<MoveCamera>();
		moveCamera.pers = pers;
		moveCamera.currentFon = 1;
		moveCamera.trapFonNum = 12;
		moveCamera.trapFonDisY = 40;
		// The trap sprite sits at y -4000 and is 400 tall, so it spans -4200 to -3800. MoveCamera
		// snaps it shut while the character's bottom lies between -4200 and -3800 - 40 = -3840,
		// and trapFonNum 12 makes it close from both sides.
		moveCamera.trapFon = SpriteObject("trap", 0, -4000, 200, 400).transform;
		game.drops = new DropScr[3];
		for (int i = 0; i < 3; i++) {
			// The drops lie 6000 apart below the start, at y -2000, -8000 and -14000.
			game.drops[i] = SpriteObject("drop", 0, -2000 - 6000 * i, 100, 100).AddComponent<DropScr>();
			game.drops[i].addHp = 0.2f;
		}
		coin = new GameObject("coin", typeof(Animator), typeof(Coin)).GetComponent<Coin>();
		game.coin = coin;
		game.endPers = new GameObject("endPers", typeof(SkeletonAnimation)).GetComponent<SkeletonAnimation>();
		CreateUI();
	}

	void CreatePers()
	{
		var obj = new GameObject("pers", typeof(SkeletonAnimation), typeof(AudioSource), typeof(PersControll));
		Child(new GameObject("center"), obj).localPosition = new Vector3(0, 50);
		Child(new GameObject("drops", typeof(ParticleSystem)), obj).localPosition = new Vector3(0, -20);
		pers = obj.GetComponent<PersControll>();
		game.pers = pers;
		pers.startDesk = new GameObject("desk");
		pers.startCloud = new GameObject("cloud");
		//balance
		pers.startPosY = 100;
		pers.persBaseTargetSpeed = 600;
		pers.persBaseSpeedUpPerCU = 20;
		pers.persAccelY = 3;
		pers.persAccelY_2 = 2;
		pers.accelTimer = 1.5f;
		pers.accelSpeedChangeY = 300;
		pers.accelSCYProportional = true;
		pers.persAccelDistance = 100;
		pers.fonBordersChangeSpeed = 1000;
		pers.persMaxAreaTrapDamagePercent = 0.5f;
		pers.persHPDamagePerCU = 10;
		pers.persHPDamageWallAccel = 3;
		pers.minPersScaleSize = 0.5f;
		pers.maxPersCollisionAnimScale = 0.8f;
		pers.basePersRotationMax = 20;
		pers.persRotationSpeed = 60;
		pers.minMovementY = 50;
		pers.persSpeedX = 5;
		pers.acclerationControlSpeed = 1000;
		pers.persStartSpeed = 100;
		// There is one entry per character, in the same order as GD.persAnimNames (blue, green,
		// red).
		pers.persTypesProps.persParams = new[] {
			new PersControll.PersParams { persName = "blue", hpLoss = 1, hpFricLoss = 1 },
			new PersControll.PersParams { persName = "green", hpLoss = 0.8f, hpFricLoss = 0.7f, hpSpeedChange = 0.1f, persAccelTimer = 0.2f, trapHpDamage = 0.2f },
			new PersControll.PersParams { persName = "red", hpLoss = 0.6f, hpFricLoss = 0.5f, hpSpeedChange = 0.2f, persAccelTimer = 0.5f, trapHpDamage = 0.5f, trapCantKill = 1 }
		};
	}

	void CreateUI()
	{
		var canvas = new GameObject("Canvas", typeof(RectTransform));
		canvas.transform.position = new Vector3(GD.sW / 2, GD.sH / 2);
		// The canvas is centred on the screen and scaled by GD.coefW, so UI sizes below are in
		// design units. Multiplying by coefW gives screen pixels, as Drag does.
		canvas.transform.localScale = new Vector3(GD.coefW, GD.coefW, 1);
		string[] names = { "menu", "end", "endTitle", "gold", "hp", "points", "record", "banner", "helpBrake", "helpSpeedUp", "helpSwipe", "helpTilt" };
		int[] texts = { 2, 3, 4, 5, 6 };
		var ui = new GameObject[29];
		for (int i = 0; i < ui.Length; i++) {
			// Indices 0 to 11 take the names list and 28 is the HUD. Indices 12 to 27 get
			// generated names such as "ui_15".
			ui[i] = UI(i < names.Length ? names[i] : i == 28 ? "hud" : "ui_" + i, canvas);
		}
		// Only indices 2 to 6 carry a text, and Text and State read exactly these.
		foreach (int i in texts) {
			ui[i].AddComponent<TextMeshProUGUI>();
		}
		// These objects are parented so that hiding the end screen also hides its title, and
		// hiding the HUD hides HP and points, through activeInHierarchy.
		Child(ui[2], ui[1]);
		Child(ui[4], ui[28]);
		Child(ui[5], ui[28]);
		game.uiObjects = ui;
		// Two buttons are named "play". Click takes the first one that is enabled and active in
		// the hierarchy, so it picks the menu's button whenever the menu is shown and the end
		// screen's button only while the menu is hidden.
		Btn("play", ui[0], game.StartGame);
		Btn("achievements", ui[0], game.ShowAchievements);
		Btn("leaderboard", ui[0], game.ShowLeaderboard);
		Btn("play", ui[1], game.StartGame);
		Btn("continue", ui[1], game.ResumeGame);
		// The end screen, the four hints (8 to 11, which Hint scans) and the HUD start hidden.
		foreach (int i in new[] { 1, 8, 9, 10, 11, 28 }) {
			ui[i].SetActive(false);
		}

		//settings
		var prop = UI("settings", canvas).AddComponent<PropScr>();
		game.prop = prop;
		prop.objSprites = Sprites("", 10);
		string[] spriteNames = { "-", "-", "english", "russian", "sound_on", "sound_off", "ads_on", "ads_off", "tilt", "swipes" };
		for (int i = 0; i < 10; i++) {
			prop.objSprites[i].name = spriteNames[i];
		}
		prop.objProp = new GameObject[7];
		prop.objProp[0] = UI("prop_0", prop.gameObject);
		prop.objProp[1] = UI("title", prop.gameObject);
		prop.objProp[1].AddComponent<TextMeshProUGUI>();
		// The number passed to ChangeProp is the button's own slot in objProp.
		prop.objProp[2] = Btn("sound", prop.gameObject, () => game.ChangeProp(2)).gameObject;
		prop.objProp[3] = Btn("language", prop.gameObject, () => game.ChangeProp(3)).gameObject;
		prop.objProp[4] = UI("prop_4", prop.gameObject);
		prop.objProp[5] = Btn("accel", prop.gameObject, () => game.ChangeProp(5)).gameObject;
		prop.objProp[6] = Btn("noads", prop.gameObject, () => game.GetComponent<BillingManager>().MakePurchase(GD.noAdsProductId)).gameObject;

		//shop
		var shopObj = UI("shop", canvas);
		// The width is divided by coefW because the canvas is scaled by it, so the shop spans the
		// full screen width.
		shopObj.GetComponent<RectTransform>().sizeDelta = new Vector2(GD.sW / GD.coefW, 600);
		var scroll = shopObj.AddComponent<ScrollRect>();
		shop = shopObj.AddComponent<ShopScr>();
		game.shop = shop;
		shop.itemCont = UI("content", shopObj);
		scroll.content = shop.itemCont.GetComponent<RectTransform>();
		shop.itemPref = UI("itemPref", shopObj);
		shop.itemPref.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 400);
		shop.itemPref.SetActive(false);
		shop.persPics = Sprites("pers", GD.persOrder.Length);
		shop.bonusPics = Sprites("bonus", GD.persOrder.Length);
		// There is one item per character, and its children are added in the order pic, bonus,
		// price. ShopItem relies on this order to read the price as child 2.
		for (int i = 0; i < GD.persOrder.Length; i++) {
			var item = UI("item_" + i, shop.itemCont);
			item.AddComponent<ItemScr>();
			UI("pic", item).AddComponent<Image>();
			UI("bonus", item).AddComponent<Image>();
			UI("price", item).AddComponent<TextMeshProUGUI>();
		}
		shop.lArrow = Btn("left", shopObj, shop.MoveLeft).gameObject;
		shop.rArrow = Btn("right", shopObj, shop.MoveRight).gameObject;
		shop.backBut = UI("back", shopObj);
		UI("text", shop.backBut).AddComponent<TextMeshProUGUI>();
	}

	static Transform Child(GameObject obj, GameObject parent)
	{
		obj.transform.parent = parent.transform;
		return obj.transform;
	}

	static GameObject UI(string name, GameObject parent)
	{
		var obj = new GameObject(name, typeof(RectTransform));
		Child(obj, parent);
		return obj;
	}

	/// <summary>
	/// Each button gets an Image and is recorded in buttons, which is the only list Click searches.
	/// </summary>
	Button Btn(string name, GameObject parent, UnityAction action)
	{
		var obj = UI(name, parent);
		obj.AddComponent<Image>();
		var button = obj.AddComponent<Button>();
		button.onClick.AddListener(action);
		buttons.Add(button);
		return button;
	}

	static Sprite[] Sprites(string name, int count)
	{
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++) {
			sprites[i] = new Sprite { name = name + "_" + i, bounds = new Bounds(Vector3.zero, new Vector3(100, 100)) };
		}
		return sprites;
	}

	static GameObject SpriteObject(string name, float x, float y, float width, float height)
	{
		var obj = new GameObject(name, typeof(SpriteRenderer));
		obj.transform.position = new Vector3(x, y);
		obj.GetComponent<SpriteRenderer>().sprite = new Sprite { name = name, bounds = new Bounds(Vector3.zero, new Vector3(width, height)) };
		return obj;
	}

	// Runs the frames; a coin lands 1 s after it starts flying, as Unity's event at the end of flyAnim does.
	public void Wait(float seconds)
	{
		// The frame count is rounded up after taking off 0.001, so float error can't add a frame.
		// Wait(1) gives ceil(59.999) = 60 frames, and Wait(FrameTime) gives exactly one.
		for (int i = 0; i < Mathf.CeilToInt(seconds / FrameTime - 0.001f); i++) {
			Host.Frame(FrameTime);
			// This is checked after every frame, so the coin lands on the first frame that ends
			// with its Animator time at 1 or more.
			if (coin.fly && coin.anim.time >= 1) {
				coin.EndFly();
			}
		}
	}

	// False when the button isn't there or can't be clicked (hidden or disabled).
	public bool Click(string name)
	{
		// A button under a hidden panel is not found even if its own object is active, because the
		// check uses activeInHierarchy.
		Button button = buttons.Find(b => b.gameObject.name == name && b.enabled && b.gameObject.activeInHierarchy);
		if (button == null) {
			return false;
		}
		button.onClick.Invoke();
		// One frame runs so the click's effects pass through Update before the caller reads state.
		Wait(FrameTime);
		return true;
	}

	// A finger moves dx, dy pixels over a few frames and lifts.
	public void Swipe(float dx, float dy)
	{
		var start = new Vector2(GD.sW / 2, GD.sH / 2);
		for (int i = 0; i <= 6; i++) {
			// The touch runs over seven frames: Began at the centre, Moved through fifths of the
			// way, then Ended at the full offset. For example, dx 100 gives x offsets 0, 20, 40,
			// 60, 80, 100, 100.
			var phase = i == 0 ? TouchPhase.Began : i == 6 ? TouchPhase.Ended : TouchPhase.Moved;
			float part = System.Math.Min(i, 5) / 5f;
			Input.touches = new[] { new Touch { phase = phase, position = new Vector2(start.x + dx * part, start.y + dy * part) } };
			Wait(FrameTime);
		}
		// The touches are cleared after the last frame, so the next frame sees no finger.
		Input.touches = new Touch[0];
	}

	public void Tilt(float x)
	{
		// The tilt stays in Input.acceleration after this frame until it is set again.
		Input.acceleration = new Vector3(x, 0, 0);
		Wait(FrameTime);
	}

	// Drags the shop list dx pixels and lets go.
	public void Drag(float dx)
	{
		var scroll = shop.GetComponent<ScrollRect>();
		// Range is the scrollable distance in screen pixels. For example, content 1200 wide in a
		// 720-wide shop with coefW 1 gives 480, so Drag(240) lowers the normalized position by 0.1
		// per step and 0.5 in all.
		float range = (scroll.content.sizeDelta.x - shop.GetComponent<RectTransform>().sizeDelta.x) * GD.coefW;
		for (int i = 0; i < 5; i++) {
			scroll.horizontalNormalizedPosition -= dx / 5 / range;
			Wait(FrameTime);
		}
		// After the drag, the list snaps to the closest item and then runs one more frame.
		shop.MoveToClosestItem();
		Wait(FrameTime);
	}

	public string Text(int ui) => game.uiObjects[ui].GetComponent<TextMeshProUGUI>().text;

	public string Hint()
	{
		// Returns the first shown hint in the order brake, speed-up, swipe, tilt, or "-" when none
		// is shown. activeSelf ignores the parents.
		for (int i = 8; i < 12; i++) {
			if (game.uiObjects[i].activeSelf) {
				return game.uiObjects[i].name;
			}
		}
		return "-";
	}

	// The item nearest the middle of the shop, with its price.
	public string ShopItem()
	{
		// Maps the normalized position to the nearest index, with halves going down. With three
		// items, 0.5 gives ceil(0.5) = 1, 0.25 gives ceil(0) = 0 and 0.26 gives 1.
		int item = Mathf.CeilToInt(shop.GetComponent<ScrollRect>().horizontalNormalizedPosition * (shop.itemCont.transform.childCount - 1) - 0.5f);
		// An index outside the list is returned bare, such as "-1". Otherwise it is returned as
		// index, colon and price text.
		return item < 0 || item >= shop.itemCont.transform.childCount ? item.ToString() : item + ":" + shop.itemCont.transform.GetChild(item).GetChild(2).GetComponent<TextMeshProUGUI>().text;
	}

	public string Settings()
	{
		GameObject[] props = game.prop.objProp;
		// Joins the title text with the sprite names on the sound, language, accel and no-ads
		// images, separated by slashes.
		return props[1].GetComponent<TextMeshProUGUI>().text + "/" + props[2].GetComponent<Image>().sprite.name + "/" + props[3].GetComponent<Image>().sprite.name
			+ "/" + props[5].GetComponent<Image>().sprite.name + "/" + props[6].GetComponent<Image>().sprite.name;
	}

	/// <summary>
	/// The end screen wins over the HUD and reads "end:" plus its title, such as "end:Trapped!".
	/// </summary>
	public string Screen() => game.uiObjects[1].activeSelf ? "end:" + Text(2) : game.uiObjects[28].activeSelf ? "run" : "menu";

	/// <summary>
	/// The screen comes first through placeholder 14. The fps field is the GUI labels of the last
	/// frame, which Host.Frame clears at the start of each frame.
	/// </summary>
	public string State() => string.Format("{14} t={0:0.00} x={1:0} y={2:0} speed={3:0} hp={4} anim={5} hint={6} points={7} record={8} gold={9} ads={10} item={11} settings={12} fps=\"{13}\"",
		Time.time, pers.transform.position.x, pers.transform.position.y, pers.persCurrentSpeed, Text(4), pers.persAnimState, Hint(),
		Text(5), Text(6), Text(3), game.uiObjects[7].activeSelf ? "on" : "off", ShopItem(), Settings(), string.Join(" ", GUI.labels), Screen());
}
