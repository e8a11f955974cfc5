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
using B = Build;

public static class MenuScene
{
	public static void Build()
	{
		ApplicationController app = B.Script<ApplicationController>("ApplicationController");
		app.cars = Cars.List();
		GameObject analytics = new GameObject("GAv3");
		analytics.AddComponent<GoogleAnalyticsV3>();
		app.analyticsPrefab = EngineHost.Asset(analytics);
		B.Script<DataController>("DataController");
		SettingsData settings = JsonConvert.DeserializeObject<SettingsData>(Resources.Load<TextAsset>("settings").text);
		B.Script<OnlineSettings>("OnlineSettings").settings = settings;
		MenuSoundController sound = B.Script<MenuSoundController>("MenuSoundController");
		sound.menuMusicSource = Music(sound.transform, "menu_music");
		sound.miniGameMusicSource = Music(sound.transform, "minigame_music");
		sound.pool = new[] { Pool(AudioType.UI_CLICK, 0.05f, "click_1", "click_2"), Pool(AudioType.UI_POPUP, 0.1f, "popup"), Pool(AudioType.COIN_COUNTING, 0.5f, "coin_counting") };

		// The garage: the car stands in the container, the menu camera orbits the target.
		Transform garage3D = B.Node("Garage3D").transform;
		Transform carContainer = B.Node("CarContainer", garage3D).transform;
		Transform target = B.Node("CameraTarget", garage3D).transform;
		target.localPosition = new Vector3(2.6f, 0.5f, 0.5f);
		GameObject cameraGO = B.Node("MenuCamera");
		cameraGO.tag = "MainCamera";
		cameraGO.transform.rotation = Quaternion.Euler(2.33f, 327f, 0f);
		cameraGO.AddComponent<Camera>();
		cameraGO.AddComponent<SunShafts>();
		GarageCameraController orbit = B.Add<GarageCameraController>(cameraGO);
		orbit.target = target;
		orbit.distance = orbit.targetDistance = 2.48f;
		orbit.minDistance = 3f;
		orbit.maxDistance = 8f;
		orbit.cursorSpeed = new Vector3(1f, 1f, 1f);
		orbit.dampening = new Vector2(4f, 4f);
		GameObject plateGO = B.Node("PlateCamera");
		PlateRenderer plate = B.Add<PlateRenderer>(plateGO);
		plate.plateCamera = plateGO.AddComponent<Camera>();
		plate.plateCamera.enabled = false;
		plate.euGO = B.Node("EU", plateGO.transform);
		plate.textMesh = B.Node("Text", plateGO.transform).AddComponent<TextMesh>();
		plate.countryTextMesh = B.Node("Country", plateGO.transform).AddComponent<TextMesh>();
		plate.euMembers = new List<string> { "AT", "BE", "BG", "CY", "CZ", "DE", "DK", "EE", "ES", "FI", "FR", "GR", "HR", "HU", "IE", "IT", "LT", "LU", "LV", "MT", "NL", "PL", "PT", "RO", "SE", "SI", "SK" };

		Transform canvas = B.Ui("Canvas").transform;
		// Top bar: coins, store icons, sign-in (the container's button and user info, shown by both scripts).
		SharedMenusController shared = B.Script<SharedMenusController>("SharedMenus", canvas);
		Transform bar = (shared.containerGO = B.Ui("TopBar", shared.transform)).transform;
		shared.coinsLabel = B.Label(bar, "Coins", "0");
		shared.storeOpenIcon = B.Button(bar, "Store", shared.buttonStoreClicked).gameObject;
		shared.storeCloseIcon = B.Button(bar, "Close Store", () => StoreController.instance.hide(), false).gameObject;
		SigninContainer signin = B.Script<SigninContainer>("SignIn", bar);
		shared.signInContainer = signin.gameObject;
		shared.signinButtonGO = signin.signinButtonGO = B.Button(signin.transform, ScriptLocalization.signin, signin.buttonSigninClicked).gameObject;
		shared.userInfoGO = signin.userInfoGO = B.Ui("UserInfo", signin.transform);
		shared.usernameLabel = signin.usernameLabel = B.Label(signin.userInfoGO.transform, "Name", "");
		shared.userPicture = signin.userPicture = B.Ui("Picture", signin.userInfoGO.transform).AddComponent<RawImage>();
		shared.centerBG = B.Ui("CenterBG", shared.transform, false);
		shared.miniGameBG = B.Ui("MiniGameBG", shared.transform, false);

		// The play-now screen.
		MenuController menu = B.Script<MenuController>("MainMenu", canvas);
		menu.logoGO = B.Ui("Logo", menu.transform);
		menu.logoGroup = menu.logoGO.AddComponent<CanvasGroup>();
		menu.logoRect = (RectTransform)menu.logoGO.transform;
		menu.logoRect.anchoredPosition = new Vector2(0f, 80f);
		B.Label(menu.logoGO.transform, "Title", "The Game");
		Transform playNow = (menu.containerGO = B.Ui("PlayNow", menu.transform)).transform;
		B.Button(playNow, ScriptLocalization.playnow, menu.buttonPlaynowClicked);
		B.Button(playNow, ScriptLocalization.settings, menu.buttonSettingsClicked);
		B.Button(playNow, "High Scores", menu.buttonHighScoresClicked);
		B.Button(playNow, "Achievements", menu.buttonAchievementsClicked);
		menu.questsIcon = Icon(B.Button(playNow, ScriptLocalization.featureQuestsTitle, menu.buttonQuestsClicked));
		Button bonusGame = B.Button(playNow, ScriptLocalization.bonus_game, menu.buttonBonusGameClicked);
		menu.freeTicketGO = B.Label(bonusGame.transform, "FreeTicket", ScriptLocalization.freeticket).gameObject;
		Button rate = B.Button(playNow, ScriptLocalization.rateus, menu.buttonRateUsClicked);
		menu.rateIconGO = rate.gameObject;
		menu.rateIconCoinsLabel = B.Label(rate.transform, "Coins", "");
		Button plusOne = B.Button(playNow, "+1", menu.buttonPlusOneClicked, false);
		menu.plusOneIconGO = plusOne.gameObject;
		menu.plusOneIconCoinsLabel = B.Label(plusOne.transform, "Coins", "");
		B.Button(playNow, ScriptLocalization.likeus, menu.buttonLikeUsClicked);
		Button freeCar = B.Button(menu.transform, ScriptLocalization.freecar, menu.buttonFreeCarClicked);
		menu.freeCarIconGO = freeCar.gameObject;
		menu.freeCarIcon = Icon(freeCar);
		Button dailyBonus = B.Button(menu.transform, ScriptLocalization.daily_bonus, menu.buttonDailyBonusClicked);
		menu.dailyBonusIconGO = dailyBonus.gameObject;
		menu.dailyBonusIcon = Icon(dailyBonus);
		menu.starterPackIconGO = B.Button(menu.transform, "Starter Pack", menu.buttonStarterPackClicked, false).gameObject;

		// Garage (car select) and its picture mode.
		GarageController garage = B.Script<GarageController>("Garage", canvas);
		garage.carContainer = carContainer;
		Transform garageUI = (garage.containerGO = B.Ui("Container", garage.transform, false)).transform;
		B.Label(garageUI, "Title", ScriptLocalization.garage);
		B.Button(garageUI, ScriptLocalization.back, menu.buttonGarageBackClicked);
		B.Button(garageUI, "Select", garage.buttonSelectClicked);
		B.Button(garageUI, "Customize", garage.buttonBottomMenuClicked);
		B.Button(garageUI, "Photo", () => ShareController.instance.buttonPictureClicked());
		B.Button(garageUI, "Previous", garage.buttonPreviousClicked);
		B.Button(garageUI, ScriptLocalization.next, garage.buttonNextClicked);
		garage.carNameLabel = B.Label(garageUI, "Name", "");
		garage.priceLabel = B.Label(garageUI, "Price", "");
		garage.buyButtonGO = B.Button(garageUI, ScriptLocalization.buy, garage.buttonBuyClicked).gameObject;
		garage.ownedGO = B.Label(garageUI, "Owned", "Owned").gameObject;
		Transform stats = B.Ui("Stats", garageUI).transform;
		garage.maxSpeedLabel = B.Label(stats, "MaxSpeed", "");
		garage.accelerationLabel = B.Label(stats, "Acceleration", "");
		garage.handlingLabel = B.Label(stats, "Handling", "");
		garage.brakingLabel = B.Label(stats, "Braking", "");
		Transform upgrades = (garage.upgradesGO = B.Ui("Upgrades", garageUI)).transform;
		garage.upgradeMaxSpeedPriceLabel = PriceOf(B.Button(upgrades, "Upgrade " + ScriptLocalization.maxspeed, garage.buttonUpgradeMaxSpeedClicked));
		garage.upgradeAccelerationPriceLabel = PriceOf(B.Button(upgrades, "Upgrade " + ScriptLocalization.acceleration, garage.buttonUpgradeAccelerationClicked));
		garage.upgradeHandlingPriceLabel = PriceOf(B.Button(upgrades, "Upgrade " + ScriptLocalization.handling, garage.buttonUpgradeHandlingClicked));
		garage.upgradeBrakingPriceLabel = PriceOf(B.Button(upgrades, "Upgrade " + ScriptLocalization.braking, garage.buttonUpgradeBrakingClicked));
		Transform bottomMenu = (garage.bottomMenuGO = B.Ui("BottomMenu", garageUI, false)).transform;
		garage.colorPriceLabels = Slots(bottomMenu, "Color", 4, garage.buttonColorClicked);
		garage.decalPriceLabels = Slots(bottomMenu, "Decal", 3, garage.buttonDecalClicked);
		garage.tirePriceLabels = Slots(bottomMenu, "Tire", 3, garage.buttonTireClicked);
		ShareController share = B.Script<ShareController>("Share", canvas);
		Transform shareUI = (share.containerGO = B.Ui("Container", share.transform, false)).transform;
		share.text = B.Label(shareUI, "Text", ScriptLocalization.addtext);
		GameObject shareButtons = B.Ui("Buttons", shareUI);
		B.Button(shareButtons.transform, "Share", share.buttonPictureShareClicked);
		B.Button(shareButtons.transform, "Close", share.buttonPictureCloseClicked);
		GameObject watermark = B.Ui("Watermark", shareUI, false);
		B.Label(watermark.transform, "Label", "The Game");
		share.hideObjects = new[] { shareButtons };
		share.displayObjects = new[] { watermark };

		// Level and mode select.
		LevelMenuController levels = B.Script<LevelMenuController>("LevelSelect", canvas);
		Transform levelUI = (levels.container = B.Ui("Container", levels.transform, false)).transform;
		B.Label(levelUI, "Title", ScriptLocalization.selectmap);
		levels.levels = new List<LevelItem>();
		foreach (string id in new[] { "village", "desert", "city", "winter" })
		{
			Button level = B.Button(levelUI, ScriptLocalization.Get(id), () => levels.buttonLevelClicked(id));
			levels.levels.Add(new LevelItem { id = id, lockGO = B.Label(level.transform, "Lock", "Locked").gameObject });
		}
		B.Button(levelUI, ScriptLocalization.back, levels.buttonBackClicked);
		ModeSelectController modes = B.Script<ModeSelectController>("ModeSelect", canvas);
		Transform modeUI = (modes.container = B.Ui("Container", modes.transform, false)).transform;
		B.Label(modeUI, "Title", ScriptLocalization.selectgamemode);
		B.Button(modeUI, ScriptLocalization.oneway, modes.buttonOneWayClicked);
		B.Button(modeUI, ScriptLocalization.twoway, modes.buttonTwoWayClicked);
		B.Button(modeUI, ScriptLocalization.timeattack, modes.buttonTimeAttackClicked);
		B.Button(modeUI, ScriptLocalization.freeride, modes.buttonFreeRideClicked);
		B.Button(modeUI, ScriptLocalization.back, modes.buttonBackClicked);
		MiniGameController mini = B.Script<MiniGameController>("BonusGame", canvas);
		Transform miniUI = (mini.container = B.Ui("Container", mini.transform, false)).transform;
		B.Label(miniUI, "Title", ScriptLocalization.bonus_game);
		mini.ticketLabel = B.Label(miniUI, "Tickets", "");
		B.Button(miniUI, ScriptLocalization.spin, mini.buttonSpinClicked);
		mini.prizes = new[] { new MiniGamePrize { coins = 500 }, new MiniGamePrize { coins = 1000 }, new MiniGamePrize { coins = 2500 }, new MiniGamePrize { tickets = 1 }, new MiniGamePrize { tickets = 2 } };
		Transform prizes = B.Ui("Prizes", miniUI).transform;
		foreach (MiniGamePrize prize in mini.prizes)
		{
			B.Label(prizes, "Prize", prize.coins > 0 ? string.Format(ScriptLocalization.bonus_coin, prize.coins) : string.Format(ScriptLocalization.bonus_ticket, prize.tickets));
		}
		B.Button(miniUI, ScriptLocalization.back, mini.buttonBackClicked);

		// Store: the paid tab's coin packs (the settings' ids; labels come from the settings), the free tab's offers.
		StoreController store = B.Script<StoreController>("Store", canvas);
		Transform storeUI = (store.storeGO = B.Ui("Container", store.transform, false)).transform;
		Button paidTab = B.Button(storeUI, ScriptLocalization.paidcoins, store.tabPaidClicked);
		store.paidTabButtonLabel = LabelOf(paidTab);
		store.paidTabButtonHighlight = B.Ui("Highlight", paidTab.transform).AddComponent<Image>();
		Button freeTab = B.Button(storeUI, ScriptLocalization.freecoins, store.tabFreeClicked);
		store.freeTabButtonLabel = LabelOf(freeTab);
		store.freeTabButtonHighlight = B.Ui("Highlight", freeTab.transform).AddComponent<Image>();
		store.freeTabButtonHighlight.enabled = false;
		Transform paid = (store.paidTabGO = B.Ui("Paid", storeUI)).transform;
		store.coinPacks = settings.coinPacks.ConvertAll(data => Pack(paid, store, data.id)).ToArray();
		Transform free = (store.freeTabGO = B.Ui("Free", storeUI, false)).transform;
		store.offerFacebook = Offer(free, "Facebook", ScriptLocalization.followpage, settings.offerFacebookCoins, ScriptLocalization.likeus, store.buttonOfferFacebookClicked);
		store.offerGooglePlus = Offer(free, "GooglePlus", ScriptLocalization.signinwithgoogleplus, settings.offerGooglePlusCoins, "Google+", store.buttonOfferGooglePlusClicked);
		store.offerRate = Offer(free, "Rate", ScriptLocalization.rateusonstore, settings.offerRateCoins, ScriptLocalization.rateus, store.buttonOfferRateClicked);
		store.offerVideo = Offer(free, "Video", ScriptLocalization.watchavideo, settings.offerVideoCoins, ScriptLocalization.watch, store.watchButtonClicked);
		store.gameOffer1 = Offer(free, "Game1", "", settings.gameOffer1.coins, ScriptLocalization.download + " " + settings.gameOffer1.name, store.downloadButton1Clicked);
		store.gameOffer2 = Offer(free, "Game2", "", settings.gameOffer2.coins, ScriptLocalization.download + " " + settings.gameOffer2.name, store.downloadButton2Clicked);

		// The panels that open over the menu.
		DailyBonusController daily = B.Script<DailyBonusController>("DailyBonus", canvas);
		Transform dailyUI = (daily.container = B.Ui("Container", daily.transform, false)).transform;
		B.Label(dailyUI, "Title", ScriptLocalization.daily_bonus);
		daily.dailyBonuses = new List<DailyBonus> { Day(dailyUI, daily, 1, 0, 1), Day(dailyUI, daily, 2, 2000, 1), Day(dailyUI, daily, 3, 5000, 1), Day(dailyUI, daily, 4, 7000, 2) };
		B.Button(dailyUI, "Close", daily.buttonCloseClicked);
		StarterPackController starter = B.Script<StarterPackController>("StarterPack", canvas);
		Transform starterUI = (starter.container = B.Ui("Container", starter.transform, false)).transform;
		B.Label(starterUI, "Title", "Starter Pack");
		B.Label(starterUI, "Car", settings.starterPack.carModel);
		starter.coinLabel = B.Label(starterUI, "Coins", "");
		starter.ticketLabel = B.Label(starterUI, "Tickets", "");
		starter.oldPriceLabel = B.Label(starterUI, "OldPrice", "");
		starter.priceLabel = B.Label(starterUI, "Price", "");
		starter.timeLeftLabel = B.Label(starterUI, "TimeLeft", "");
		B.Button(starterUI, ScriptLocalization.buy, starter.buttonBuyClicked);
		B.Button(starterUI, "Close", starter.buttonCloseClicked);
		PassCode(canvas);
		FreeCarPopupController freeCarPopup = B.Script<FreeCarPopupController>("FreeCarPopup", canvas);
		Transform freeCarUI = (freeCarPopup.container = B.Ui("Container", freeCarPopup.transform, false)).transform;
		B.Label(freeCarUI, "Title", ScriptLocalization.freecartitle);
		freeCarPopup.messageLabel = B.Label(freeCarUI, "Message", "");
		freeCarPopup.carTexture = B.Ui("Car", freeCarUI).AddComponent<RawImage>();
		B.Button(freeCarUI, ScriptLocalization.ok, freeCarPopup.buttonCloseClicked);
		Dialogs.Settings(canvas);
		HighlightController highlight = B.Script<HighlightController>("Highlight", canvas);
		Transform highlightUI = (highlight.container = B.Ui("Container", highlight.transform, false)).transform;
		highlight.ringRect = (RectTransform)B.Ui("Ring", highlightUI).transform;
		highlight.titleLabel = B.Label(highlightUI, "Title", "");
		highlight.descriptionLabel = B.Label(highlightUI, "Description", "");
		B.Button(highlightUI, ScriptLocalization.ok, highlight.hide);
		Dialogs.Loading(canvas);
		Dialogs.Popup(canvas);
		B.WireAll();
	}

	private static AudioSource Music(Transform parent, string clip)
	{
		AudioSource source = B.Node(clip, parent).AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.loop = true;
		source.clip = B.Clip(clip, 120f);
		return source;
	}

	private static AudioPool Pool(AudioType type, float minInterval, params string[] clips)
	{
		return new AudioPool { type = type, minInterval = minInterval, clips = Array.ConvertAll(clips, c => B.Clip(c, 0.5f)) };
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
		GameObject go = B.Ui(id, parent);
		CoinPack pack = new CoinPack { id = id, container = go };
		pack.oldCoinsLabel = B.Label(go.transform, "OldCoins", "");
		pack.newCoinsLabel = B.Label(go.transform, "NewCoins", "");
		pack.priceLabel = LabelOf(B.Button(go.transform, id, () => store.buttonCoinPackClicked(go)));
		return pack;
	}

	private static FreeOffer Offer(Transform parent, string name, string description, int coins, string label, UnityAction onClick)
	{
		GameObject go = B.Ui(name, parent);
		FreeOffer offer = new FreeOffer { containerGO = go, backgroundSprite = go.AddComponent<Image>() };
		offer.descriptionLabel = B.Label(go.transform, "Description", description);
		offer.gameIconTexture = B.Ui("Icon", go.transform).AddComponent<RawImage>();
		offer.coinIconGO = B.Ui("CoinIcon", go.transform);
		offer.coinLabelGO = B.Label(go.transform, "Coins", coins.ToString("N0")).gameObject;
		offer.completeLabelGO = B.Label(go.transform, "Complete", ScriptLocalization.done).gameObject;
		offer.completeLabelGO.SetActive(false);
		offer.bigTickGO = B.Ui("Tick", go.transform, false);
		offer.buttonGO = B.Button(go.transform, label, onClick).gameObject;
		return offer;
	}

	// The price label under an upgrade button's label.
	private static Text PriceOf(Button button)
	{
		return B.Label(button.transform, "Price", "");
	}

	// A bottom-menu slot button per item of one kind ("Color 1", …), each with its price label; the garage shows as many
	// as the car has.
	private static Text[] Slots(Transform parent, string kind, int count, UnityAction<int> onClick)
	{
		Text[] labels = new Text[count];
		for (int i = 0; i < count; i++)
		{
			int index = i;
			labels[i] = PriceOf(B.Button(parent, kind + " " + (i + 1), () => onClick(index)));
		}
		return labels;
	}

	// One daily-bonus slot; its coins and tickets are the inspector's values for that day.
	private static DailyBonus Day(Transform parent, DailyBonusController daily, int day, int coins, int tickets)
	{
		Transform t = B.Ui("Day" + day, parent).transform;
		DailyBonus slot = new DailyBonus { coins = coins, tickets = tickets, dayLabel = B.Label(t, "Day", ""), giftLabel = B.Label(t, "Gift", "") };
		slot.giftTicketSmall = B.Ui("TicketSmall", t, false);
		slot.giftTicketBig = B.Ui("TicketBig", t, false);
		slot.giftTicketMultiple = B.Ui("TicketMultiple", t, false);
		slot.giftCoinSmall = B.Ui("CoinSmall", t, false);
		slot.giftCoinBig = B.Ui("CoinBig", t, false);
		slot.claimButtonGO = B.Button(t, "Claim", daily.buttonClaimNowClicked, false).gameObject;
		slot.claimedGO = B.Label(t, "Claimed", "Claimed").gameObject;
		slot.claimedGO.SetActive(false);
		slot.waitGO = B.Ui("Wait", t, false);
		slot.waitTimeLeftLabel = B.Label(slot.waitGO.transform, "TimeLeft", "");
		return slot;
	}

	// The free-car pass codes: a key to give friends, the keys entered from friends, three key icons.
	private static void PassCode(Transform canvas)
	{
		PassCodeController pass = B.Script<PassCodeController>("PassCode", canvas);
		Transform ui = (pass.container = B.Ui("Container", pass.transform, false)).transform;
		B.Label(ui, "Title", ScriptLocalization.freecartitle);
		B.Label(ui, "HowTo", ScriptLocalization.freecarhowto);
		pass.keyOn = B.Many<Image>(B.Ui("Keys", ui).transform, "Key", 3);
		Array.ForEach(pass.keyOn, key => key.fillAmount = 0f);
		Transform friend = B.Ui("ForFriend", ui).transform;
		pass.forFriendDescription = B.Label(friend, "Description", ScriptLocalization.freecarforfriend).gameObject;
		pass.forFriendButton = B.Button(friend, ScriptLocalization.freecargenerate, pass.buttonGenerateClicked).gameObject;
		Transform key = (pass.forFriendKey = B.Ui("Key", friend, false)).transform;
		pass.forFriendKeyWait = B.Label(key, "Wait", ScriptLocalization.loading).gameObject;
		pass.forFriendKeyLabel = B.Label(key, "Label", ScriptLocalization.freecarkey).gameObject;
		pass.forFriendKeyCode = B.Label(key, "Code", "").gameObject;
		Transform self = (pass.forSelfGroupGO = B.Ui("ForSelf", ui)).transform;
		pass.forSelfDescription = B.Label(self, "Description", ScriptLocalization.freecarself).gameObject;
		pass.forSelfButton = B.Button(self, ScriptLocalization.freecarenterkey, pass.buttonEnterKeyClicked).gameObject;
		Transform entry = (pass.forSelfKey = B.Ui("Key", self, false)).transform;
		pass.forSelfKeyInput = B.Ui("Input", entry);
		pass.keyInput = pass.forSelfKeyInput.AddComponent<InputField>();
		pass.forSelfKeyButton = B.Button(entry, ScriptLocalization.done, pass.buttonSubmitKeyClicked).gameObject;
		pass.forSelfKeyWait = B.Label(entry, "Wait", ScriptLocalization.loading).gameObject;
		pass.forSelfKeyWait.SetActive(false);
		B.Button(ui, "Close", pass.buttonCloseClicked);
	}
}
