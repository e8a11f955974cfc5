// The `mainmenu` scene as the editor holds it: the controllers that live on across scenes (application, online
// settings, menu sounds), the data controller, the menu camera over the garage, the plate camera, and a canvas with the
// top bar, the play-now screen, the garage, level and mode menus, and the panels that start closed. Buttons are wired
// to the scripts' handlers; plain references are left to Build.WireAll.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class MenuScene
{
	public static void build()
	{
		ApplicationController app = Build.Script<ApplicationController>("ApplicationController");
		app.cars = Cars.List();
		GameObject analytics = new GameObject("GAv3");
		analytics.AddComponent<GoogleAnalyticsV3>();
		app.analyticsPrefab = EngineHost.Asset(analytics);
		Build.Script<DataController>("DataController");
		SettingsData settings = JsonConvert.DeserializeObject<SettingsData>(Resources.Load<TextAsset>("settings").text);
		Build.Script<OnlineSettings>("OnlineSettings").settings = settings;
		MenuSoundController sound = Build.Script<MenuSoundController>("MenuSoundController");
		sound.menuMusicSource = Music(sound.transform, "menu_music");
		sound.miniGameMusicSource = Music(sound.transform, "minigame_music");
		sound.pool = new[] { Pool(AudioType.UI_CLICK, 0.05f, "click_1", "click_2"), Pool(AudioType.UI_POPUP, 0.1f, "popup"), Pool(AudioType.COIN_COUNTING, 0.5f, "coin_counting") };

		// The garage: the car stands in the container, the menu camera orbits the target.
		Transform garage3D = Build.Node("Garage3D").transform;
		Transform carContainer = Build.Node("CarContainer", garage3D).transform;
		Transform target = Build.Node("CameraTarget", garage3D).transform;
		target.localPosition = new Vector3(2.6f, 0.5f, 0.5f);
		GameObject cameraGO = Build.Node("MenuCamera");
		cameraGO.tag = "MainCamera";
		cameraGO.transform.rotation = Quaternion.Euler(2.33f, 327f, 0f);
		cameraGO.AddComponent<Camera>();
		cameraGO.AddComponent<SunShafts>();
		GarageCameraController orbit = Build.Add<GarageCameraController>(cameraGO);
		orbit.target = target;
		orbit.distance = orbit.targetDistance = 2.48f;
		orbit.minDistance = 3f;
		orbit.maxDistance = 8f;
		orbit.cursorSpeed = new Vector3(1f, 1f, 1f);
		orbit.dampening = new Vector2(4f, 4f);
		GameObject plateGO = Build.Node("PlateCamera");
		PlateRenderer plate = Build.Add<PlateRenderer>(plateGO);
		plate.plateCamera = plateGO.AddComponent<Camera>();
		plate.plateCamera.enabled = false;
		plate.euGO = Build.Node("EU", plateGO.transform);
		plate.textMesh = Build.Node("Text", plateGO.transform).AddComponent<TextMesh>();
		plate.countryTextMesh = Build.Node("Country", plateGO.transform).AddComponent<TextMesh>();
		plate.euMembers = new List<string> { "AT", "BE", "BG", "CY", "CZ", "DE", "DK", "EE", "ES", "FI", "FR", "GR", "HR", "HU", "IE", "IT", "LT", "LU", "LV", "MT", "NL", "PL", "PT", "RO", "SE", "SI", "SK" };

		Transform canvas = Build.Ui("Canvas").transform;
		// Top bar: coins, store icons, sign-in (the container's button and user info, shown by both scripts).
		SharedMenusController shared = Build.Script<SharedMenusController>("SharedMenus", canvas);
		Transform bar = (shared.containerGO = Build.Ui("TopBar", shared.transform)).transform;
		shared.coinsLabel = Build.Label(bar, "Coins", "0");
		shared.storeOpenIcon = Build.Button(bar, "Store", shared.buttonStoreClicked).gameObject;
		shared.storeCloseIcon = Build.Button(bar, "Close Store", () => StoreController.instance.hide(), false).gameObject;
		SigninContainer signin = Build.Script<SigninContainer>("SignIn", bar);
		shared.signInContainer = signin.gameObject;
		shared.signinButtonGO = signin.signinButtonGO = Build.Button(signin.transform, ScriptLocalization.signin, signin.buttonSigninClicked).gameObject;
		shared.userInfoGO = signin.userInfoGO = Build.Ui("UserInfo", signin.transform);
		shared.usernameLabel = signin.usernameLabel = Build.Label(signin.userInfoGO.transform, "Name", "");
		shared.userPicture = signin.userPicture = Build.Ui("Picture", signin.userInfoGO.transform).AddComponent<RawImage>();
		shared.centerBG = Build.Ui("CenterBG", shared.transform, false);
		shared.miniGameBG = Build.Ui("MiniGameBG", shared.transform, false);

		// The play-now screen.
		MenuController menu = Build.Script<MenuController>("MainMenu", canvas);
		menu.logoGO = Build.Ui("Logo", menu.transform);
		menu.logoGroup = menu.logoGO.AddComponent<CanvasGroup>();
		menu.logoRect = (RectTransform)menu.logoGO.transform;
		menu.logoRect.anchoredPosition = new Vector2(0f, 80f);
		Build.Label(menu.logoGO.transform, "Title", "The Game");
		Transform playNow = (menu.containerGO = Build.Ui("PlayNow", menu.transform)).transform;
		Build.Button(playNow, ScriptLocalization.playnow, menu.buttonPlaynowClicked);
		Build.Button(playNow, ScriptLocalization.settings, menu.buttonSettingsClicked);
		Build.Button(playNow, "High Scores", menu.buttonHighScoresClicked);
		Build.Button(playNow, "Achievements", menu.buttonAchievementsClicked);
		menu.questsIcon = Icon(Build.Button(playNow, ScriptLocalization.featureQuestsTitle, menu.buttonQuestsClicked));
		Button bonusGame = Build.Button(playNow, ScriptLocalization.bonus_game, menu.buttonBonusGameClicked);
		menu.freeTicketGO = Build.Label(bonusGame.transform, "FreeTicket", ScriptLocalization.freeticket).gameObject;
		Button rate = Build.Button(playNow, ScriptLocalization.rateus, menu.buttonRateUsClicked);
		menu.rateIconGO = rate.gameObject;
		menu.rateIconCoinsLabel = Build.Label(rate.transform, "Coins", "");
		Button plusOne = Build.Button(playNow, "+1", menu.buttonPlusOneClicked, false);
		menu.plusOneIconGO = plusOne.gameObject;
		menu.plusOneIconCoinsLabel = Build.Label(plusOne.transform, "Coins", "");
		Build.Button(playNow, ScriptLocalization.likeus, menu.buttonLikeUsClicked);
		Button freeCar = Build.Button(menu.transform, ScriptLocalization.freecar, menu.buttonFreeCarClicked);
		menu.freeCarIconGO = freeCar.gameObject;
		menu.freeCarIcon = Icon(freeCar);
		Button dailyBonus = Build.Button(menu.transform, ScriptLocalization.daily_bonus, menu.buttonDailyBonusClicked);
		menu.dailyBonusIconGO = dailyBonus.gameObject;
		menu.dailyBonusIcon = Icon(dailyBonus);
		menu.starterPackIconGO = Build.Button(menu.transform, "Starter Pack", menu.buttonStarterPackClicked, false).gameObject;

		// Garage (car select) and its picture mode.
		GarageController garage = Build.Script<GarageController>("Garage", canvas);
		garage.carContainer = carContainer;
		Transform garageUI = (garage.containerGO = Build.Ui("Container", garage.transform, false)).transform;
		Build.Label(garageUI, "Title", ScriptLocalization.garage);
		Build.Button(garageUI, ScriptLocalization.back, menu.buttonGarageBackClicked);
		Build.Button(garageUI, "Select", garage.buttonSelectClicked);
		Build.Button(garageUI, "Customize", garage.buttonBottomMenuClicked);
		Build.Button(garageUI, "Photo", () => ShareController.instance.buttonPictureClicked());
		Build.Button(garageUI, "Previous", garage.buttonPreviousClicked);
		Build.Button(garageUI, ScriptLocalization.next, garage.buttonNextClicked);
		garage.carNameLabel = Build.Label(garageUI, "Name", "");
		garage.priceLabel = Build.Label(garageUI, "Price", "");
		garage.buyButtonGO = Build.Button(garageUI, ScriptLocalization.buy, garage.buttonBuyClicked).gameObject;
		garage.ownedGO = Build.Label(garageUI, "Owned", "Owned").gameObject;
		Transform stats = Build.Ui("Stats", garageUI).transform;
		garage.maxSpeedLabel = Build.Label(stats, "MaxSpeed", "");
		garage.accelerationLabel = Build.Label(stats, "Acceleration", "");
		garage.handlingLabel = Build.Label(stats, "Handling", "");
		garage.brakingLabel = Build.Label(stats, "Braking", "");
		Transform upgrades = (garage.upgradesGO = Build.Ui("Upgrades", garageUI)).transform;
		garage.upgradeMaxSpeedPriceLabel = PriceOf(Build.Button(upgrades, "Upgrade " + ScriptLocalization.maxspeed, garage.buttonUpgradeMaxSpeedClicked));
		garage.upgradeAccelerationPriceLabel = PriceOf(Build.Button(upgrades, "Upgrade " + ScriptLocalization.acceleration, garage.buttonUpgradeAccelerationClicked));
		garage.upgradeHandlingPriceLabel = PriceOf(Build.Button(upgrades, "Upgrade " + ScriptLocalization.handling, garage.buttonUpgradeHandlingClicked));
		garage.upgradeBrakingPriceLabel = PriceOf(Build.Button(upgrades, "Upgrade " + ScriptLocalization.braking, garage.buttonUpgradeBrakingClicked));
		Transform bottomMenu = (garage.bottomMenuGO = Build.Ui("BottomMenu", garageUI, false)).transform;
		garage.colorPriceLabels = Slots(bottomMenu, "Color", 4, garage.buttonColorClicked);
		garage.decalPriceLabels = Slots(bottomMenu, "Decal", 3, garage.buttonDecalClicked);
		garage.tirePriceLabels = Slots(bottomMenu, "Tire", 3, garage.buttonTireClicked);
		ShareController share = Build.Script<ShareController>("Share", canvas);
		Transform shareUI = (share.containerGO = Build.Ui("Container", share.transform, false)).transform;
		share.text = Build.Label(shareUI, "Text", ScriptLocalization.addtext);
		GameObject shareButtons = Build.Ui("Buttons", shareUI);
		Build.Button(shareButtons.transform, "Share", share.buttonPictureShareClicked);
		Build.Button(shareButtons.transform, "Close", share.buttonPictureCloseClicked);
		GameObject watermark = Build.Ui("Watermark", shareUI, false);
		Build.Label(watermark.transform, "Label", "The Game");
		share.hideObjects = new[] { shareButtons };
		share.displayObjects = new[] { watermark };

		// Level and mode select.
		LevelMenuController levels = Build.Script<LevelMenuController>("LevelSelect", canvas);
		Transform levelUI = (levels.container = Build.Ui("Container", levels.transform, false)).transform;
		Build.Label(levelUI, "Title", ScriptLocalization.selectmap);
		levels.levels = new List<LevelItem>();
		foreach (string id in new[] { "village", "desert", "city", "winter" })
		{
			Button level = Build.Button(levelUI, ScriptLocalization.Get(id), () => levels.buttonLevelClicked(id));
			levels.levels.Add(new LevelItem { id = id, lockGO = Build.Label(level.transform, "Lock", "Locked").gameObject });
		}
		Build.Button(levelUI, ScriptLocalization.back, levels.buttonBackClicked);
		ModeSelectController modes = Build.Script<ModeSelectController>("ModeSelect", canvas);
		Transform modeUI = (modes.container = Build.Ui("Container", modes.transform, false)).transform;
		Build.Label(modeUI, "Title", ScriptLocalization.selectgamemode);
		Build.Button(modeUI, ScriptLocalization.oneway, modes.buttonOneWayClicked);
		Build.Button(modeUI, ScriptLocalization.twoway, modes.buttonTwoWayClicked);
		Build.Button(modeUI, ScriptLocalization.timeattack, modes.buttonTimeAttackClicked);
		Build.Button(modeUI, ScriptLocalization.freeride, modes.buttonFreeRideClicked);
		Build.Button(modeUI, ScriptLocalization.back, modes.buttonBackClicked);
		MiniGameController mini = Build.Script<MiniGameController>("BonusGame", canvas);
		Transform miniUI = (mini.container = Build.Ui("Container", mini.transform, false)).transform;
		Build.Label(miniUI, "Title", ScriptLocalization.bonus_game);
		mini.ticketLabel = Build.Label(miniUI, "Tickets", "");
		Build.Button(miniUI, ScriptLocalization.spin, mini.buttonSpinClicked);
		mini.prizes = new[] { new MiniGamePrize { coins = 500 }, new MiniGamePrize { coins = 1000 }, new MiniGamePrize { coins = 2500 }, new MiniGamePrize { tickets = 1 }, new MiniGamePrize { tickets = 2 } };
		Transform prizes = Build.Ui("Prizes", miniUI).transform;
		foreach (MiniGamePrize prize in mini.prizes)
		{
			Build.Label(prizes, "Prize", prize.coins > 0 ? string.Format(ScriptLocalization.bonus_coin, prize.coins) : string.Format(ScriptLocalization.bonus_ticket, prize.tickets));
		}
		Build.Button(miniUI, ScriptLocalization.back, mini.buttonBackClicked);

		// Store: the paid tab's coin packs (the settings' ids; labels come from the settings), the free tab's offers.
		StoreController store = Build.Script<StoreController>("Store", canvas);
		Transform storeUI = (store.storeGO = Build.Ui("Container", store.transform, false)).transform;
		Button paidTab = Build.Button(storeUI, ScriptLocalization.paidcoins, store.tabPaidClicked);
		store.paidTabButtonLabel = LabelOf(paidTab);
		store.paidTabButtonHighlight = Build.Ui("Highlight", paidTab.transform).AddComponent<Image>();
		Button freeTab = Build.Button(storeUI, ScriptLocalization.freecoins, store.tabFreeClicked);
		store.freeTabButtonLabel = LabelOf(freeTab);
		store.freeTabButtonHighlight = Build.Ui("Highlight", freeTab.transform).AddComponent<Image>();
		store.freeTabButtonHighlight.enabled = false;
		Transform paid = (store.paidTabGO = Build.Ui("Paid", storeUI)).transform;
		store.coinPacks = settings.coinPacks.ConvertAll(data => Pack(paid, store, data.id)).ToArray();
		Transform free = (store.freeTabGO = Build.Ui("Free", storeUI, false)).transform;
		store.offerFacebook = Offer(free, "Facebook", ScriptLocalization.followpage, settings.offerFacebookCoins, ScriptLocalization.likeus, store.buttonOfferFacebookClicked);
		store.offerGooglePlus = Offer(free, "GooglePlus", ScriptLocalization.signinwithgoogleplus, settings.offerGooglePlusCoins, "Google+", store.buttonOfferGooglePlusClicked);
		store.offerRate = Offer(free, "Rate", ScriptLocalization.rateusonstore, settings.offerRateCoins, ScriptLocalization.rateus, store.buttonOfferRateClicked);
		store.offerVideo = Offer(free, "Video", ScriptLocalization.watchavideo, settings.offerVideoCoins, ScriptLocalization.watch, store.watchButtonClicked);
		store.gameOffer1 = Offer(free, "Game1", "", settings.gameOffer1.coins, ScriptLocalization.download + " " + settings.gameOffer1.name, store.downloadButton1Clicked);
		store.gameOffer2 = Offer(free, "Game2", "", settings.gameOffer2.coins, ScriptLocalization.download + " " + settings.gameOffer2.name, store.downloadButton2Clicked);

		// The panels that open over the menu.
		DailyBonusController daily = Build.Script<DailyBonusController>("DailyBonus", canvas);
		Transform dailyUI = (daily.container = Build.Ui("Container", daily.transform, false)).transform;
		Build.Label(dailyUI, "Title", ScriptLocalization.daily_bonus);
		daily.dailyBonuses = new List<DailyBonus> { Day(dailyUI, daily, 1, 0, 1), Day(dailyUI, daily, 2, 2000, 1), Day(dailyUI, daily, 3, 5000, 1), Day(dailyUI, daily, 4, 7000, 2) };
		Build.Button(dailyUI, "Close", daily.buttonCloseClicked);
		StarterPackController starter = Build.Script<StarterPackController>("StarterPack", canvas);
		Transform starterUI = (starter.container = Build.Ui("Container", starter.transform, false)).transform;
		Build.Label(starterUI, "Title", "Starter Pack");
		Build.Label(starterUI, "Car", settings.starterPack.carModel);
		starter.coinLabel = Build.Label(starterUI, "Coins", "");
		starter.ticketLabel = Build.Label(starterUI, "Tickets", "");
		starter.oldPriceLabel = Build.Label(starterUI, "OldPrice", "");
		starter.priceLabel = Build.Label(starterUI, "Price", "");
		starter.timeLeftLabel = Build.Label(starterUI, "TimeLeft", "");
		Build.Button(starterUI, ScriptLocalization.buy, starter.buttonBuyClicked);
		Build.Button(starterUI, "Close", starter.buttonCloseClicked);
		PassCode(canvas);
		FreeCarPopupController freeCarPopup = Build.Script<FreeCarPopupController>("FreeCarPopup", canvas);
		Transform freeCarUI = (freeCarPopup.container = Build.Ui("Container", freeCarPopup.transform, false)).transform;
		Build.Label(freeCarUI, "Title", ScriptLocalization.freecartitle);
		freeCarPopup.messageLabel = Build.Label(freeCarUI, "Message", "");
		freeCarPopup.carTexture = Build.Ui("Car", freeCarUI).AddComponent<RawImage>();
		Build.Button(freeCarUI, ScriptLocalization.ok, freeCarPopup.buttonCloseClicked);
		Dialogs.Settings(canvas);
		HighlightController highlight = Build.Script<HighlightController>("Highlight", canvas);
		Transform highlightUI = (highlight.container = Build.Ui("Container", highlight.transform, false)).transform;
		highlight.ringRect = (RectTransform)Build.Ui("Ring", highlightUI).transform;
		highlight.titleLabel = Build.Label(highlightUI, "Title", "");
		highlight.descriptionLabel = Build.Label(highlightUI, "Description", "");
		Build.Button(highlightUI, ScriptLocalization.ok, highlight.hide);
		Dialogs.Loading(canvas);
		Dialogs.Popup(canvas);
		Build.WireAll();
	}

	private static AudioSource Music(Transform parent, string clip)
	{
		AudioSource source = Build.Node(clip, parent).AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.loop = true;
		source.clip = Build.Clip(clip, 120f);
		return source;
	}

	private static AudioPool Pool(AudioType type, float minInterval, params string[] clips)
	{
		return new AudioPool { type = type, minInterval = minInterval, clips = Array.ConvertAll(clips, c => Build.Clip(c, 0.5f)) };
	}

	private static Image Icon(Button button)
	{
		return button.gameObject.AddComponent<Image>();
	}

	private static Text LabelOf(Button button)
	{
		return button.GetComponentsInChildren<Text>(true)[0];
	}

	// A coin pack: its button's label is the price label, so the player presses the price.
	private static CoinPack Pack(Transform parent, StoreController store, string id)
	{
		GameObject go = Build.Ui(id, parent);
		CoinPack pack = new CoinPack { id = id, container = go };
		pack.oldCoinsLabel = Build.Label(go.transform, "OldCoins", "");
		pack.newCoinsLabel = Build.Label(go.transform, "NewCoins", "");
		pack.priceLabel = LabelOf(Build.Button(go.transform, id, () => store.buttonCoinPackClicked(go)));
		return pack;
	}

	private static FreeOffer Offer(Transform parent, string name, string description, int coins, string label, UnityAction onClick)
	{
		GameObject go = Build.Ui(name, parent);
		FreeOffer offer = new FreeOffer { containerGO = go, backgroundSprite = go.AddComponent<Image>() };
		offer.descriptionLabel = Build.Label(go.transform, "Description", description);
		offer.gameIconTexture = Build.Ui("Icon", go.transform).AddComponent<RawImage>();
		offer.coinIconGO = Build.Ui("CoinIcon", go.transform);
		offer.coinLabelGO = Build.Label(go.transform, "Coins", coins.ToString("N0")).gameObject;
		offer.completeLabelGO = Build.Label(go.transform, "Complete", ScriptLocalization.done).gameObject;
		offer.completeLabelGO.SetActive(false);
		offer.bigTickGO = Build.Ui("Tick", go.transform, false);
		offer.buttonGO = Build.Button(go.transform, label, onClick).gameObject;
		return offer;
	}

	// The price label under an upgrade button's label.
	private static Text PriceOf(Button button)
	{
		return Build.Label(button.transform, "Price", "");
	}

	// A bottom-menu slot button per item of one kind ("Color 1", …), each with its price label; the garage shows as many
	// as the car has.
	private static Text[] Slots(Transform parent, string kind, int count, UnityAction<int> onClick)
	{
		Text[] labels = new Text[count];
		for (int i = 0; i < count; i++)
		{
			int index = i;
			labels[i] = PriceOf(Build.Button(parent, kind + " " + (i + 1), () => onClick(index)));
		}
		return labels;
	}

	// One daily-bonus slot; its coins and tickets are the inspector's values for that day.
	private static DailyBonus Day(Transform parent, DailyBonusController daily, int day, int coins, int tickets)
	{
		Transform t = Build.Ui("Day" + day, parent).transform;
		DailyBonus slot = new DailyBonus { coins = coins, tickets = tickets, dayLabel = Build.Label(t, "Day", ""), giftLabel = Build.Label(t, "Gift", "") };
		slot.giftTicketSmall = Build.Ui("TicketSmall", t, false);
		slot.giftTicketBig = Build.Ui("TicketBig", t, false);
		slot.giftTicketMultiple = Build.Ui("TicketMultiple", t, false);
		slot.giftCoinSmall = Build.Ui("CoinSmall", t, false);
		slot.giftCoinBig = Build.Ui("CoinBig", t, false);
		slot.claimButtonGO = Build.Button(t, "Claim", daily.buttonClaimNowClicked, false).gameObject;
		slot.claimedGO = Build.Label(t, "Claimed", "Claimed").gameObject;
		slot.claimedGO.SetActive(false);
		slot.waitGO = Build.Ui("Wait", t, false);
		slot.waitTimeLeftLabel = Build.Label(slot.waitGO.transform, "TimeLeft", "");
		return slot;
	}

	// The free-car pass codes: a key to give friends, the keys entered from friends, three key icons.
	private static void PassCode(Transform canvas)
	{
		PassCodeController pass = Build.Script<PassCodeController>("PassCode", canvas);
		Transform ui = (pass.container = Build.Ui("Container", pass.transform, false)).transform;
		Build.Label(ui, "Title", ScriptLocalization.freecartitle);
		Build.Label(ui, "HowTo", ScriptLocalization.freecarhowto);
		pass.keyOn = Build.Many<Image>(Build.Ui("Keys", ui).transform, "Key", 3);
		Array.ForEach(pass.keyOn, key => key.fillAmount = 0f);
		Transform friend = Build.Ui("ForFriend", ui).transform;
		pass.forFriendDescription = Build.Label(friend, "Description", ScriptLocalization.freecarforfriend).gameObject;
		pass.forFriendButton = Build.Button(friend, ScriptLocalization.freecargenerate, pass.buttonGenerateClicked).gameObject;
		Transform key = (pass.forFriendKey = Build.Ui("Key", friend, false)).transform;
		pass.forFriendKeyWait = Build.Label(key, "Wait", ScriptLocalization.loading).gameObject;
		pass.forFriendKeyLabel = Build.Label(key, "Label", ScriptLocalization.freecarkey).gameObject;
		pass.forFriendKeyCode = Build.Label(key, "Code", "").gameObject;
		Transform self = (pass.forSelfGroupGO = Build.Ui("ForSelf", ui)).transform;
		pass.forSelfDescription = Build.Label(self, "Description", ScriptLocalization.freecarself).gameObject;
		pass.forSelfButton = Build.Button(self, ScriptLocalization.freecarenterkey, pass.buttonEnterKeyClicked).gameObject;
		Transform entry = (pass.forSelfKey = Build.Ui("Key", self, false)).transform;
		pass.forSelfKeyInput = Build.Ui("Input", entry);
		pass.keyInput = pass.forSelfKeyInput.AddComponent<InputField>();
		pass.forSelfKeyButton = Build.Button(entry, ScriptLocalization.done, pass.buttonSubmitKeyClicked).gameObject;
		pass.forSelfKeyWait = Build.Label(entry, "Wait", ScriptLocalization.loading).gameObject;
		pass.forSelfKeyWait.SetActive(false);
		Build.Button(ui, "Close", pass.buttonCloseClicked);
	}
}
