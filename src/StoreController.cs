/*
 * Runs the store screen. The paid tab sells coin packs through in-app purchases. The free tab pays
 * coins for a Facebook visit, a rating, a Google sign-in, a rewarded video or installing another
 * game. Each offer is hidden when its online reward is below 1 coin, marked complete when the
 * saved data says so, and otherwise shown with its reward. Link-based offers set a flag on click
 * and are credited in OnApplicationPause after more than four seconds away. The video offer is
 * credited by the ad callback; Google sign-in shows completion on the profile event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using I2.Loc;

public class StoreController : MonoBehaviour {
	public GameObject storeGO;
	public GameObject paidTabGO;
	public GameObject freeTabGO;
	
	public Image paidTabButtonHighlight;
	public Text paidTabButtonLabel;
	public Image freeTabButtonHighlight;
	public Text freeTabButtonLabel;
	
	public FreeOffer offerFacebook;
	public FreeOffer offerGooglePlus;
	public FreeOffer offerRate;
	public FreeOffer offerVideo;
	public FreeOffer gameOffer1;
	public FreeOffer gameOffer2;

	/// <summary>
	/// Real time when the app last went to the background. On return it decides whether link-based
	/// offers count.
	/// </summary>
	float timePaused;
	/// <summary>
	/// Set when an offer button leaves the app or starts sign-in. Cleared once that offer's return
	/// has been handled.
	/// </summary>
	bool shouldCheckFacebookLike;
	bool shouldCheckSignin;
	bool shouldCheckRate;
	bool shouldCheckGame1, shouldCheckGame2;
	
	public CoinPack[] coinPacks;

	public static bool isOpen {
		get {
			return instance.storeGO.activeSelf;
		}
	}
	
	private static StoreController _instance;
	public static StoreController instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType<StoreController>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// A busy mini game blocks the store. Otherwise the mini game is closed first, then the active
	/// menu screen is hidden before the store appears.
	/// </summary>
	public void display() {
		if(MiniGameController.isOpen) {
			if(MiniGameController.instance.isBusy) {
				return;
			}
			MiniGameController.instance.buttonBackClicked();
		}

		MenuController.instance.hideActiveScreen();
		storeGO.SetActive(true);
		SharedMenusController.instance.storeOpened();
		updateCoinPackLabels();
		updateOffers();
		// The paid screen is logged whichever tab was last left open.
		ApplicationController.analytics.LogScreen("Store Paid");
	}
	
	void updateGoogleProfile() {
		// Any signed-in profile marks the Google offer complete. The popup and analytics event
		// follow only a sign-in started from the offer button that the saved data has not yet
		// marked complete.
		if(ApplicationController.googleProfile != null) {
			disableOffer(offerGooglePlus);

			if(shouldCheckSignin) {
				shouldCheckSignin = false;

				if(!DataController.instance.offerGooglePlusCompleted) {
					PopupController.display(ScriptLocalization.congratulations,ScriptLocalization.coinsadded);
					PopupController.addButton("OK",null,PopupButtonColor.YELLOW);
					ApplicationController.analytics.LogEvent("Free Store","Earned Coins","Google+",OnlineSettings.instance.settings.offerGooglePlusCoins);
				}
			}
		}
	}
	
	public void hide() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		SharedMenusController.instance.storeClosed();
		MenuController.instance.displayActiveScreen();
		storeGO.SetActive(false);
	}

	void updateOffers() {
		// Offers are hidden when their configured reward is below 1 coin.
		if(OnlineSettings.instance.settings.offerFacebookCoins < 1) {
			hideOffer(offerFacebook);
		}
		else {
			if(DataController.instance.offerFacebookCompleted) {
				disableOffer(offerFacebook);
			}
		}

		if(OnlineSettings.instance.settings.offerGooglePlusCoins < 1) {
			hideOffer(offerGooglePlus);
		}
		else {
			if(DataController.instance.offerGooglePlusCompleted) {
				disableOffer(offerGooglePlus);
			}
		}


		// The video offer also needs an ad that is ready when the store opens.
		if((OnlineSettings.instance.settings.offerVideoCoins < 1) || (!Advertisement.isReady())) {
			hideOffer(offerVideo);
		}
		else {
			showVideoOffer();
		}

		if(OnlineSettings.instance.settings.offerRateCoins < 1) {
			hideOffer(offerRate);
		}
		else {
			if(DataController.instance.offerRateCompleted) {
				disableOffer(offerRate);
			}
			else {
				offerRate.coinLabelGO.GetComponent<Text>().text = OnlineSettings.instance.settings.offerRateCoins.ToString("N0");
			}
		}
		
		if(OnlineSettings.instance.settings.gameOffer1.coins < 1) {
			hideOffer(gameOffer1);
		}
		else {
			// A completed game offer is still filled with its name, reward and icon before it is
			// greyed out.
			if(DataController.instance.offerGameCompleted(OnlineSettings.instance.settings.gameOffer1.name)) {
				showGameOffer1();
				disableOffer(gameOffer1);
			}
			else {
				showGameOffer1();
			}
		}
		
		if(OnlineSettings.instance.settings.gameOffer2.coins < 1) {
			hideOffer(gameOffer2);
		}
		else {
			if(DataController.instance.offerGameCompleted(OnlineSettings.instance.settings.gameOffer2.name)) {
				showGameOffer2();
				disableOffer(gameOffer2);
			}
			else {
				showGameOffer2();
			}
		}
	}
	
	void hideOffer(FreeOffer offer) {
		offer.containerGO.SetActive(false);
	}
	
	void disableOffer(FreeOffer offer) {
		offer.bigTickGO.SetActive(true);
		offer.coinIconGO.SetActive(false);
		offer.coinLabelGO.SetActive(false);
		offer.completeLabelGO.SetActive(true);
		offer.buttonGO.SetActive(false);
		// Dark green (10, 50, 0 out of 255) marks a completed offer. Hiding the button stops it
		// being claimed again from here.
		offer.backgroundSprite.color = new Color(10f/255,50f/255,0);
	}
	
	IEnumerator downloadGameIcon(RawImage uiTexture, string iconURL) {
		// On an error or a missing texture, the image keeps its previous texture.
		WWW www = new WWW(iconURL);
		yield return www;
		if(www.error == null) {
			if(www.texture != null) {
				uiTexture.texture = www.texture;
			}
		}
	}

	void showGameOffer1() {
		FreeOffer offer = gameOffer1;
		GameOfferData gameOffer = OnlineSettings.instance.settings.gameOffer1;
		offer.containerGO.SetActive(true);
		// The %1 placeholder in the localized text becomes the game name.
		offer.descriptionLabel.text = ScriptLocalization.downloadgame.Replace("%1",gameOffer.name);
		offer.coinLabelGO.GetComponent<Text>().text = gameOffer.coins.ToString("N0");
		StartCoroutine(downloadGameIcon(offer.gameIconTexture,gameOffer.icon));
	}

	void showVideoOffer() {
		FreeOffer offer = offerVideo;
		offer.containerGO.SetActive(true);
		offer.coinLabelGO.GetComponent<Text>().text = OnlineSettings.instance.settings.offerVideoCoins.ToString("N0");
	}

	void showGameOffer2() {
		FreeOffer offer = gameOffer2;
		GameOfferData gameOffer = OnlineSettings.instance.settings.gameOffer2;
		offer.containerGO.SetActive(true);
		offer.descriptionLabel.text = ScriptLocalization.downloadgame.Replace("%1",gameOffer.name);
		offer.coinLabelGO.GetComponent<Text>().text = gameOffer.coins.ToString("N0");
		StartCoroutine(downloadGameIcon(offer.gameIconTexture,gameOffer.icon));
	}

	void watchFinished(ShowResult result) {
		// Only a fully watched ad grants coins. Any other result does nothing.
		switch (result) {
		case ShowResult.Finished:
			DataController.instance.addCoins(OnlineSettings.instance.settings.offerVideoCoins);
			PopupController.display(ScriptLocalization.thankyou,ScriptLocalization.coinsadded);
			PopupController.addButton(ScriptLocalization.ok,null,PopupButtonColor.YELLOW);
			ApplicationController.analytics.LogEvent("Free Store","Earned Coins","Video",OnlineSettings.instance.settings.offerVideoCoins);
			updateOffers();
			break;
		}
	}

	public void watchButtonClicked() {
		if(Advertisement.isReady()) {
			MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
			ShowOptions options = new ShowOptions();
			options.pause = true;
			// The ad's result is handled in watchFinished.
			options.resultCallback = watchFinished;
			Advertisement.Show(null,options);
		}
	}

	public void downloadButton1Clicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		// The reward comes later, in OnApplicationPause, when the app returns from the opened
		// page.
		shouldCheckGame1 = true;
		Application.OpenURL(OnlineSettings.instance.settings.gameOffer1.url);
	}

	public void downloadButton2Clicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		shouldCheckGame2 = true;
		Application.OpenURL(OnlineSettings.instance.settings.gameOffer2.url);
	}

	void OnEnable() {
		OnlineSettings.settingsChanged += updateCoinPackLabels;
		ApplicationController.googleProfileChanged += updateGoogleProfile;
		// Billing events are tracked only while this component is enabled.
		GoogleIABManager.purchaseSucceededEvent += trackSucceededPurchase;
		GoogleIABManager.purchaseFailedEvent += trackFailedPurchase;
	}
	void OnDisable() {
		OnlineSettings.settingsChanged -= updateCoinPackLabels;
		ApplicationController.googleProfileChanged -= updateGoogleProfile;
		GoogleIABManager.purchaseSucceededEvent -= trackSucceededPurchase;
		GoogleIABManager.purchaseFailedEvent -= trackFailedPurchase;
	}

	private void trackFailedPurchase(string message, int response) {
		ApplicationController.analytics.LogEvent(new EventHitBuilder().SetEventCategory("Paid Store")
		                                         .SetEventAction("Purchase Failed")
		                                         .SetEventLabel(message));
	}

	private void trackSucceededPurchase(GooglePurchase purchase) {
		//track this purchase in Google Analytics
		CoinPackData coinPack = OnlineSettings.getCoinPackWithID(purchase.productId);
		if(coinPack == null) {
			ApplicationController.analytics.LogItem(purchase.orderId,purchase.productId,purchase.productId,purchase.productId,0,1,"USD");
		}
		else {
			ApplicationController.analytics.LogItem(purchase.orderId,coinPack.title,coinPack.id,"COIN",coinPack.priceDouble,1,coinPack.currency);
		}
	}

	public void buttonOfferFacebookClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		shouldCheckFacebookLike = true;
		displayFacebookPage();
	}
	
	public void buttonOfferRateClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		shouldCheckRate = true;
		Application.OpenURL(OnlineSettings.instance.settings.offerRateURL);
	}
	
	public void buttonOfferGooglePlusClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		shouldCheckSignin = true;
		PlayGameServices.authenticate();
	}

	void displayFacebookPage() {
		StartCoroutine(displayFacebookPageCoroutine());
	}
	
	private IEnumerator displayFacebookPageCoroutine() {
		Application.OpenURL("fb://page/000000000000000");
		// Tries the app link first. If less than three seconds of real time pass during the
		// one-second wait, the app is taken as not opened and the web page opens instead.
		float currentTime = Time.realtimeSinceStartup;
		yield return new WaitForSeconds(1f);
		float passedTime = Time.realtimeSinceStartup - currentTime;
		if(passedTime < 3f) {
			Application.OpenURL("https://www.facebook.com/examplepage");
		}
	}

	void OnApplicationPause(bool isClosed) {
		// Leaving records the real time. Returning after more than 4 seconds credits each offer
		// whose flag is set. A shorter trip leaves the flags set, so a later longer one still
		// counts.
		if(isClosed) {
			timePaused = Time.realtimeSinceStartup;
		}
		else {
			if(Time.realtimeSinceStartup - timePaused > 4f) {
				if(shouldCheckFacebookLike) {
					disableOffer(offerFacebook);
					shouldCheckFacebookLike = false;
					DataController.instance.offerFacebookCompleted = true;
					DataController.instance.addCoins(OnlineSettings.instance.settings.offerFacebookCoins);
					PopupController.display(ScriptLocalization.thankyou,ScriptLocalization.coinsadded);
					PopupController.addButton(ScriptLocalization.ok,null,PopupButtonColor.YELLOW);
					ApplicationController.analytics.LogEvent("Free Store","Earned Coins","Facebook",OnlineSettings.instance.settings.offerFacebookCoins);
				}
				
				if(shouldCheckRate) {
					disableOffer(offerRate);
					if(DataController.instance.offerRateCompleted) {
						return;
					}
					
					shouldCheckRate = false;
					DataController.instance.offerRateCompleted = true;
					// If the rate icon cannot be shown, the plus-one icon is shown instead.
					if(!MenuController.instance.displayRateIcon()) {
						MenuController.instance.displayPlusOneIcon();
					}
					DataController.instance.addCoins(OnlineSettings.instance.settings.offerRateCoins);
					PopupController.display(ScriptLocalization.thankyou,ScriptLocalization.coinsadded);
					PopupController.addButton(ScriptLocalization.ok,null,PopupButtonColor.YELLOW);
					ApplicationController.analytics.LogEvent("Free Store","Earned Coins","Rating",OnlineSettings.instance.settings.offerRateCoins);
				}
				
				if(shouldCheckGame1) {
					disableOffer(gameOffer1);
					shouldCheckGame1 = false;
					// Completion is stored by game name, so a differently named game in the
					// settings counts as a new offer.
					DataController.instance.offerGameSetCompleted(OnlineSettings.instance.settings.gameOffer1.name);
					DataController.instance.addCoins(OnlineSettings.instance.settings.gameOffer1.coins);
					PopupController.display(ScriptLocalization.thankyou,ScriptLocalization.coinsadded);
					PopupController.addButton(ScriptLocalization.ok,null,PopupButtonColor.YELLOW);
					ApplicationController.analytics.LogEvent("Free Store","Earned Coins","Game1",OnlineSettings.instance.settings.gameOffer1.coins);
				}
				
				if(shouldCheckGame2) {
					disableOffer(gameOffer2);
					shouldCheckGame2 = false;
					DataController.instance.offerGameSetCompleted(OnlineSettings.instance.settings.gameOffer2.name);
					DataController.instance.addCoins(OnlineSettings.instance.settings.gameOffer2.coins);
					PopupController.display(ScriptLocalization.thankyou,ScriptLocalization.coinsadded);
					PopupController.addButton(ScriptLocalization.ok,null,PopupButtonColor.YELLOW);
					ApplicationController.analytics.LogEvent("Free Store","Earned Coins","Game2",OnlineSettings.instance.settings.gameOffer2.coins);
				}
			}
		}
	}
	
	public void buttonCoinPackClicked(GameObject buttonGO) {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		CoinPack coinPack = getCoinPackByGameObject(buttonGO);
		// The pack data is looked up now, and its newCoins are granted only when the callback
		// reports success.
		CoinPackData coinPackData = OnlineSettings.getCoinPackWithID(coinPack.id);
		LoadingController.display();
		IAP.purchaseConsumableProduct(coinPack.id,(success,message)=> {
			// The loading overlay is hidden whatever the purchase result.
			LoadingController.hide();
			if(success) {
				DataController.instance.addCoins(coinPackData.newCoins);
			}
			else {
				PopupController.display(ScriptLocalization.error,message);
				PopupController.addButton(ScriptLocalization.ok,null,PopupButtonColor.GRAY);
			}
		});

		ApplicationController.analytics.LogEvent(new EventHitBuilder().SetEventCategory("Paid Store")
		                                         .SetEventAction("Clicked")
		                                         .SetEventLabel(coinPack.id));
	}
	
	/// <summary>
	/// Matches the clicked button against each pack's container and returns null when none matches.
	/// </summary>
	CoinPack getCoinPackByGameObject(GameObject go) {
		for(int i=0; i < coinPacks.Length; i++) {
			if(coinPacks[i].container == go) {
				return coinPacks[i];
			}
		}
		return null;
	}
	
	void updateCoinPackLabels() {
		foreach(CoinPack coinPack in coinPacks) {
			// Each configured pack needs data in the settings, since the result is read without a
			// null check.
			CoinPackData data = OnlineSettings.getCoinPackWithID(coinPack.id);
			coinPack.oldCoinsLabel.text = data.oldCoins.ToString("N0");
			coinPack.newCoinsLabel.text = data.newCoins.ToString("N0");
			coinPack.priceLabel.text = data.price;
		}
	}
	
	public void tabFreeClicked() {
		// Clicking the active tab does nothing. Switching swaps the panels, moves the highlight
		// and greys the other tab's label to 0.67.
		if(freeTabGO.activeSelf) {
			return;
		}
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		paidTabGO.SetActive(false);
		freeTabGO.SetActive(true);
		paidTabButtonHighlight.enabled = false;
		paidTabButtonLabel.color = new Color(0.67f,0.67f,0.67f,1f);
		freeTabButtonLabel.color = Color.white;
		freeTabButtonHighlight.enabled = true;
		ApplicationController.analytics.LogScreen("Store Free");
	}
	
	public void tabPaidClicked() {
		if(paidTabGO.activeSelf) {
			return;
		}
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		paidTabGO.SetActive(true);
		freeTabGO.SetActive(false);
		paidTabButtonHighlight.enabled = true;
		paidTabButtonLabel.color = Color.white;
		freeTabButtonLabel.color = new Color(0.67f,0.67f,0.67f,1f);
		freeTabButtonHighlight.enabled = false;
		ApplicationController.analytics.LogScreen("Store Paid");
	}
}

/// <summary>
/// Inspector binding from a store product id to its button container and price labels.
/// </summary>
[System.Serializable]
public class CoinPack {
	public string id;
	public GameObject container;
	public Text oldCoinsLabel;
	public Text newCoinsLabel;
	public Text priceLabel;
}

/// <summary>
/// UI pieces of one free offer. disableOffer switches them into the completed look.
/// </summary>
[System.Serializable]
public class FreeOffer {
	public GameObject containerGO;
	public Text descriptionLabel;
	public RawImage gameIconTexture;
	public GameObject coinIconGO;
	public GameObject coinLabelGO;
	public GameObject completeLabelGO;
	public Image backgroundSprite;
	public GameObject buttonGO;
	public GameObject bigTickGO;
}
