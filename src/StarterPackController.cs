/*
 * Shows a time-limited starter pack offer built from the online settings. It fills labels for
 * coins, tickets, a crossed-out price at double the real price, and a countdown from the install
 * timestamp plus the pack duration. display fills and shows the panel a frame later and enables
 * the component so Update drives the countdown. hide turns both off. When time runs out, the panel
 * hides and the menu shows the starter pack icon. A successful purchase grants the rewards and
 * selects the pack's car.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;

public class StarterPackController : MonoBehaviour {
	public GameObject container;

	public Text coinLabel;
	public Text ticketLabel;
	public Text oldPriceLabel;
	public Text priceLabel;

	public Text timeLeftLabel;
	/// <summary>
	/// Static and started at -5 so the first updateTimer call passes the check at once. After that,
	/// refreshes run about once per second.
	/// </summary>
	public static float lastTimerUpdate = -5f;
	public static bool isTimerActive;

	private static StarterPackController _instance;
	public static StarterPackController instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType<StarterPackController>();
			}
			return _instance;
		}
	}

	// Use this for initialization
	void Start () {
		updateValues();
	}

	void OnEnable() {
		OnlineSettings.settingsChanged += updateValues;
	}
	void OnDisable() {
		OnlineSettings.settingsChanged -= updateValues;
	}
	
	void updateValues () {
		// The settings may hold no starter pack yet. The labels then stay unchanged until
		// settingsChanged fires again.
		if(OnlineSettings.instance.settings.starterPack == null) {
			return;
		}

		coinLabel.text = string.Format(ScriptLocalization.bonus_coin,OnlineSettings.instance.settings.starterPack.coins.ToString("N0"));
		ticketLabel.text = string.Format(ScriptLocalization.bonus_ticket,OnlineSettings.instance.settings.starterPack.tickets);
		// The old price shown is twice the price, rounded: a price of 5 shows 10.
		oldPriceLabel.text = OnlineSettings.instance.settings.starterPack.currency + Mathf.RoundToInt((float)OnlineSettings.instance.settings.starterPack.price*2f).ToString("N0");
		priceLabel.text = OnlineSettings.instance.settings.starterPack.currency + OnlineSettings.instance.settings.starterPack.price.ToString("N0");

		updateTimer();
	}
	
	public IEnumerator displayDelayed() {
		// The labels are filled before the container becomes active, one frame after display is
		// called.
		yield return new WaitForEndOfFrame();
		updateValues();
		container.SetActive(true);
	}

	public static void display() {
		instance.StartCoroutine(instance.displayDelayed());
		// Enabling the component lets Update tick the countdown. hide disables it again.
		instance.enabled = true;
	}

	public void buttonCloseClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		hide();
	}
	
	void Update() {
		updateTimer();
	}

	void updateTimer() {
		if(lastTimerUpdate < Time.time - 1f) {
			if(OnlineSettings.instance.settings.starterPack == null) {
				return;
			}

			lastTimerUpdate = Time.time;
			// Whole seconds since the Unix epoch in UTC. Time left is install time + duration −
			// now. Install 1000, duration 86400 and now 50000 leave 37400 s, shown as 10:23:20.
			// Hours come from floored TotalHours, so 30 hours shows as 30:00:00.
			int unixTimestamp = (int)(DateTime.UtcNow.Subtract(new DateTime(1970,1,1)).TotalSeconds);
			int installTimestamp = DataController.instance.installTimeStamp;
			TimeSpan timeLeft = TimeSpan.FromSeconds(installTimestamp + OnlineSettings.instance.settings.starterPack.duration - unixTimestamp);

			timeLeftLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", Mathf.FloorToInt((float)timeLeft.TotalHours),timeLeft.Minutes,timeLeft.Seconds);
			// Under one second left, including any negative value, the panel hides and the menu
			// shows the icon instead.
			if(timeLeft.TotalSeconds < 1) {
				hide();
				MenuController.instance.displayStarterPackIcon();
			}
		}
	}

	public static bool isOpen {
		get {
			return instance.container.activeSelf;
		}
	}

	public void hide() {
		container.SetActive(false);
		instance.enabled = false;
	}

	public void buttonBuyClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		LoadingController.display();
		IAP.purchaseConsumableProduct("starter_pack",(success,message)=> {
			LoadingController.hide();
			if(success) {
				DataController.instance.addCoins(OnlineSettings.instance.settings.starterPack.coins);
				DataController.instance.tickets += OnlineSettings.instance.settings.starterPack.tickets;
				DataController.instance.setCarPurchased(OnlineSettings.instance.settings.starterPack.carModel,true);
				DataController.instance.lastSelectedCarIndex = ApplicationController.getCarWithModel(OnlineSettings.instance.settings.starterPack.carModel).index;
				// An install time of 1 puts the deadline in the past for any ordinary duration, so
				// the next timer check treats the pack as expired.
				DataController.instance.installTimeStamp = 1;
				hide();
			}
			else {
				PopupController.display(ScriptLocalization.error,message);
				PopupController.addButton(ScriptLocalization.ok,null,PopupButtonColor.GRAY);
			}
		});

		// Logged at click time, before the purchase callback reports a result.
		ApplicationController.analytics.LogEvent(new EventHitBuilder().SetEventCategory("Paid Store")
		                                 .SetEventAction("Clicked")
		                                 .SetEventLabel("starter_pack"));
	}
}
