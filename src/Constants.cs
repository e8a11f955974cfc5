/*
 * Collects compile-time constants the game looks up by name: Google Play Games IDs for
 * achievements, leaderboards and events, the thresholds that decide when each achievement tier is
 * earned, store, social and Google Play configuration strings, and analytics custom dimension
 * indices. Nothing is computed here; the class derives from MonoBehaviour but declares only const
 * fields.
 */
using UnityEngine;

public class Constants : MonoBehaviour
{
	// google play achievement IDs
	public const string achievementNoBrakeBronze = "CgkIicamhfwTEAIQAQ";
	/// <summary>
	/// Seven achievements each have a bronze, silver and gold ID; the three groups list them in the
	/// same order, so the Nth entry of each group belongs to the same achievement.
	/// </summary>
	public const string achievementAroundTheWorldBronze = "CgkIicamhfwTEAIQAg";
	public const string achievementTheChampionBronze = "CgkIicamhfwTEAIQAw";
	public const string achievementOnFireBronze = "CgkIicamhfwTEAIQBA";
	public const string achievementCoffeeBreakBronze = "CgkIicamhfwTEAIQBQ";
	public const string achievementUndeathBronze = "CgkIicamhfwTEAIQBg";
	public const string achievementRichieRichBronze = "CgkIicamhfwTEAIQBw";

	/// <summary>
	/// Silver IDs, in the same achievement order as the bronze group.
	/// </summary>
	public const string achievementNoBrakeSilver = "CgkIicamhfwTEAIQCA";
	public const string achievementAroundTheWorldSilver = "CgkIicamhfwTEAIQCQ";
	public const string achievementTheChampionSilver = "CgkIicamhfwTEAIQCg";
	public const string achievementOnFireSilver = "CgkIicamhfwTEAIQCw";
	public const string achievementCoffeeBreakSilver = "CgkIicamhfwTEAIQDA";
	public const string achievementUndeathSilver = "CgkIicamhfwTEAIQDQ";
	public const string achievementRichieRichSilver = "CgkIicamhfwTEAIQDg";

	/// <summary>
	/// Gold IDs, in the same achievement order as the bronze and silver groups.
	/// </summary>
	public const string achievementNoBrakeGold = "CgkIicamhfwTEAIQDw";
	public const string achievementAroundTheWorldGold = "CgkIicamhfwTEAIQEA";
	public const string achievementTheChampionGold = "CgkIicamhfwTEAIQEQ";
	public const string achievementOnFireGold = "CgkIicamhfwTEAIQEg";
	public const string achievementCoffeeBreakGold = "CgkIicamhfwTEAIQEw";
	public const string achievementUndeathGold = "CgkIicamhfwTEAIQFA";
	public const string achievementRichieRichGold = "CgkIicamhfwTEAIQFQ";

	// google play leaderboard IDs
	public const string leaderboardOneWay = "CgkIicamhfwTEAIQFg";
	/// <summary>
	/// Four leaderboard IDs, one per score table named by the constant.
	/// </summary>
	public const string leaderboardTwoWay = "CgkIicamhfwTEAIQFw";
	public const string leaderboardTimeAttack = "CgkIicamhfwTEAIQGA";
	public const string leaderboardMaxDistance = "CgkIicamhfwTEAIQGQ";

	// google play quest IDs
	public const string eventCoinsCollected = "CgkIicamhfwTEAIQGw";
	/// <summary>
	/// Event IDs, one per tracked action named by the constant.
	/// </summary>
	public const string eventMadeNearMisses = "CgkIicamhfwTEAIQHA";
	public const string eventDrivedKilometers = "CgkIicamhfwTEAIQIA";
	public const string eventDrivedHighSpeed = "CgkIicamhfwTEAIQIQ";
	public const string eventPurchasedRim = "CgkIicamhfwTEAIQIg";
	public const string eventPurchasedCar = "CgkIicamhfwTEAIQIw";
	public const string eventPurchasedColor = "CgkIicamhfwTEAIQJA";
	public const string eventPurchasedVinyl = "CgkIicamhfwTEAIQJQ";

	// consts to check achievement requirements
	public const float achievementNoBrakeBronzeDuration = 20f;
	/// <summary>
	/// Thresholds follow the same achievement order as the IDs, and each grows from bronze through
	/// silver to gold; AroundTheWorld, for example, needs 5000, 15000 and 20000 metres.
	/// </summary>
	public const int achievementAroundTheWorldBronzeMetres = 5000;
	public const int achievementTheChampionBronzeScore = 10000;
	public const int achievementOnFireBronzeCount = 10;
	/// <summary>
	/// CoffeeBreak durations are written as minutes times 60, giving 120, 300 and 600 for bronze,
	/// silver and gold.
	/// </summary>
	public const float achievementCoffeeBreakBronzeDuration = 2 * 60f;
	public const int achievementUndeathBronzeCount = 30;
	public const int achievementRichieRichBronzeCount = 3;

	/// <summary>
	/// Silver thresholds; each lies between the bronze and gold value for the same achievement.
	/// </summary>
	public const float achievementNoBrakeSilverDuration = 50f;
	public const int achievementAroundTheWorldSilverMetres = 15000;
	public const int achievementTheChampionSilverScore = 50000;
	public const int achievementOnFireSilverCount = 30;
	public const float achievementCoffeeBreakSilverDuration = 5 * 60f;
	public const int achievementUndeathSilverCount = 80;
	public const int achievementRichieRichSilverCount = 5;

	/// <summary>
	/// Gold thresholds, the highest tier for each achievement.
	/// </summary>
	public const float achievementNoBrakeGoldDuration = 90f;
	public const int achievementAroundTheWorldGoldMetres = 20000;
	public const int achievementTheChampionGoldScore = 100000;
	public const int achievementOnFireGoldCount = 50;
	public const float achievementCoffeeBreakGoldDuration = 10 * 60f;
	public const int achievementUndeathGoldCount = 150;
	public const int achievementRichieRichGoldCount = 8;



	// android publickey for in-app billing
	public const string androidPublicKey = "YOUR_ANDROID_PUBLIC_KEY";

	// Google play client ID (for achievements, leaderboards, quests, etc.)
	public const string GPGSClientID = "YOUR_GPGS_CLIENT_ID";


	// facebook app ID
	public const string facebookAPPID = "YOUR_FACEBOOK_APP_ID";
	// facebook fan page name
	public const string facebookPage = "racingfevergame";
	/// <summary>
	/// Numeric page ID kept alongside the page name.
	/// </summary>
	public const string facebookPageID = "1533167510285349";
	// google + URL
	public const string googlePlusURL = "https://market.android.com/details?id=mobi.garnodor.racingfever";

	// analytics custom dimensions
	public const int analyticsDimensionControl = 1;
	/// <summary>
	/// Analytics custom dimension indices: 1 for the control setting and 2 for the camera setting,
	/// as their names say.
	/// </summary>
	public const int analyticsDimensionCamera = 2;
}
