// The `mainmenu` scene as the editor holds it: the controllers that live on across scenes (application, online
// settings, menu sounds), the data controller, the menu camera over the garage, the plate camera, and a canvas with the
// top bar, the play-now screen, the garage, level and mode menus, and the panels that start closed. Buttons are wired
// to the scripts' handlers; plain references are left to Build.wireAll.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the menu scene top to bottom in one call; every script comes from Build.script or
/// Build.add, so the Build.wireAll at the end fills the references not set here.
/// </summary>
public static class MenuScene
{
	public static void build()
	{
		// The car list comes from Cars.list, in its order: golf_r4, viper_gts, audi_r8,
		// mustang_gt.
		ApplicationController app = Build.script<ApplicationController>("ApplicationController");
		app.cars = Cars.list();
		// The analytics object is created in the scene and handed to EngineHost.Asset, whose
		// result becomes the application's analytics prefab reference.
		GameObject analytics = new GameObject("GAv3");
		analytics.AddComponent<GoogleAnalyticsV3>();
		app.analyticsPrefab = EngineHost.Asset(analytics);
		Build.script<DataController>("DataController");
		// Loads the "settings" text asset from Resources and parses it with Json.NET; this one
		// object also supplies the coin pack ids, the offer coins, the game offers and the starter
		// pack's car below. A missing asset makes Resources.Load return null and the .text read
		// throws.
		SettingsData settings = JsonConvert.DeserializeObject<SettingsData>(Resources.Load<TextAsset>("settings").text);
		Build.script<OnlineSettings>("OnlineSettings").settings = settings;
		MenuSoundController sound = Build.script<MenuSoundController>("MenuSoundController");
		// Two looping music sources, each given a 120-second clip named after it by music().
		sound.menuMusicSource = music(sound.transform, "menu_music");
		sound.miniGameMusicSource = music(sound.transform, "minigame_music");
		// Three pools: clicks with two clips and a 0.05 s minimum interval, the popup sound with
		// one clip at 0.1 s, coin counting with one clip at 0.5 s.
		sound.pool = new[] { pool(AudioType.UI_CLICK, 0.05f, "click_1", "click_2"), pool(AudioType.UI_POPUP, 0.1f, "popup"), pool(AudioType.COIN_COUNTING, 0.5f, "coin_counting") };

		// The garage: the car stands in the container, the menu camera orbits the target.
		Transform garage3D = Build.node("Garage3D").transform;
		// This container is also handed to the garage controller, which holds the shown car in it.
		Transform carContainer = Build.node("CarContainer", garage3D).transform;
		Transform target = Build.node("CameraTarget", garage3D).transform;
		// The orbit target sits inside Garage3D, offset from its origin.
		target.localPosition = new Vector3(2.6f, 0.5f, 0.5f);
		GameObject cameraGO = Build.node("MenuCamera");
		cameraGO.tag = "MainCamera";
		cameraGO.transform.rotation = Quaternion.Euler(2.33f, 327f, 0f);
		cameraGO.AddComponent<Camera>();
		cameraGO.AddComponent<SunShafts>();
		// The orbit script goes on the tagged menu camera itself and circles the CameraTarget node
		// made above.
		GarageCameraController orbit = Build.add<GarageCameraController>(cameraGO);
		orbit.target = target;
		orbit.distance = orbit.targetDistance = 2.48f;
		orbit.minDistance = 3f;
		orbit.maxDistance = 8f;
		orbit.cursorSpeed = new Vector3(1f, 1f, 1f);
		orbit.dampening = new Vector2(4f, 4f);
		GameObject plateGO = Build.node("PlateCamera");
		PlateRenderer plate = Build.add<PlateRenderer>(plateGO);
		plate.plateCamera = plateGO.AddComponent<Camera>();
		// The plate camera is added disabled in this scene.
		plate.plateCamera.enabled = false;
		plate.euGO = Build.node("EU", plateGO.transform);
		plate.textMesh = Build.node("Text", plateGO.transform).AddComponent<TextMesh>();
		plate.countryTextMesh = Build.node("Country", plateGO.transform).AddComponent<TextMesh>();
		// The same country list the game scene gives its plate renderer.
		plate.euMembers = new List<string> { "AT", "BE", "BG", "CY", "CZ", "DE", "DK", "EE", "ES", "FI", "FR", "GR", "HR", "HU", "IE", "IT", "LT", "LU", "LV", "MT", "NL", "PL", "PT", "RO", "SE", "SI", "SK" };

		// Every menu panel below is a child of this canvas; among siblings, uGUI draws later ones
		// over earlier ones, so the order of building sets what covers what.
		Transform canvas = Build.ui("Canvas").transform;
		// Top bar: coins, store icons, sign-in (the container's button and user info, shown by both scripts).
		SharedMenusController shared = Build.script<SharedMenusController>("SharedMenus", canvas);
		// The top bar is built active, so it shows from the start.
		Transform bar = (shared.containerGO = Build.ui("TopBar", shared.transform)).transform;
		shared.coinsLabel = Build.label(bar, "Coins", "0");
		shared.storeOpenIcon = Build.button(bar, "Store", shared.buttonStoreClicked).gameObject;
		// The lambda looks up StoreController.instance at click time, not at build time; the close
		// icon starts inactive.
		shared.storeCloseIcon = Build.button(bar, "Close Store", () => StoreController.instance.hide(), false).gameObject;
		SigninContainer signin = Build.script<SigninContainer>("SignIn", bar);
		shared.signInContainer = signin.gameObject;
		// The chained assignments give SharedMenusController and SigninContainer the very same
		// button, user info object, name label and picture, so either script's changes show on one
		// set of objects.
		shared.signinButtonGO = signin.signinButtonGO = Build.button(signin.transform, ScriptLocalization.signin, signin.buttonSigninClicked).gameObject;
		shared.userInfoGO = signin.userInfoGO = Build.ui("UserInfo", signin.transform);
		shared.usernameLabel = signin.usernameLabel = Build.label(signin.userInfoGO.transform, "Name", "");
		shared.userPicture = signin.userPicture = Build.ui("Picture", signin.userInfoGO.transform).AddComponent<RawImage>();
		// Both backgrounds start inactive.
		shared.centerBG = Build.ui("CenterBG", shared.transform, false);
		shared.miniGameBG = Build.ui("MiniGameBG", shared.transform, false);

		// The play-now screen.
		MenuController menu = Build.script<MenuController>("MainMenu", canvas);
		menu.logoGO = Build.ui("Logo", menu.transform);
		menu.logoGroup = menu.logoGO.AddComponent<CanvasGroup>();
		// The cast holds because Build.ui creates every object with a RectTransform.
		menu.logoRect = (RectTransform)menu.logoGO.transform;
		menu.logoRect.anchoredPosition = new Vector2(0f, 80f);
		Build.label(menu.logoGO.transform, "Title", "The Game");
		Transform playNow = (menu.containerGO = Build.ui("PlayNow", menu.transform)).transform;
		Build.button(playNow, ScriptLocalization.playnow, menu.buttonPlaynowClicked);
		Build.button(playNow, ScriptLocalization.settings, menu.buttonSettingsClicked);
		Build.button(playNow, "High Scores", menu.buttonHighScoresClicked);
		Build.button(playNow, "Achievements", menu.buttonAchievementsClicked);
		// icon() puts an Image on the button's own object and returns it.
		menu.questsIcon = icon(Build.button(playNow, ScriptLocalization.featureQuestsTitle, menu.buttonQuestsClicked));
		Button bonusGame = Build.button(playNow, ScriptLocalization.bonus_game, menu.buttonBonusGameClicked);
		// The free-ticket note is a label inside the bonus game button.
		menu.freeTicketGO = Build.label(bonusGame.transform, "FreeTicket", ScriptLocalization.freeticket).gameObject;
		Button rate = Build.button(playNow, ScriptLocalization.rateus, menu.buttonRateUsClicked);
		menu.rateIconGO = rate.gameObject;
		menu.rateIconCoinsLabel = Build.label(rate.transform, "Coins", "");
		// The +1 button starts inactive.
		Button plusOne = Build.button(playNow, "+1", menu.buttonPlusOneClicked, false);
		menu.plusOneIconGO = plusOne.gameObject;
		menu.plusOneIconCoinsLabel = Build.label(plusOne.transform, "Coins", "");
		Build.button(playNow, ScriptLocalization.likeus, menu.buttonLikeUsClicked);
		// The free car, daily bonus and starter pack buttons are children of the menu's object,
		// not of PlayNow, so deactivating containerGO leaves them as they are.
		Button freeCar = Build.button(menu.transform, ScriptLocalization.freecar, menu.buttonFreeCarClicked);
		menu.freeCarIconGO = freeCar.gameObject;
		menu.freeCarIcon = icon(freeCar);
		Button dailyBonus = Build.button(menu.transform, ScriptLocalization.daily_bonus, menu.buttonDailyBonusClicked);
		menu.dailyBonusIconGO = dailyBonus.gameObject;
		menu.dailyBonusIcon = icon(dailyBonus);
		// The starter pack button starts inactive.
		menu.starterPackIconGO = Build.button(menu.transform, "Starter Pack", menu.buttonStarterPackClicked, false).gameObject;

		// Garage (car select) and its picture mode.
		GarageController garage = Build.script<GarageController>("Garage", canvas);
		// The garage gets the CarContainer from the 3D garage built earlier.
		garage.carContainer = carContainer;
		Transform garageUI = (garage.containerGO = Build.ui("Container", garage.transform, false)).transform;
		Build.label(garageUI, "Title", ScriptLocalization.garage);
		// Back calls the menu controller's handler, not the garage's.
		Build.button(garageUI, ScriptLocalization.back, menu.buttonGarageBackClicked);
		Build.button(garageUI, "Select", garage.buttonSelectClicked);
		Build.button(garageUI, "Customize", garage.buttonBottomMenuClicked);
		// ShareController.instance is read on click; the share script is only created further
		// down.
		Build.button(garageUI, "Photo", () => ShareController.instance.buttonPictureClicked());
		Build.button(garageUI, "Previous", garage.buttonPreviousClicked);
		Build.button(garageUI, ScriptLocalization.next, garage.buttonNextClicked);
		garage.carNameLabel = Build.label(garageUI, "Name", "");
		garage.priceLabel = Build.label(garageUI, "Price", "");
		garage.buyButtonGO = Build.button(garageUI, ScriptLocalization.buy, garage.buttonBuyClicked).gameObject;
		garage.ownedGO = Build.label(garageUI, "Owned", "Owned").gameObject;
		Transform stats = Build.ui("Stats", garageUI).transform;
		garage.maxSpeedLabel = Build.label(stats, "MaxSpeed", "");
		garage.accelerationLabel = Build.label(stats, "Acceleration", "");
		garage.handlingLabel = Build.label(stats, "Handling", "");
		garage.brakingLabel = Build.label(stats, "Braking", "");
		Transform upgrades = (garage.upgradesGO = Build.ui("Upgrades", garageUI)).transform;
		// Each upgrade button gets a "Price" label child, which becomes the garage's price label
		// for that stat.
		garage.upgradeMaxSpeedPriceLabel = priceOf(Build.button(upgrades, "Upgrade " + ScriptLocalization.maxspeed, garage.buttonUpgradeMaxSpeedClicked));
		garage.upgradeAccelerationPriceLabel = priceOf(Build.button(upgrades, "Upgrade " + ScriptLocalization.acceleration, garage.buttonUpgradeAccelerationClicked));
		garage.upgradeHandlingPriceLabel = priceOf(Build.button(upgrades, "Upgrade " + ScriptLocalization.handling, garage.buttonUpgradeHandlingClicked));
		garage.upgradeBrakingPriceLabel = priceOf(Build.button(upgrades, "Upgrade " + ScriptLocalization.braking, garage.buttonUpgradeBrakingClicked));
		// The bottom menu starts inactive; its slot counts of 4, 3 and 3 equal the longest colour,
		// decal and tire lists in Cars.list (golf_r4 with 4 colours, viper_gts with 3 decals and 3
		// tires).
		Transform bottomMenu = (garage.bottomMenuGO = Build.ui("BottomMenu", garageUI, false)).transform;
		garage.colorPriceLabels = slots(bottomMenu, "Color", 4, garage.buttonColorClicked);
		garage.decalPriceLabels = slots(bottomMenu, "Decal", 3, garage.buttonDecalClicked);
		garage.tirePriceLabels = slots(bottomMenu, "Tire", 3, garage.buttonTireClicked);
		ShareController share = Build.script<ShareController>("Share", canvas);
		Transform shareUI = (share.containerGO = Build.ui("Container", share.transform, false)).transform;
		share.text = Build.label(shareUI, "Text", ScriptLocalization.addtext);
		GameObject shareButtons = Build.ui("Buttons", shareUI);
		Build.button(shareButtons.transform, "Share", share.buttonPictureShareClicked);
		Build.button(shareButtons.transform, "Close", share.buttonPictureCloseClicked);
		GameObject watermark = Build.ui("Watermark", shareUI, false);
		Build.label(watermark.transform, "Label", "The Game");
		// The button group is listed among the objects to hide and the inactive watermark among
		// those to display.
		share.hideObjects = new[] { shareButtons };
		share.displayObjects = new[] { watermark };

		// Level and mode select.
		LevelMenuController levels = Build.script<LevelMenuController>("LevelSelect", canvas);
		Transform levelUI = (levels.container = Build.ui("Container", levels.transform, false)).transform;
		Build.label(levelUI, "Title", ScriptLocalization.selectmap);
		levels.levels = new List<LevelItem>();
		// Each foreach iteration has its own id, so every level button's lambda passes its own id
		// rather than the last one.
		foreach (string id in new[] { "village", "desert", "city", "winter" })
		{
			Button level = Build.button(levelUI, ScriptLocalization.Get(id), () => levels.buttonLevelClicked(id));
			// Each level keeps its id and a "Locked" label inside its button as the lock object.
			levels.levels.Add(new LevelItem { id = id, lockGO = Build.label(level.transform, "Lock", "Locked").gameObject });
		}
		Build.button(levelUI, ScriptLocalization.back, levels.buttonBackClicked);
		ModeSelectController modes = Build.script<ModeSelectController>("ModeSelect", canvas);
		Transform modeUI = (modes.container = Build.ui("Container", modes.transform, false)).transform;
		Build.label(modeUI, "Title", ScriptLocalization.selectgamemode);
		Build.button(modeUI, ScriptLocalization.oneway, modes.buttonOneWayClicked);
		Build.button(modeUI, ScriptLocalization.twoway, modes.buttonTwoWayClicked);
		Build.button(modeUI, ScriptLocalization.timeattack, modes.buttonTimeAttackClicked);
		Build.button(modeUI, ScriptLocalization.freeride, modes.buttonFreeRideClicked);
		Build.button(modeUI, ScriptLocalization.back, modes.buttonBackClicked);
		MiniGameController mini = Build.script<MiniGameController>("BonusGame", canvas);
		Transform miniUI = (mini.container = Build.ui("Container", mini.transform, false)).transform;
		Build.label(miniUI, "Title", ScriptLocalization.bonus_game);
		mini.ticketLabel = Build.label(miniUI, "Tickets", "");
		Build.button(miniUI, ScriptLocalization.spin, mini.buttonSpinClicked);
		// Each prize gives either coins or tickets; the others stay at their defaults.
		mini.prizes = new[] { new MiniGamePrize { coins = 500 }, new MiniGamePrize { coins = 1000 }, new MiniGamePrize { coins = 2500 }, new MiniGamePrize { tickets = 1 }, new MiniGamePrize { tickets = 2 } };
		Transform prizes = Build.ui("Prizes", miniUI).transform;
		foreach (MiniGamePrize prize in mini.prizes)
		{
			// A prize with coins above zero uses the coin text, otherwise the ticket text: coins
			// 500 gives bonus_coin formatted with 500, tickets 2 gives bonus_ticket formatted with
			// 2.
			Build.label(prizes, "Prize", prize.coins > 0 ? string.Format(ScriptLocalization.bonus_coin, prize.coins) : string.Format(ScriptLocalization.bonus_ticket, prize.tickets));
		}
		Build.button(miniUI, ScriptLocalization.back, mini.buttonBackClicked);

		// Store: the paid tab's coin packs (the settings' ids; labels come from the settings), the free tab's offers.
		StoreController store = Build.script<StoreController>("Store", canvas);
		// The store container starts inactive.
		Transform storeUI = (store.storeGO = Build.ui("Container", store.transform, false)).transform;
		Button paidTab = Build.button(storeUI, ScriptLocalization.paidcoins, store.tabPaidClicked);
		// labelOf returns the button's "Label" child, the first Text beneath it.
		store.paidTabButtonLabel = labelOf(paidTab);
		store.paidTabButtonHighlight = Build.ui("Highlight", paidTab.transform).AddComponent<Image>();
		Button freeTab = Build.button(storeUI, ScriptLocalization.freecoins, store.tabFreeClicked);
		store.freeTabButtonLabel = labelOf(freeTab);
		store.freeTabButtonHighlight = Build.ui("Highlight", freeTab.transform).AddComponent<Image>();
		// Only the paid tab's highlight is enabled and the free tab's content starts inactive, so
		// the store opens on the paid tab.
		store.freeTabButtonHighlight.enabled = false;
		Transform paid = (store.paidTabGO = Build.ui("Paid", storeUI)).transform;
		// One CoinPack per settings entry, in the settings' order, each named and keyed by its id.
		store.coinPacks = settings.coinPacks.ConvertAll(data => pack(paid, store, data.id)).ToArray();
		Transform free = (store.freeTabGO = Build.ui("Free", storeUI, false)).transform;
		store.offerFacebook = offer(free, "Facebook", ScriptLocalization.followpage, settings.offerFacebookCoins, ScriptLocalization.likeus, store.buttonOfferFacebookClicked);
		store.offerGooglePlus = offer(free, "GooglePlus", ScriptLocalization.signinwithgoogleplus, settings.offerGooglePlusCoins, "Google+", store.buttonOfferGooglePlusClicked);
		store.offerRate = offer(free, "Rate", ScriptLocalization.rateusonstore, settings.offerRateCoins, ScriptLocalization.rateus, store.buttonOfferRateClicked);
		store.offerVideo = offer(free, "Video", ScriptLocalization.watchavideo, settings.offerVideoCoins, ScriptLocalization.watch, store.watchButtonClicked);
		// The game offers have no description; their caption joins the localized download word and
		// the game's name from the settings.
		store.gameOffer1 = offer(free, "Game1", "", settings.gameOffer1.coins, ScriptLocalization.download + " " + settings.gameOffer1.name, store.downloadButton1Clicked);
		store.gameOffer2 = offer(free, "Game2", "", settings.gameOffer2.coins, ScriptLocalization.download + " " + settings.gameOffer2.name, store.downloadButton2Clicked);

		// The panels that open over the menu.
		DailyBonusController daily = Build.script<DailyBonusController>("DailyBonus", canvas);
		Transform dailyUI = (daily.container = Build.ui("Container", daily.transform, false)).transform;
		Build.label(dailyUI, "Title", ScriptLocalization.daily_bonus);
		// Days 1 to 4 give 0, 2000, 5000 and 7000 coins with 1, 1, 1 and 2 tickets.
		daily.dailyBonuses = new List<DailyBonus> { day(dailyUI, daily, 1, 0, 1), day(dailyUI, daily, 2, 2000, 1), day(dailyUI, daily, 3, 5000, 1), day(dailyUI, daily, 4, 7000, 2) };
		Build.button(dailyUI, "Close", daily.buttonCloseClicked);
		StarterPackController starter = Build.script<StarterPackController>("StarterPack", canvas);
		Transform starterUI = (starter.container = Build.ui("Container", starter.transform, false)).transform;
		Build.label(starterUI, "Title", "Starter Pack");
		// The starter pack's car label shows the model string from the settings as it stands.
		Build.label(starterUI, "Car", settings.starterPack.carModel);
		starter.coinLabel = Build.label(starterUI, "Coins", "");
		starter.ticketLabel = Build.label(starterUI, "Tickets", "");
		starter.oldPriceLabel = Build.label(starterUI, "OldPrice", "");
		starter.priceLabel = Build.label(starterUI, "Price", "");
		starter.timeLeftLabel = Build.label(starterUI, "TimeLeft", "");
		Build.button(starterUI, ScriptLocalization.buy, starter.buttonBuyClicked);
		Build.button(starterUI, "Close", starter.buttonCloseClicked);
		passCode(canvas);
		FreeCarPopupController freeCarPopup = Build.script<FreeCarPopupController>("FreeCarPopup", canvas);
		Transform freeCarUI = (freeCarPopup.container = Build.ui("Container", freeCarPopup.transform, false)).transform;
		Build.label(freeCarUI, "Title", ScriptLocalization.freecartitle);
		freeCarPopup.messageLabel = Build.label(freeCarUI, "Message", "");
		freeCarPopup.carTexture = Build.ui("Car", freeCarUI).AddComponent<RawImage>();
		Build.button(freeCarUI, ScriptLocalization.ok, freeCarPopup.buttonCloseClicked);
		// The settings dialog is built after the menu panels, and loading and popup come after it,
		// so the popup, built last, draws above everything on the canvas.
		Dialogs.settings(canvas);
		HighlightController highlight = Build.script<HighlightController>("Highlight", canvas);
		Transform highlightUI = (highlight.container = Build.ui("Container", highlight.transform, false)).transform;
		// The cast holds because Build.ui objects carry a RectTransform.
		highlight.ringRect = (RectTransform)Build.ui("Ring", highlightUI).transform;
		highlight.titleLabel = Build.label(highlightUI, "Title", "");
		highlight.descriptionLabel = Build.label(highlightUI, "Description", "");
		Build.button(highlightUI, ScriptLocalization.ok, highlight.hide);
		Dialogs.loading(canvas);
		Dialogs.popup(canvas);
		// Must run last: every field set above counts as set and is skipped, and references to
		// game scripts are looked up among scene objects that must already exist.
		Build.wireAll();
	}

	private static AudioSource music(Transform parent, string clip)
	{
		AudioSource source = Build.node(clip, parent).AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.loop = true;
		// Each music clip is 120 seconds long and named after its source.
		source.clip = Build.clip(clip, 120f);
		return source;
	}

	private static AudioPool pool(AudioType type, float minInterval, params string[] clips)
	{
		// Every pool clip is 0.5 seconds long.
		return new AudioPool { type = type, minInterval = minInterval, clips = Array.ConvertAll(clips, c => Build.clip(c, 0.5f)) };
	}

	private static Image icon(Button button)
	{
		return button.gameObject.AddComponent<Image>();
	}

	private static Text labelOf(Button button)
	{
		// Includes inactive children; Build.button puts no Text on the button itself, so index 0
		// is its "Label" child. A button with no Text beneath it throws here.
		return button.GetComponentsInChildren<Text>(true)[0];
	}

	// A coin pack: its button's label is the price label, so the player presses the price.
	private static CoinPack pack(Transform parent, StoreController store, string id)
	{
		// The pack's container is named after its id.
		GameObject go = Build.ui(id, parent);
		CoinPack pack = new CoinPack { id = id, container = go };
		pack.oldCoinsLabel = Build.label(go.transform, "OldCoins", "");
		pack.newCoinsLabel = Build.label(go.transform, "NewCoins", "");
		// The click passes the pack's container object, captured by the lambda, so the store can
		// tell which pack was pressed.
		pack.priceLabel = labelOf(Build.button(go.transform, id, () => store.buttonCoinPackClicked(go)));
		return pack;
	}

	private static FreeOffer offer(Transform parent, string name, string description, int coins, string label, UnityAction onClick)
	{
		GameObject go = Build.ui(name, parent);
		// The offer's background Image sits on its container.
		FreeOffer offer = new FreeOffer { containerGO = go, backgroundSprite = go.AddComponent<Image>() };
		offer.descriptionLabel = Build.label(go.transform, "Description", description);
		offer.gameIconTexture = Build.ui("Icon", go.transform).AddComponent<RawImage>();
		offer.coinIconGO = Build.ui("CoinIcon", go.transform);
		// Coins are shown with "N0", whole numbers with group separators: 5000 becomes "5,000" in
		// an English culture.
		offer.coinLabelGO = Build.label(go.transform, "Coins", coins.ToString("N0")).gameObject;
		offer.completeLabelGO = Build.label(go.transform, "Complete", ScriptLocalization.done).gameObject;
		// The done label and the big tick start hidden, so an offer starts uncompleted.
		offer.completeLabelGO.SetActive(false);
		offer.bigTickGO = Build.ui("Tick", go.transform, false);
		offer.buttonGO = Build.button(go.transform, label, onClick).gameObject;
		return offer;
	}

	// The price label under an upgrade button's label.
	private static Text priceOf(Button button)
	{
		return Build.label(button.transform, "Price", "");
	}

	// A bottom-menu slot button per item of one kind ("Color 1", …), each with its price label; the garage shows as many
	// as the car has.
	private static Text[] slots(Transform parent, string kind, int count, UnityAction<int> onClick)
	{
		Text[] labels = new Text[count];
		for (int i = 0; i < count; i++)
		{
			// The for loop's i is one variable shared by all iterations; without this copy, every
			// lambda would see i after the loop ends, so with count 4 each click would pass 4. The
			// copy gives 0 to 3.
			int index = i;
			// Captions count from 1 ("Color 1") while the index passed to the handler counts from
			// 0.
			labels[i] = priceOf(Build.button(parent, kind + " " + (i + 1), () => onClick(index)));
		}
		return labels;
	}

	// One daily-bonus slot; its coins and tickets are the inspector's values for that day.
	private static DailyBonus day(Transform parent, DailyBonusController daily, int day, int coins, int tickets)
	{
		// Each slot's object is named "Day" plus its number, for example "Day1".
		Transform t = Build.ui("Day" + day, parent).transform;
		DailyBonus slot = new DailyBonus { coins = coins, tickets = tickets, dayLabel = Build.label(t, "Day", ""), giftLabel = Build.label(t, "Gift", "") };
		slot.giftTicketSmall = Build.ui("TicketSmall", t, false);
		slot.giftTicketBig = Build.ui("TicketBig", t, false);
		slot.giftTicketMultiple = Build.ui("TicketMultiple", t, false);
		slot.giftCoinSmall = Build.ui("CoinSmall", t, false);
		slot.giftCoinBig = Build.ui("CoinBig", t, false);
		// The claim button, the claimed label and the wait group all start hidden.
		slot.claimButtonGO = Build.button(t, "Claim", daily.buttonClaimNowClicked, false).gameObject;
		slot.claimedGO = Build.label(t, "Claimed", "Claimed").gameObject;
		slot.claimedGO.SetActive(false);
		slot.waitGO = Build.ui("Wait", t, false);
		slot.waitTimeLeftLabel = Build.label(slot.waitGO.transform, "TimeLeft", "");
		return slot;
	}

	// The free-car pass codes: a key to give friends, the keys entered from friends, three key icons.
	private static void passCode(Transform canvas)
	{
		PassCodeController pass = Build.script<PassCodeController>("PassCode", canvas);
		Transform ui = (pass.container = Build.ui("Container", pass.transform, false)).transform;
		Build.label(ui, "Title", ScriptLocalization.freecartitle);
		Build.label(ui, "HowTo", ScriptLocalization.freecarhowto);
		// Three key images, each with its fill set to 0.
		pass.keyOn = Build.many<Image>(Build.ui("Keys", ui).transform, "Key", 3);
		Array.ForEach(pass.keyOn, key => key.fillAmount = 0f);
		Transform friend = Build.ui("ForFriend", ui).transform;
		pass.forFriendDescription = Build.label(friend, "Description", ScriptLocalization.freecarforfriend).gameObject;
		pass.forFriendButton = Build.button(friend, ScriptLocalization.freecargenerate, pass.buttonGenerateClicked).gameObject;
		// The key group for a friend starts inactive and holds the wait, caption and code labels.
		Transform key = (pass.forFriendKey = Build.ui("Key", friend, false)).transform;
		pass.forFriendKeyWait = Build.label(key, "Wait", ScriptLocalization.loading).gameObject;
		pass.forFriendKeyLabel = Build.label(key, "Label", ScriptLocalization.freecarkey).gameObject;
		pass.forFriendKeyCode = Build.label(key, "Code", "").gameObject;
		Transform self = (pass.forSelfGroupGO = Build.ui("ForSelf", ui)).transform;
		pass.forSelfDescription = Build.label(self, "Description", ScriptLocalization.freecarself).gameObject;
		pass.forSelfButton = Build.button(self, ScriptLocalization.freecarenterkey, pass.buttonEnterKeyClicked).gameObject;
		// The entry group starts inactive; its input field sits on the Input object.
		Transform entry = (pass.forSelfKey = Build.ui("Key", self, false)).transform;
		pass.forSelfKeyInput = Build.ui("Input", entry);
		pass.keyInput = pass.forSelfKeyInput.AddComponent<InputField>();
		pass.forSelfKeyButton = Build.button(entry, ScriptLocalization.done, pass.buttonSubmitKeyClicked).gameObject;
		pass.forSelfKeyWait = Build.label(entry, "Wait", ScriptLocalization.loading).gameObject;
		// The entry's wait label starts hidden.
		pass.forSelfKeyWait.SetActive(false);
		Build.button(ui, "Close", pass.buttonCloseClicked);
	}
}
