/*
 * A persistent singleton that runs one-time startup and handles store, sign-in, quest and
 * notification callbacks. Awake keeps the first instance across scene loads; Start runs init once
 * per process and logs the main-menu screen. init sets quality, indexes car data, creates
 * analytics, schedules notifications and begins sign-in. Once OnlineSettings is ready, billing
 * starts; its supported callback queries inventory, whose result consumes purchases, copies store
 * prices into coin packs and raises pricesChanged. Sign-in and sign-out update googleProfile and
 * raise googleProfileChanged.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Prime31;
using I2.Loc;
using System;
using UnityEngine;

public class ApplicationController : MonoBehaviour
{
	#region Public Members
	
	public static string selectedCar = "viper_gts";

	public static string selectedLevel = "desert";

	public delegate void googleProfileChangedDelegate();

	public delegate void pricesChangedDelegate();
	
	#endregion
	
	#region Private Members
	
	/// <summary>
	/// The list order sets CarData.index, which init assigns.
	/// </summary>
	public List<CarData> cars;

	/// <summary>
	/// Static, so it survives scene reloads and init runs only once per process.
	/// </summary>
	public static bool didInitExecute = false;

	public static GPGPlayerInfo googleProfile;

	public static GameType gameType;

	public static LaneType laneType;

    public GameObject menuSoundControllerPrefab;

	public GameObject analyticsPrefab;

	public static GoogleAnalyticsV3 analytics;

	/// <summary>
	/// Time.time of the last interactive sign-in, used to decide whether a failure deserves an
	/// error popup.
	/// </summary>
	public static float lastAuthenticationAttempt = 0f;

    public List<iPhoneGeneration> lowEndiPhones;
	#endregion
	
    public static ApplicationController instance;

	public static event ApplicationController.googleProfileChangedDelegate googleProfileChanged;

	public static event ApplicationController.pricesChangedDelegate pricesChanged;

	/// <summary>
	/// Linear search that returns the first car whose model matches, or null if none does.
	/// </summary>
	public static CarData getCarWithModel(string model)
	{
		foreach (CarData car in ApplicationController.instance.cars)
		{
			if (car.model == model)
			{
				return car;
			}
		}
		return null;
	}
	
	private void Awake()
	{
		// A second instance destroys its own GameObject, so the first one stays the only instance.
		if (ApplicationController.instance)
		{
			UnityEngine.Object.DestroyObject(base.gameObject);
			return;
		}
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		ApplicationController.instance = this;
	}
	
	private void Start()
	{
		if (!ApplicationController.didInitExecute)
		{
			ApplicationController.didInitExecute = true;
			this.init();
		}

        analytics.LogScreen(new AppViewHitBuilder().SetScreenName("Main Menu").SetCustomDimension(Constants.analyticsDimensionControl, DataController.instance.controlMode.ToString()).SetCustomDimension(Constants.analyticsDimensionCamera, DataController.instance.cameraMode.ToString()));
	}
	
	private void OnEnable()
	{
		// Each subscription here is removed in OnDisable, so the static events keep no handler of
		// a disabled controller.
		GoogleIABManager.billingSupportedEvent += this.billingSupported;
		GoogleIABManager.queryInventorySucceededEvent += this.queryInventorySucceeded;
		GPGManager.authenticationSucceededEvent += this.authenticationSucceeded;
		GPGManager.authenticationFailedEvent += this.authenticationFailed;
		GPGManager.userSignedOutEvent += this.userSignedOut;
        GPGManager.questCompletedEvent += this.questCompleted;
        GPGManager.questClaimedRewardsForQuestMilestoneEvent += this.questClaimed;
        EtceteraAndroidManager.notificationReceivedEvent += this.openedFromNotification;
		OnlineSettings.settingsReady += this.settingsReady;
		OnlineSettings.settingsChanged += this.settingsChanged;
	}
	
	private void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= this.billingSupported;
		GoogleIABManager.queryInventorySucceededEvent -= this.queryInventorySucceeded;
		GPGManager.authenticationSucceededEvent -= this.authenticationSucceeded;
		GPGManager.authenticationFailedEvent -= this.authenticationFailed;
		GPGManager.userSignedOutEvent -= this.userSignedOut;
        GPGManager.questCompletedEvent -= this.questCompleted;
        GPGManager.questClaimedRewardsForQuestMilestoneEvent -= this.questClaimed;
        EtceteraAndroidManager.notificationReceivedEvent -= this.openedFromNotification;
		OnlineSettings.settingsReady -= this.settingsReady;
		OnlineSettings.settingsChanged -= this.settingsChanged;
	}
	
	private void billingSupported()
	{
		GoogleIAB.queryInventory(OnlineSettings.instance.settings.skus);
	}

    private void questClaimed(GPGQuestMilestone milestone)
    {
        // Reward keys are checked in the order coins, freeCar with freeDuration, unlockCar and
        // ticket, and only the first match is granted.
        Dictionary<string, object> info = milestone.rewardData.dictionaryFromJson();
        UnityEngine.Debug.Log(info.ToString());

        if (info.ContainsKey("coins"))
        {
            int coin = int.Parse(info["coins"].ToString());
            DataController.instance.addCoins(coin);
            PopupController.display(ScriptLocalization.congratulations, ScriptLocalization.coinsaddedforquest.Replace("%1", coin.ToString()));
            PopupController.addButton("OK", null, PopupButtonColor.YELLOW);
        }
        else if (info.ContainsKey("freeCar") && info.ContainsKey("freeDuration"))
        {
            string carModel = info["freeCar"].ToString();
            int duration = int.Parse(info["freeDuration"].ToString());
            // The end time is Unix seconds now plus the duration; 10000 s shows as round(2.78) = 3
            // hours.
            int currentUtcTime = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            int endtime = duration + currentUtcTime;
            int hours = Mathf.RoundToInt(duration / 3600f);
            DataController.instance.setCarFreeUntil(carModel, endtime);

            FreeCarPopupController.display(carModel, hours);
        }
        else if (info.ContainsKey("unlockCar"))
        {
            string carModel = info["unlockCar"].ToString();
            CarData car = getCarWithModel(carModel);
            car.isPurchased = true;
            // The won car is marked purchased and becomes the last selected car through its index.
            DataController.instance.lastSelectedCarIndex = car.index;
            PopupController.display(ScriptLocalization.congratulations, ScriptLocalization.carwonwithquest);
            PopupController.addButton("OK", null, PopupButtonColor.YELLOW);
        }
        else if (info.ContainsKey("ticket"))
        {
            int ticket = int.Parse(info["ticket"].ToString());
            DataController.instance.tickets += ticket;
            PopupController.display(ScriptLocalization.congratulations, ScriptLocalization.ticketwonwithquest.Replace("%1", ticket.ToString()));
            PopupController.addButton("OK", null, PopupButtonColor.YELLOW);
        }
    }

    private void questCompleted(GPGQuest quest)
    {
        PlayGameServices.showStateChangedPopup(quest.questId);
    }

	private void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skuInfos)
	{
		// Every owned purchase returned is consumed, so consumable packs can be bought again.
		string[] productIds = new string[purchases.Count];
		for (int i = 0; i < purchases.Count; i++)
		{
			productIds[i] = purchases[i].productId;
		}
		GoogleIAB.consumeProducts(productIds);
		for (int i = 0; i < skuInfos.Count; i++)
		{
			CoinPackData coinPack = OnlineSettings.getCoinPackWithID(skuInfos[i].productId);
			if (coinPack != null)
			{
				coinPack.price = skuInfos[i].price;
				coinPack.title = skuInfos[i].title;
				coinPack.currency = skuInfos[i].priceCurrencyCode;
				// Store prices arrive in micros: 990000 becomes 0.99. SKUs without a matching coin
				// pack are skipped.
				coinPack.priceDouble = skuInfos[i].priceAmountMicros / 1000000.0;
				coinPack.description = skuInfos[i].description;
			}
		}
		if (ApplicationController.pricesChanged != null)
		{
			ApplicationController.pricesChanged();
		}
	}
	
	private void authenticationFailed(string error)
	{
		LoadingController.hide();
        // The flag is set on every failure, and init skips automatic sign-in while it is set.
        DataController.instance.rejectedSignIn = true;
        // The popup appears only after 10 s of real running time and within 8 s of an interactive
        // attempt; for example, an attempt at 20 s and a failure at 25 s shows it.
        if (Time.realtimeSinceStartup > 10f )
        {
            if (Time.time - ApplicationController.lastAuthenticationAttempt < 8f)
            {
                PopupController.display(ScriptLocalization.error, ScriptLocalization.googleplaysigninerror);
                PopupController.addButton("OK", null, PopupButtonColor.YELLOW);
            }
        }
        
	}
	
	private void authenticationSucceeded(string userId)
	{
		LoadingController.hide();
		googleProfile = PlayGameServices.getLocalPlayerInfo();
		DataController.instance.rejectedSignIn = false;
		if (ApplicationController.googleProfileChanged != null)
		{
			ApplicationController.googleProfileChanged();
		}
		// The sign-in bonus is paid once, guarded by offerGooglePlusCompleted.
		if (!DataController.instance.offerGooglePlusCompleted)
		{
			DataController.instance.offerGooglePlusCompleted = true;
			DataController.instance.addCoins(OnlineSettings.instance.settings.offerGooglePlusCoins);
		}
	}
	
	private void OnApplicationPause(bool isClosed)
	{
		// This acts on resume only: if a profile is cached but the player is no longer signed in,
		// it runs the sign-out path.
		if (isClosed)
		{
			return;
		}
		if (ApplicationController.googleProfile != null && !PlayGameServices.isSignedIn())
		{
			this.userSignedOut();
		}
	}
	
	public void userSignedOut()
	{
		DataController.instance.rejectedSignIn = true;
		googleProfile = null;
		if (ApplicationController.googleProfileChanged != null)
		{
			ApplicationController.googleProfileChanged();
		}
	}
	
	private void settingsChanged()
	{
		// Video ads start only when the video reward is positive, the ad SDK is supported and not
		// yet initialized; precaching is turned off.
		if (OnlineSettings.instance.settings.offerVideoCoins > 0 && !UnityEngine.Advertisements.Advertisement.isInitialized && UnityEngine.Advertisements.Advertisement.isSupported)
		{
			UnityEngine.Advertisements.Advertisement.allowPrecache = false;
			UnityEngine.Advertisements.Advertisement.Initialize(OnlineSettings.instance.settings.offerVideoAppId, false);
		}
	}
	
	private void settingsReady()
	{
		GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
		if (OnlineSettings.instance.settings.offerVideoCoins > 0 && !UnityEngine.Advertisements.Advertisement.isInitialized && UnityEngine.Advertisements.Advertisement.isSupported)
		{
			UnityEngine.Advertisements.Advertisement.allowPrecache = false;
			UnityEngine.Advertisements.Advertisement.debugLevel = UnityEngine.Advertisements.Advertisement.DebugLevel.NONE;
			UnityEngine.Advertisements.Advertisement.Initialize(OnlineSettings.instance.settings.offerVideoAppId, false);
		}
		// Interstitials are requested only above the lowest quality level.
		if (DataController.instance.qualityLevel >0)
		{
			AdMobAndroid.requestInterstital(OnlineSettings.instance.settings.admobInterstitialID);
		}
		PlayGameServices.init("YOUR_PLAY_GAMES_CLIENT_ID", false, true, true);
	}

    public static bool isLowEndDevice()
    {
        return false;
    }

    private void init() 
    {
        QualitySettings.SetQualityLevel(DataController.instance.qualityLevel);
        // −1 is Unity's SleepTimeout.NeverSleep, which keeps the screen from dimming.
        Screen.sleepTimeout = -1;
        // The count is raised before the sign-in check below, so that check includes the current
        // launch.
        DataController.instance.launchCount++;

        if (DataController.instance.qualityLevel > 0)
            Application.targetFrameRate = 60;
        else
            Application.targetFrameRate = 0;

        // Each car and each of its tire, color and decal entries gets its position in its array as
        // index.
        for (int i = 0; i < cars.Count; i++)
        {
            CarData car = cars[i];
            car.index = i;

            for (int j = 0; j < car.availableTires.Length; j++)
            {
                car.availableTires[j].index = j;
            }

            for (int j = 0; j < car.availableColors.Length; j++)
            {
                car.availableColors[j].index = j;
            }

            for (int j = 0; j < car.availableDecals.Length; j++)
            {
                car.availableDecals[j].index = j;
            }
        }

		FacebookAndroid.init(false);

		GameObject analyticsObject = Instantiate(analyticsPrefab) as GameObject;
		DontDestroyOnLoad(analyticsObject);
		analyticsObject.name = "GAv3";
		analytics = analyticsObject.GetComponent<GoogleAnalyticsV3>();

		analytics.androidTrackingCode = OnlineSettings.instance.settings.analyticsPropertyID;
		analytics.IOSTrackingCode = OnlineSettings.instance.settings.analyticsPropertyID;
		analytics.otherTrackingCode = OnlineSettings.instance.settings.analyticsPropertyID;
		
        registerForPushNotifications();
        setupLocalNotifications();

        if (!DataController.instance.rejectedSignIn)
        {
            // Early launches ask for interactive sign-in and record the attempt time; later ones
            // try silent sign-in only.
            if (DataController.instance.launchCount < 3)
            {
                PlayGameServices.authenticate();
                ApplicationController.lastAuthenticationAttempt = Time.time;
            }
            else
            {
                PlayGameServices.attemptSilentAuthentication();
            }
        }
	}

	void openedFromNotification(string extraData) {
		analytics.LogEvent(new EventHitBuilder().SetEventCategory("Push").SetEventAction("Clicked").SetEventLabel(extraData));
	}
    private void setupLocalNotifications()
    {
        // A stored id of 0 means nothing is scheduled; any other id is cancelled before it is
        // rescheduled below.
        if (DataController.instance.pushID1 != 0)
            EtceteraAndroid.cancelNotification(DataController.instance.pushID1);

        if (DataController.instance.pushID2 != 0)
            EtceteraAndroid.cancelNotification(DataController.instance.pushID2);

        if (DataController.instance.pushID3 != 0)
            EtceteraAndroid.cancelNotification(DataController.instance.pushID3);

        if (DataController.instance.pushID4 != 0)
            EtceteraAndroid.cancelNotification(DataController.instance.pushID4);

        if (DataController.instance.pushID5 != 0)
            EtceteraAndroid.cancelNotification(DataController.instance.pushID5);

        DataController.instance.pushID1 = EtceteraAndroid.scheduleNotification(OnlineSettings.instance.settings.pushIDInterval1, "Racing Fever", ScriptLocalization.pushmessage1, ScriptLocalization.pushmessage1, "push1", "small_notification");
        DataController.instance.pushID2 = EtceteraAndroid.scheduleNotification(OnlineSettings.instance.settings.pushIDInterval2, "Racing Fever", ScriptLocalization.pushmessage, ScriptLocalization.pushmessage, "push2", "small_notification");
        DataController.instance.pushID3 = EtceteraAndroid.scheduleNotification(OnlineSettings.instance.settings.pushIDInterval3, "Racing Fever", ScriptLocalization.pushmessage, ScriptLocalization.pushmessage, "push3", "small_notification");

        // The fourth notification is skipped on Thursdays and Fridays. Otherwise its delay is in
        // seconds until the date Next returns: five days ahead is 432000.
        if (DateTime.Today.DayOfWeek != DayOfWeek.Thursday && DateTime.Today.DayOfWeek != DayOfWeek.Friday)
        {
            DateTime date = DateTime.Today.Next(DayOfWeek.Saturday);
            int interval = (int)date.Subtract(DateTime.Today).TotalSeconds;
            DataController.instance.pushID4 = EtceteraAndroid.scheduleNotification(interval, "Racing Fever", ScriptLocalization.pushmessage, ScriptLocalization.pushmessage, "push4", "small_notification");
        }
        DataController.instance.pushID5 = EtceteraAndroid.scheduleNotification(OnlineSettings.instance.settings.pushIDInterval5, "Racing Fever", ScriptLocalization.pushmessage, ScriptLocalization.pushmessage, "push5", "small_notification");
    }
   

    /// <summary>
    /// Unlike questClaimed, each reward key here is handled on its own, so one message can grant
    /// tickets, coins and a free car together.
    /// </summary>
    public void pushNotificationReceived(string jsonData)
    {
        Dictionary<string, object> info = jsonData.dictionaryFromJson();

        if (info.ContainsKey("freeTicket"))
        {
            int ticketCount = Convert.ToInt32(info["freeTicket"]);
            DataController.instance.tickets += ticketCount;
            PopupController.display(ScriptLocalization.congratulations, ScriptLocalization.pushfreeticket.Replace("%1", ticketCount.ToString()));
            PopupController.addButton(ScriptLocalization.no, null, PopupButtonColor.GRAY);
            // Choosing yes opens the bonus game through MenuController.
            PopupController.addButton(ScriptLocalization.yes, () => MenuController.instance.buttonBonusGameClicked(), PopupButtonColor.YELLOW);
        }

        if (info.ContainsKey("freeCoin"))
        {
            int coinCount = Convert.ToInt32(info["freeCoin"]);
            DataController.instance.coins += coinCount;
            PopupController.display(ScriptLocalization.congratulations, ScriptLocalization.coinsadded);
            PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
        }

        if (info.ContainsKey("freeCar") && info.ContainsKey("freeDuration"))
        {
            string carModel = (string)info["freeCar"];
            int duration = Convert.ToInt32(info["freeDuration"]);
            int currentUtcTime = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
            int endtime = duration + currentUtcTime;
            int hours = Mathf.RoundToInt(duration / 3600f);
            DataController.instance.setCarFreeUntil(carModel, endtime);

            FreeCarPopupController.display(carModel, hours);
        }
    }
    private void registerForPushNotifications()
    {
        using (AndroidJavaClass pushHelper = new AndroidJavaClass("mobi.garnodor.pushcampaigns.PushHelper"))
        {
            // The GameObject's name lets native code address messages to this object; the using
            // block releases the Java class reference.
            pushHelper.CallStatic("init", this.gameObject.name);
        }
    }
}
