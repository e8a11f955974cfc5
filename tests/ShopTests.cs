// The menu's rewards and shops: daily bonus, free-car codes, starter pack, store, cloud save, coin counter, push and
// quest rewards, free-car popup, garage, bonus game; then the rules they rest on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// Menu tests: each reads DataController before and after scripted lines and compares coins,
/// tickets and owned items. The helpers at the end parse screen text and query the key server named
/// in GAME_SERVER.
/// </summary>
public class ShopTests : GameTest
{
	private static DataController Data { get { return DataController.instance; } }

	[Fact]
	public void DailyBonusClaimCountsDownAndOpensTheNextDay()
	{
		// Both balances are noted to measure what each claim adds.
		int coins = Data.coins, tickets = Data.tickets;
		// After a day away, the first day's Claim button is shown.
		Assert.Contains("Day1/Claim/Label: Claim", Do("away 86400", "press Daily Bonus"));
		// Day 1 pays one ticket and no coins. Day 2 is then listed at 1 ticket and 2,000 coins,
		// with a countdown.
		string screen = Do("press Claim", "press Daily Bonus");
		Assert.Equal(coins, Data.coins);
		Assert.Equal(tickets + 1, Data.tickets);
		Assert.Contains("Day1/Claimed: Claimed", screen);
		Assert.Contains("Day2/Gift: 1 tickets / <color=\"#ffd800\">2,000 coins</color>", screen);
		// Being away 10 s and waiting 1 s must take between 10 and 15 s off the countdown.
		TimeSpan left = Clock(Text(screen, "Day2/Wait/TimeLeft"));
		Assert.InRange(Clock(Text(Do("away 10", "wait 1"), "Day2/Wait/TimeLeft")), left - TimeSpan.FromSeconds(15), left - TimeSpan.FromSeconds(10));
		// Another day away makes day 2 claimable, which adds its 2000 coins and second ticket.
		Do("away 86400", "wait 1", "press Claim");
		Assert.Equal(coins + 2000, Data.coins);
		Assert.Equal(tickets + 2, Data.tickets);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Theory]
	[InlineData(0, 0, 0, 1, 1)]
	[InlineData(1, 0, 2000, 1, 2)]
	[InlineData(2, 0, 5000, 1, 3)]
	[InlineData(8, 0, 7000, 2, 9)]
	[InlineData(3, -1, 0, 1, 1)]
	[InlineData(2, 1, 0, 0, 2)]
	public void DailyBonusPaysByStreakDayAndAMissedDayRestartsIt(int lastClaimed, int dueInDays, int coins, int tickets, int claimedDay)
	{
		// Each row gives the last claimed day, when the bonus is due relative to today, what it
		// pays and the day recorded. Due today after day 1 pays 2000 coins and 1 ticket and
		// records day 2. After day 8 it pays 7000 and 2 tickets. Due yesterday (-1) means a day
		// was missed, so day 1 is paid again. Due tomorrow pays nothing and keeps day 2.
		DateTime today = UnbiasedTime.Instance.Now().Date;
		Data.lastClaimedDailyBonusDayNumber = lastClaimed;
		Data.nextBonusDate = today.AddDays(dueInDays);
		int coins0 = Data.coins, tickets0 = Data.tickets;
		Do("tap DailyBonusController.buttonClaimNowClicked");
		Assert.Equal(coins0 + coins, Data.coins);
		Assert.Equal(tickets0 + tickets, Data.tickets);
		Assert.Equal(claimedDay, Data.lastClaimedDailyBonusDayNumber);
		// A paid claim moves the next date to tomorrow, while an unpaid one leaves it where it
		// was.
		Assert.Equal(tickets > 0 ? today.AddDays(1) : today.AddDays(dueInDays), Data.nextBonusDate);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FreeCarKeyIsShownAndTheThirdFriendKeyUnlocksTheCar()
	{
		string screen = Do("press Free Car", "press Get My Key");
		string mine = Text(screen, "ForFriend/Key/Code");
		// A key is six characters drawn from capital letters and the digits 2 to 9, and it must
		// equal the key the server gives for this device's id.
		Assert.Matches("^[A-Z2-9]{6}$", mine);
		Assert.Equal(mine, GetKey(Utilities.UUID));
		// With two keys already collected, one friend's key makes the third; that key is fetched
		// from the server for a new random device id.
		Data.codes = 2;
		screen = Do("press Enter a Key", "type " + GetKey("friend-" + Guid.NewGuid()), "press Done");
		Assert.Contains("Popup/Container/Message: You collected three keys and unlocked your free car!", screen);
		Assert.True(Car("audi_r8").isPurchased);
		screen = Do("press OK");
		// Closing the popup leaves three keys counted and opens the garage, with the key entry
		// gone.
		Assert.Equal(3, Data.codes);
		Assert.Contains("Canvas/Garage/Container/Title: Garage", screen);
		Assert.DoesNotContain("PassCode/Container", screen);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FreeCarKeyAnswersEachServerStatusAndChecksLengthAndOwnKey()
	{
		string me = Utilities.UUID;
		string mine = Text(Do("press Free Car", "press Get My Key"), "ForFriend/Key/Code");
		// A second phone gets its own key. The third phone then opens key entry and stays current
		// for the submissions that follow.
		string friend = Text(OnPhone("friend-" + Guid.NewGuid(), "press Free Car", "press Get My Key"), "ForFriend/Key/Code");
		OnPhone("third-" + Guid.NewGuid(), "press Free Car", "press Enter a Key");
		// The phones here share one data folder, so the accepted key shows in Data.codes as 1.
		Assert.Equal("Key accepted! 2 more keys to unlock your free car.", Submit(friend));
		Assert.Equal(1, Data.codes);
		// The same key again from the same phone, and then from the first phone, gets the two
		// different used-key answers.
		Assert.Equal("You have already used this key.", Submit(friend));
		OnPhone(me, "press Free Car", "press Enter a Key");
		Assert.Equal("This key has already been used by someone else.", Submit(friend));
		// An unknown six-character key is refused as not valid, the first phone's own key as its
		// own, and three characters by length.
		Assert.Equal("This key is not valid.", Submit("IOIOIO"));
		Assert.Equal("You can't use your own key. Ask a friend for theirs!", Submit(mine));
		Assert.Equal("A key has 6 characters.", Submit("ABC"));
		Do("press Get My Key");
		// With the server unreachable, the own-key answer still comes back instead of a connection
		// error, so that check is made without the server. The count stays 1.
		Environment.SetEnvironmentVariable("GAME_SERVER", ClosedServer());
		Assert.Equal("You can't use your own key. Ask a friend for theirs!", Submit(mine));
		Assert.Equal(1, Data.codes);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FreeCarKeysReportAConnectionErrorWhenTheServerIsDown()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", ClosedServer());
		// Getting a key fails with the connection message; the Get My Key button stays and no key
		// is shown.
		string screen = Do("press Free Car", "press Get My Key");
		Assert.Contains("Popup/Container/Message: Please check your internet connection and try again.", screen);
		Assert.Contains("ForFriend/Get My Key/Label: Get My Key", screen);
		Assert.DoesNotContain("ForFriend/Key/", screen);
		Do("press OK", "press Enter a Key");
		// A submitted key gets the same message, the Done button remains for another try, and no
		// key is counted.
		Assert.Equal("Please check your internet connection and try again.", Submit("ABCDEF"));
		Assert.Contains("ForSelf/Key/Done/Label: Done", Player.screen());
		Assert.Equal(0, Data.codes);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void StarterPackShowsItsOfferCountsDownFailsUnpaidAndEndsWhenExpired()
	{
		int coins = Data.coins, tickets = Data.tickets;
		string screen = Do("press Starter Pack");
		Assert.Contains("StarterPack/Container/Car: mustang_gt", screen);
		Assert.Contains("StarterPack/Container/Coins: 25,000 coins", screen);
		Assert.Contains("StarterPack/Container/Tickets: 10 tickets", screen);
		Assert.Contains("StarterPack/Container/OldPrice: $10", screen);
		Assert.Contains("StarterPack/Container/Price: $5", screen);
		TimeSpan left = Clock(Text(screen, "StarterPack/Container/TimeLeft"));
		// Right after launch the 48 h countdown is within 10 s of full.
		Assert.InRange(left, TimeSpan.FromHours(48) - TimeSpan.FromSeconds(10), TimeSpan.FromHours(48));
		// Moving the install time an hour back takes an hour off the countdown, so the countdown
		// is measured from install.
		Data.installTimeStamp -= 3600;
		Assert.InRange(Clock(Text(Do("wait 1"), "StarterPack/Container/TimeLeft")), left - TimeSpan.FromSeconds(3605), left - TimeSpan.FromSeconds(3600));
		// The unpaid purchase shows the failure popup, grants nothing and logs one purchase call
		// for the pack.
		screen = Do("press Buy");
		Assert.Contains("Popup/Container/Message: " + GoogleIAB.PurchaseFailureMessage, screen);
		Assert.Equal(coins, Data.coins);
		Assert.Equal(tickets, Data.tickets);
		Assert.False(Car("mustang_gt").isPurchased);
		Assert.Equal(new[] { "starter_pack" }, IAP.calls);
		// Moving the install time another 48 h back puts the offer past its end, and both its
		// panel and its menu button disappear.
		Data.installTimeStamp -= 172800;
		screen = Do("press OK", "wait 1");
		Assert.DoesNotContain("StarterPack/Container", screen);
		Assert.DoesNotContain("Starter Pack/Label", screen);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void StoreShowsPackPricesAndTabsAndBuysOnlyWhenPaid()
	{
		string screen = Do("press Store");
		// The Paid tab shows each pack's old and new coin amounts and its price, with the Free tab
		// hidden; the two tabs replace each other.
		Assert.Contains("Paid/coinpack1/OldCoins: 5,000", screen);
		Assert.Contains("Paid/coinpack1/NewCoins: 7,500", screen);
		Assert.Contains("Paid/coinpack1/coinpack1/Label: $0.99", screen);
		Assert.Contains("Paid/coinpack4/coinpack4/Label: $19.99", screen);
		Assert.DoesNotContain("Container/Free/", screen);
		screen = Do("press Free Coins");
		Assert.Contains("Free/Video/Watch/Label: Watch", screen);
		Assert.DoesNotContain("Container/Paid/", screen);
		Assert.DoesNotContain("Container/Free/", Do("press Buy Coins"));
		int coins = Data.coins;
		// The failed purchase shows the error popup, clears the loading text and leaves coins
		// unchanged.
		screen = Do("press $0.99");
		Assert.Contains("Popup/Container/Title: Error", screen);
		Assert.Contains("Popup/Container/Message: " + GoogleIAB.PurchaseFailureMessage, screen);
		Assert.DoesNotContain("Loading...", screen);
		Assert.Equal(coins, Data.coins);
		GoogleIAB.testPurchaseSucceeds = true;
		// The store's listing for one pack, as the billing service answers an inventory query.
		GoogleSkuInfo listing = new GoogleSkuInfo { productId = "coinpack2", title = "Bag of Coins", price = "$4.99", priceCurrencyCode = "USD", priceAmountMicros = 4990000 };
		// The private static raiser is called through reflection with no purchases and the one
		// listing, as an inventory answer would arrive; the pack's button then reads $4.99.
		typeof(GoogleIABManager).GetMethod("raiseQueryInventorySucceeded", BindingFlags.NonPublic | BindingFlags.Static)
			.Invoke(null, new object[] { new List<GooglePurchase>(), new List<GoogleSkuInfo> { listing } });
		screen = Do("press OK", "press $4.99", "wait 1");
		// The pack adds 45000 coins and is consumed. The top bar shows the new total with group
		// separators, and analytics logs the item at 4.99 USD, which is 4990000 micros divided by
		// a million.
		Assert.Equal(coins + 45000, Data.coins);
		Assert.Contains("TopBar/Coins: " + (coins + 45000).ToString("N0"), screen);
		Assert.Equal(new[] { "coinpack2" }, GoogleIAB.consumedProducts);
		Assert.Contains(GoogleAnalyticsV3.hits, h => h.StartsWith("item GPA.") && h.Contains("(coinpack2, COIN) 4.99 USD"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void StoreFreeOffersPayOnReturnFromEachOffer()
	{
		int coins = Data.coins;
		// A 2 s absence after opening the page pays nothing; 5 more seconds away pay 250 and mark
		// the offer done.
		Do("press Store", "press Free Coins", "press Like us", "away 2");
		Assert.Equal(coins, Data.coins);
		string screen = Do("away 5");
		Assert.Equal(coins += 250, Data.coins);
		Assert.True(Data.offerFacebookCompleted);
		Assert.Contains("Free/Facebook/Complete: Done", screen);
		Assert.Contains("fb://page/000000000000000", Application.OpenedURLs);
		// Rating opens the URL from online settings and pays 300 after a 5 s absence.
		screen = Do("press OK", "press Rate Us", "away 5");
		Assert.Equal(coins += 300, Data.coins);
		Assert.True(Data.offerRateCompleted);
		Assert.Contains("Free/Rate/Complete: Done", screen);
		Assert.Contains(OnlineSettings.instance.settings.offerRateURL, Application.OpenedURLs);
		// A watched video pays 100 at once and counts one ad shown.
		screen = Do("press OK", "press Watch");
		Assert.Equal(coins += 100, Data.coins);
		Assert.Equal(1, Advertisement.shownCount);
		Assert.Contains("Popup/Container/Title: Thank You!", screen);
		// Both game downloads are paid after one absence, 1250 in all. The completed games are
		// stored with each name after a colon.
		screen = Do("press OK", "press Download Highway Escape", "press Download Drift King", "away 5");
		Assert.Equal(coins += 1250, Data.coins);
		Assert.Contains("Free/Game1/Complete: Done", screen);
		Assert.Contains("Free/Game2/Complete: Done", screen);
		Assert.Equal(":Highway Escape:Drift King", Data.offerGamesCompleted);
		Assert.Contains("https://web.example/games/drift-king", Application.OpenedURLs);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CloudSaveSavesThenOverwritesLoadsAndReportsAFailedLoad()
	{
		// With no snapshot yet, Cloud Save saves directly, and the single snapshot describes the
		// starting progress.
		string screen = Do("press Settings", "press Cloud Save");
		Assert.Contains("Popup/Container/Message: Your progress has been saved to the cloud.", screen);
		GPGSnapshot saved = Assert.Single(PlayGameServices.snapshots).Value;
		Assert.Equal("1 cars, 250 coins, 0 tickets", saved.metadata.description);
		Data.coins = 900;
		// With a snapshot present, Cloud Save asks whether to load or overwrite; Overwrite stores
		// the 900 coins.
		screen = Do("press OK", "press Cloud Save");
		Assert.Contains("Popup/Container/Message: Load this saved game, or overwrite it with your current progress?", screen);
		Do("press Overwrite");
		Assert.Equal(900, CloudSaveData.unserialize(PlayGameServices.snapshots[saved.metadata.name].snapshotData).coins);
		Data.coins = 5;
		// Load brings the 900 back over the current 5.
		screen = Do("press OK", "press Cloud Save", "press Load");
		Assert.Contains("Popup/Container/Message: Your saved game has been loaded.", screen);
		Assert.Equal(900, Data.coins);
		Do("press OK", "press Cloud Save");
		// With the snapshots gone, Load reports the missing name, clears the loading text and
		// leaves the coins as they were.
		PlayGameServices.snapshots.Clear();
		screen = Do("press Load");
		Assert.Contains("Popup/Container/Title: ERROR", screen);
		Assert.Contains("Popup/Container/Message: No saved game named " + saved.metadata.name + ".", screen);
		Assert.DoesNotContain("Loading...", screen);
		Assert.Equal(900, Data.coins);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CoinCounterCountsToTheNewTotal()
	{
		// The balance goes from 250 to 1250. Half a second in, the top bar shows a value strictly
		// between, and after 1.5 s it shows the new total.
		Data.addCoins(1000);
		Assert.InRange(Shown(Do("wait 0.5")), 251, 1249);
		Assert.Equal(1250, Shown(Do("wait 1")));
		// Removing the coins counts back down the same way to 250.
		Data.removeCoins(1000);
		Assert.InRange(Shown(Do("wait 0.5")), 251, 1249);
		Assert.Equal(250, Shown(Do("wait 1")));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Theory]
	[InlineData("ApplicationController pushNotificationReceived {\"freeTicket\":3}", "You got 3 free tickets! Play the bonus game now?", 0, 3, null)]
	[InlineData("ApplicationController pushNotificationReceived {\"freeCoin\":500}", "Coins have been added to your account.", 500, 0, null)]
	[InlineData("ApplicationController pushNotificationReceived {\"freeCar\":\"mustang_gt\",\"freeDuration\":7200}", "You can drive this car for free for 2 hours!", 0, 0, "mustang_gt")]
	[InlineData("GPGManager deliverQuestRewardClaimed q1 m1 {\"coins\":400}", "400 coins have been added for completing the quest.", 400, 0, null)]
	[InlineData("GPGManager deliverQuestRewardClaimed q1 m1 {\"freeCar\":\"viper_gts\",\"freeDuration\":3600}", "You can drive this car for free for 1 hours!", 0, 0, "viper_gts")]
	[InlineData("GPGManager deliverQuestRewardClaimed q1 m1 {\"unlockCar\":\"audi_r8\"}", "You won a new car with your quest!", 0, 0, "audi_r8")]
	[InlineData("GPGManager deliverQuestRewardClaimed q1 m1 {\"ticket\":2}", "You won 2 tickets with your quest!", 0, 2, null)]
	public void PushAndQuestRewardsAreGrantedAndShown(string message, string shown, int coins, int tickets, string car)
	{
		// Each message is delivered to the named object and method with its JSON. The popup must
		// show the expected text, and only the stated coins, tickets and car may be added.
		int coins0 = Data.coins, tickets0 = Data.tickets;
		string screen = Do("send " + message);
		Assert.Contains(": " + shown, screen);
		Assert.Equal(coins0 + coins, Data.coins);
		Assert.Equal(tickets0 + tickets, Data.tickets);
		// Only the starting car and any rewarded one are owned, and a car free for a time counts
		// as purchased. Durations turn into hours: 7200 s shows as 2, and 3600 s as 1.
		Assert.Equal(car != null ? new[] { "golf_r4", car } : new[] { "golf_r4" }, Cars.models.Where(m => Car(m).isPurchased));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CompletedQuestShowsTheStateChangedPopup()
	{
		// Completing a quest asks the games service to show its state-changed popup for that quest
		// id.
		Do("send GPGManager deliverQuestCompleted q7");
		Assert.Contains("showStateChangedPopup q7", PlayGameServices.calls);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FreeCarPopupShowsTheCarAndHoursAndCloses()
	{
		// 86400 s shows as 24 hours, the popup's image is the car's texture, and OK closes it.
		string screen = Do("send ApplicationController pushNotificationReceived {\"freeCar\":\"audi_r8\",\"freeDuration\":86400}");
		Assert.Contains("FreeCarPopup/Container/Title: Free Car", screen);
		Assert.Contains("FreeCarPopup/Container/Message: You can drive this car for free for 24 hours!", screen);
		Assert.Equal("audi_r8", UnityEngine.Object.FindObjectOfType<FreeCarPopupController>().carTexture.texture.name);
		Assert.DoesNotContain("FreeCarPopup/Container", Do("press OK"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CloudLoadRestoresTheSavedProgressAndDropsLaterProgress()
	{
		// Saved progress: 1234 coins, 5 tickets, one bought car with two speed upgrades and one
		// handling upgrade, its third colour bought and selected, that car chosen and one level
		// unlocked.
		CarData viper = Car("viper_gts");
		Data.coins = 1234;
		Data.tickets = 5;
		viper.isPurchased = true;
		viper.increaseMaxSpeedUpgradeLevel();
		viper.increaseMaxSpeedUpgradeLevel();
		viper.increaseHandlingUpgradeLevel();
		Data.setGarageItemPurchased("viper_gts", viper.availableColors[2]);
		Data.setLastSelectedColorForCar("viper_gts", 2);
		Data.lastSelectedCarIndex = viper.index;
		Data.unlockLevel("city");
		Do("press Settings", "press Cloud Save", "press OK");
		// After the save come more changes: coins, tickets, another car, a third speed upgrade, a
		// fourth colour and another level.
		Data.coins = 1;
		Data.tickets = 0;
		Car("audi_r8").isPurchased = true;
		viper.increaseMaxSpeedUpgradeLevel();
		Data.setGarageItemPurchased("viper_gts", viper.availableColors[3]);
		Data.unlockLevel("winter");
		// Loading drops every later change, leaving two speed upgrades, the first and third
		// colours owned, and only the levels unlocked at save time.
		Do("press Cloud Save", "press Load");
		Assert.Equal(1234, Data.coins);
		Assert.Equal(5, Data.tickets);
		Assert.Equal(new[] { "golf_r4", "viper_gts" }, Cars.models.Where(m => Car(m).isPurchased));
		Assert.Equal(new[] { 2, 1, 0, 0 }, new[] { viper.maxSpeedUpgradeLevel, viper.handlingUpgradeLevel, viper.brakingUpgradeLevel, viper.accelerationUpgradeLevel });
		Assert.Equal(new[] { true, false, true, false }, viper.availableColors.Select(c => Data.isGarageItemPurchased("viper_gts", c)));
		Assert.Equal(2, viper.lastSelectedColor.index);
		Assert.Equal(viper.index, Data.lastSelectedCarIndex);
		Assert.Equal(new[] { true, false, true, false }, new[] { "village", "desert", "city", "winter" }.Select(Data.isLevelUnlocked));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void StoreGooglePlusOfferShowsTheCoinsAddedOnceSignedIn()
	{
		Data.offerGooglePlusCompleted = false;
		// Sign-in fails at launch, so the Google+ offer stays open. The offer then signs in, pays
		// the coins set in online settings and logs an analytics event.
		PlayGameServices.signInFails = true;
		Relaunch();
		PlayGameServices.signInFails = false;
		int coins = Data.coins;
		string screen = Do("press Store", "press Free Coins", "press Google+");
		Assert.Contains("Popup/Container/Message: Coins have been added to your account.", screen);
		Assert.Equal(coins + OnlineSettings.instance.settings.offerGooglePlusCoins, Data.coins);
		Assert.Contains("event Free Store/Earned Coins/Google+/" + OnlineSettings.instance.settings.offerGooglePlusCoins, GoogleAnalyticsV3.hits);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void GarageBrowsesBuysUpgradesAndCustomizesACarThatStaysSo()
	{
		// Next shows the second car at 45000, and with the starting coins Buy is refused.
		string screen = Do("press Play Now", "press Next");
		Assert.Contains("Garage/Container/Name: viper_gts", screen);
		Assert.Contains("Garage/Container/Price: 45000", screen);
		Assert.Contains("Popup/Container/Message: You don't have enough coins for this item.", Do("press Buy"));
		Assert.False(Car("viper_gts").isPurchased);
		// With 200000 coins, buying leaves 155000 and marks the car owned.
		Data.coins = 200000;
		screen = Do("press OK", "press Buy");
		Assert.Equal(155000, Data.coins);
		Assert.True(Car("viper_gts").isPurchased);
		Assert.Contains("Garage/Container/Owned: Owned", screen);
		Assert.Contains("Upgrades/Upgrade Handling/Price: 4500", screen);
		// Six handling upgrades cost 4500, 6700, 9000, 11200, 13500 and 15700, 60600 in all. That
		// leaves 94400 and a handling stat of 135.
		for (int level = 0; level < 6; level++)
		{
			screen = Do("press Upgrade Handling");
		}
		Assert.Equal(155000 - 4500 - 6700 - 9000 - 11200 - 13500 - 15700, Data.coins);
		Assert.Contains("Stats/Handling: Handling: 135", screen);
		Assert.Contains("Upgrades/Upgrade Handling/Price: Max", screen);
		// At the top level the price reads Max, and another press charges nothing.
		int coins = Data.coins;
		Do("press Upgrade Handling");
		Assert.Equal(coins, Data.coins);
		Assert.Equal(6, Car("viper_gts").handlingUpgradeLevel);
		// The second colour costs 1000.
		Do("press Customize", "press Color 2", "press Select");
		Assert.Equal(coins - 1000, Data.coins);
		// After relaunch the garage opens on the same car with colour index 1, the Color 2 button,
		// which is now owned and shows no price. Color 3 still costs 1000.
		Relaunch();
		screen = Do("press Play Now", "press Customize");
		Assert.Contains("Garage/Container/Name: viper_gts", screen);
		Assert.Equal(1, Car("viper_gts").lastSelectedColor.index);
		Assert.DoesNotContain("BottomMenu/Color 2/Price", screen);
		Assert.Contains("BottomMenu/Color 3/Price: 1000", screen);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void GarageRefusesAnUpgradeOrItemItCantPayForAndShowsAFreeCarsHours()
	{
		// With 900 coins, the first max-speed upgrade and the second tire are both refused, and
		// nothing changes.
		Data.coins = 900;
		string screen = Do("press Play Now", "press Upgrade Max Speed");
		Assert.Contains("Popup/Container/Message: You don't have enough coins for this upgrade.", screen);
		screen = Do("press OK", "press Customize", "press Tire 2");
		Assert.Contains("Popup/Container/Message: You don't have enough coins for this item.", screen);
		Assert.Equal(900, Data.coins);
		Assert.Equal(0, Car("golf_r4").maxSpeedUpgradeLevel);
		Assert.Equal(0, Car("golf_r4").lastSelectedTire.index);
		// A car free for 2 h shows its hours in place of the price and has no Buy button; two Next
		// presses reach it.
		Data.setCarFreeUntil("audi_r8", Utilities.currentTimestamp + 7200);
		screen = Do("press OK", "press Next", "press Next");
		Assert.Contains("Garage/Container/Price: You can drive this car for free for 2 hours!", screen);
		Assert.DoesNotContain("Garage/Container/Buy", screen);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BonusGameSpinNeedsATicketAndPaysThePrizeItShows()
	{
		int coins = Data.coins;
		// Spinning without a ticket is refused and changes nothing.
		string screen = Do("press Bonus Game", "press Spin");
		Assert.Contains("Popup/Container/Message: You have no tickets left.", screen);
		Assert.Equal(coins, Data.coins);
		Assert.Equal(0, Data.tickets);
		Data.tickets = 1;
		// With one ticket the spin spends it. Back does nothing while the wheel is busy, so the
		// bonus game stays on screen.
		screen = Do("press OK", "press Spin", "press Back");
		Assert.Contains("BonusGame/Container/Tickets: Tickets: 0", screen);
		Assert.True(MiniGameController.instance.isBusy);
		// After 2 s the prize popup's first word is the amount, paid in coins or tickets as the
		// text says.
		string prize = Text(Do("wait 2"), "Popup/Container/Message");
		Assert.False(MiniGameController.instance.isBusy);
		int amount = int.Parse(prize.Split(' ')[0]);
		if (prize.EndsWith(" coins"))
		{
			Assert.Equal(coins + amount, Data.coins);
		}
		else
		{
			Assert.Equal(prize, amount + " tickets");
			Assert.Equal(amount, Data.tickets);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	private static CarData Car(string model)
	{
		return ApplicationController.getCarWithModel(model);
	}

	// The text of the screen line whose path ends with the given one.
	private static string Text(string screen, string path)
	{
		// The last screen line containing the path followed by ": " is used, so a longer path
		// ending the same way also matches. Trailing carriage returns are dropped from each line
		// first.
		string line = screen.Split('\n').Select(l => l.TrimEnd('\r')).LastOrDefault(l => l.Contains(path + ": "));
		// A missing line fails with the whole screen in the message.
		Assert.True(line != null, "no " + path + " on screen:\n" + screen);
		return line.Substring(line.IndexOf(path + ": ") + path.Length + 2);
	}

	private static TimeSpan Clock(string hms)
	{
		// Reads hours, minutes and seconds, where hours may exceed 23; for example, 47:59:55 gives
		// 47 h 59 m 55 s.
		int[] n = hms.Split(':').Select(int.Parse).ToArray();
		return new TimeSpan(n[0], n[1], n[2]);
	}

	private static int Shown(string screen)
	{
		// The top bar groups thousands, as in 1,250, which AllowThousands accepts under the
		// current culture.
		return int.Parse(Text(screen, "TopBar/Coins"), NumberStyles.AllowThousands);
	}

	// Types a key into the open entry, presses Done, closes the answer's popup and returns its message.
	private static string Submit(string key)
	{
		string message = Text(Do("type " + key, "press Done"), "Popup/Container/Message");
		// Closing the answer's popup leaves the key entry ready for the next submission.
		Do("press OK");
		return message;
	}

	private static string GetKey(string device)
	{
		// The server's JSON answer carries the key in its data field.
		return Ask("getkey?device_id=" + device)["data"].ToString();
	}

	private static JObject Ask(string query)
	{
		// A new client is made per request, and waiting on Result keeps the test synchronous; a
		// failed request throws out of the test.
		using (HttpClient client = new HttpClient())
		{
			return JObject.Parse(client.GetStringAsync("http://" + Environment.GetEnvironmentVariable("GAME_SERVER") + "/" + query).Result);
		}
	}

	// The app launched again as another phone (the device id changed, this test's data folder kept); runs the lines
	// there and returns the screen.
	private static string OnPhone(string device, params string[] lines)
	{
		// The id is set before Relaunch so that the new launch runs as that device.
		Environment.SetEnvironmentVariable("GAME_DEVICE_ID", device);
		Relaunch();
		return Do(lines);
	}

	private static string ClosedServer()
	{
		// Binding port 0 lets the system pick a free loopback port. Stopping the listener leaves
		// nothing on that port, so connections to it fail and the game takes its connection-error
		// path.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return "127.0.0.1:" + port;
	}
}
