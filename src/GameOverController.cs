/*
 * Runs the game-over screen. displayGameOverScreen fills the point labels and caches coin amounts
 * from GameController's final values, then shows the panel. It also credits coins, stores records,
 * reports events, leaderboard scores and achievements, and handles ads. Update then counts the
 * coin labels up during the window whose start and end times displayGameOverScreen writes. Those
 * coin fields and the two animation times are the only state shared between the methods. A new
 * record also starts a short stamp animation, and hideGameOverScreen closes the panel and removes
 * the banner.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using I2.Loc;

public class GameOverController : MonoBehaviour {

	public	GameObject	container;
	
	public	GameObject[]	pointGameObjects;
	public	GameObject		wrongLaneRowGO;

	public	Text[]		coinLabels;

	public	Text	scorePointsLabel;
	public	Text	distancePointsLabel;
	public	Text	nearpassPointsLabel;
	public	Text	highspeedPointsLabel;
	public	Text	wronglanePointsLabel;

	public	Text	scoreCoinsLabel;
	public	Text	distanceCoinsLabel;
	public	Text	nearpassCoinsLabel;
	public	Text	highspeedCoinsLabel;
	public	Text	wronglaneCoinsLabel;
	public	Text	totalCoinsLabel;

	public	Text	newHighScore;

	private	int		scoreCoins;
	private	int		distanceCoins;
	private	int		nearpassCoins;
	private	int		highspeedCoins;
	private	int		wronglaneCoins;
	private	int		totalCoins;
	private	float	coinAnimationStartTime;
	private	float	coinAnimationEndTime;

	/// <summary>
	/// Backing field for the singleton; Start overwrites it with this component.
	/// </summary>
	private	static GameOverController	_instance;
	
	/// <summary>
	/// Until Start has run, the getter searches the scene with FindObjectOfType, so early callers
	/// still reach the scene's controller. If none exists it returns null.
	/// </summary>
	public static GameOverController instance
	{
		get
		{
			if ( _instance == null )
			{
				_instance = FindObjectOfType<GameOverController>();
			}
			
			return _instance;
		}
	}

	void Start() {
	
		_instance = this;
	}

	/// <summary>
	/// Reads the container's own active flag, not whether it is visible through its parents.
	/// </summary>
	public	static bool		isOpen
	{
		get
		{
			return instance.container.activeSelf;
		}
	}
	
	public	void		displayGameOverScreen()
	{
		// The wrong-lane row is hidden for one-way roads and shown for every other lane type.
		if ( ApplicationController.laneType == LaneType.ONE_WAY )
			wrongLaneRowGO.SetActive( false );
		else
			wrongLaneRowGO.SetActive( true );

		// Activates this object so Update and the record coroutine can run.
		gameObject.SetActive( true );

		// Caches the coin amounts before the animation window opens, because Update reads them
		// from the next frame on.
		prepareValues();

		coinAnimationStartTime = Time.time;
		// The 1.3 s window matches the total label's lerp length in Update.
		coinAnimationEndTime = Time.time + 1.3f;

		container.SetActive( true );

		// Coins are credited here at once, so the counting in Update is for display only.
		DataController.instance.highscoreForMaxDistance = GameController.getFinalDistance();
		DataController.instance.addCoins( totalCoins );

		// Events are sent only when signed in. Distance and high-speed duration are rounded to the
		// nearest integer, e.g. 12.46 gives 12.
		if ( PlayGameServices.isSignedIn() )
		{
			PlayGameServices.incrementEvent("EVENT_ID_COINS", totalCoins);
			PlayGameServices.incrementEvent("EVENT_ID_NEAR_PASS", GameController.getFinalNearPass());
			PlayGameServices.incrementEvent("EVENT_ID_DISTANCE", Mathf.RoundToInt(GameController.getFinalDistance()));
			PlayGameServices.incrementEvent("EVENT_ID_HIGH_SPEED", Mathf.RoundToInt(GameController.finalHighspeedDuration));
		}
		
		SoundController.instance.playFromPool( AudioType.COIN_COUNTING );
		
		newHighScore.enabled = false;
		
		// Becomes true only when a mode-specific stored score is beaten. The whole record and
		// leaderboard block is skipped when OnlineSettings.instance is null.
		bool	hasSetNewRecord = false;
		if ( OnlineSettings.instance != null )
		{
			if ( ApplicationController.gameType == GameType.STANDARD )
			{
				if ( ApplicationController.laneType == LaneType.ONE_WAY )
				{
					if ( PlayGameServices.isSignedIn() )
					{
						PlayGameServices.submitScore( "LEADERBOARD_ID_ONE_WAY", (long)GameController.getFinalScore(), string.Empty );
					}

					// The comparison is strict, so equalling the stored score is not a new record.
					// The int cast drops any fractional part of the score.
					if ( DataController.instance.highscoreForOneWay < (int)GameController.getFinalScore() )
					{
						DataController.instance.highscoreForOneWay = (int)GameController.getFinalScore();
						hasSetNewRecord = true;
					}
				}
				else
				{
					if ( PlayGameServices.isSignedIn() )
					{
						PlayGameServices.submitScore( "LEADERBOARD_ID_TWO_WAY", (long)GameController.getFinalScore(), string.Empty );
					}
					
					if ( DataController.instance.highscoreForTwoWay < (int)GameController.getFinalScore() )
					{
						DataController.instance.highscoreForTwoWay = (int)GameController.getFinalScore();
						hasSetNewRecord = true;
					}
				}
			}
			else if ( ApplicationController.gameType == GameType.TIME_ATTACK )
			{
				if ( PlayGameServices.isSignedIn() )
				{
					PlayGameServices.submitScore( "LEADERBOARD_ID_TIME_ATTACK", (long)GameController.getFinalScore(), string.Empty );
				}

				if ( DataController.instance.highscoreForTimeAttack < (int)GameController.getFinalScore() )
				{
					DataController.instance.highscoreForTimeAttack = (int)GameController.getFinalScore();
					hasSetNewRecord = true;
				}
			}

			// The distance board is fed for every game type, including those with no mode board
			// such as free ride.
			if ( PlayGameServices.isSignedIn() )
			{
				// Distance is sent as hundredths of a kilometre, e.g. 3.478 gives 347.8, truncated
				// to 347.
				PlayGameServices.submitScore( "LEADERBOARD_ID_DISTANCE", (long)(GameController.getFinalDistance()*100f), string.Empty );
			}
		}
		
		// Interstitials run only above quality level 0. A ready ad is shown when DataController
		// allows it, and its display is recorded first. When none is ready, one is requested, so a
		// later game over can show it.
		if ( DataController.instance.qualityLevel > 0 )
		{
			if ( AdMobAndroid.isInterstitalReady() )
			{
				if ( DataController.instance.shouldDisplayInterstitials )
				{
					DataController.instance.recordInterstitialDisplay();
					AdMobAndroid.displayInterstital();
				}
			}
			else
			{
				AdMobAndroid.requestInterstital( OnlineSettings.instance.settings.admobInterstitialID );
			}
		}
		
		// A banner is created on every display; hideGameOverScreen destroys it.
		AdMobAndroid.createBanner( OnlineSettings.instance.settings.admobBannerID, AdMobAndroidAd.smartBanner, AdMobAdPlacement.BottomCenter );
	
		unlockAchievements();

		ApplicationController.analytics.LogScreen("Game Over");

		// newHighScore was disabled above, so without a record it stays hidden.
		if ( hasSetNewRecord )
			StartCoroutine( highScoreAnimation() );
	}

	/// <summary>
	/// Waits 0.5 s and plays the record sound. Over 0.15 s it then shrinks the label from 4x to 1x,
	/// turns it from 10° to 0° and fades the same orange from alpha 0 to 1.
	/// </summary>
	private	IEnumerator		highScoreAnimation()
	{
		yield return new WaitForSeconds( 0.5f );

		SoundController.instance.playFromPool( AudioType.UI_HIGHSCORE );

		float		start = Time.time;
		float		duration = 0.15f;
		float		end = start + duration;
		Vector3		startScale = Vector3.one * 4;
		Vector3		endScale = Vector3.one;
		Color		startColor = new Color(1f, 0.77f, 0f, 0f);
		Color		endColor = new Color(1f, 0.77f, 0f, 1f);
		Quaternion	startRotation = Quaternion.Euler( 0f, 0f, 10f );
		Quaternion	endRotation = Quaternion.Euler( 0f, 0f, 0f );

		newHighScore.enabled = true;

		while ( Time.time < end )
		{
			newHighScore.rectTransform.localScale = Vector3.Lerp( startScale, endScale, (Time.time-start) / duration );
			newHighScore.rectTransform.localRotation = Quaternion.Lerp( startRotation, endRotation, (Time.time-start) / duration );
			newHighScore.color = Color.Lerp( startColor, endColor, (Time.time-start) / duration );
			yield return new WaitForEndOfFrame();
		}
		
		// The last loop frame stops short of a fraction of 1, so the end values are set
		// explicitly.
		newHighScore.color = endColor;
		newHighScore.rectTransform.localScale = endScale;
		newHighScore.rectTransform.localRotation = endRotation;
	}
	
	/// <summary>
	/// Queues every tier the run reached, then unlocks them together. Tiers are checked one by one,
	/// so a gold result also queues bronze and silver. Free ride queues nothing.
	/// </summary>
	private	void		unlockAchievements()
	{
		if ( ApplicationController.gameType == GameType.FREE_RIDE )
			return;

		// Gas tiers need the duration to strictly exceed the threshold; the other groups accept
		// equality.
		if ( CarController.instance.maxGasDuration > Constants.achievementNoBrakeBronzeDuration )
			Achievements.prepareAchievementForUnlock("ACHIEVEMENT_ID_GAS_20");
		if ( CarController.instance.maxGasDuration > Constants.achievementNoBrakeSilverDuration )
			Achievements.prepareAchievementForUnlock("ACHIEVEMENT_ID_GAS_50");
		if ( CarController.instance.maxGasDuration > Constants.achievementNoBrakeGoldDuration )
			Achievements.prepareAchievementForUnlock("ACHIEVEMENT_ID_GAS_90");

		// The distance is in kilometres, so it is scaled to metres for the thresholds, e.g. 5.2 km
		// becomes 5200.
		if ( GameController.getFinalDistance() * 1000f >= Constants.achievementAroundTheWorldBronzeMetres )
			Achievements.prepareAchievementForUnlock("ACHIEVEMENT_ID_DISTANCE_5000");
		if ( GameController.getFinalDistance() * 1000f >= Constants.achievementAroundTheWorldSilverMetres )
			Achievements.prepareAchievementForUnlock("ACHIEVEMENT_ID_DISTANCE_15000");
		if ( GameController.getFinalDistance() * 1000f >= Constants.achievementAroundTheWorldGoldMetres )
			Achievements.prepareAchievementForUnlock("ACHIEVEMENT_ID_DISTANCE_20000");

		if ( GameController.getFinalScore() >= Constants.achievementTheChampionBronzeScore )
			Achievements.prepareAchievementForUnlock("ACHIEVEMENT_ID_SCORE_10000");
		if ( GameController.getFinalScore() >= Constants.achievementTheChampionSilverScore )
			Achievements.prepareAchievementForUnlock("ACHIEVEMENT_ID_SCORE_50000");
		if ( GameController.getFinalScore() >= Constants.achievementTheChampionGoldScore )
			Achievements.prepareAchievementForUnlock("ACHIEVEMENT_ID_SCORE_100000");

		if ( GameController.maxScoreMultiplier >= Constants.achievementOnFireBronzeCount )
			Achievements.prepareAchievementForUnlock("ACHIEVEMENT_ID_MULTIPLIER_10");
		if ( GameController.maxScoreMultiplier >= Constants.achievementOnFireSilverCount )
			Achievements.prepareAchievementForUnlock("ACHIEVEMENT_ID_MULTIPLIER_30");
		if ( GameController.maxScoreMultiplier >= Constants.achievementOnFireGoldCount )
			Achievements.prepareAchievementForUnlock("ACHIEVEMENT_ID_MULTIPLIER_50");

		// Time-attack tiers count only in time-attack mode.
		if ( ApplicationController.gameType == GameType.TIME_ATTACK )
		{
			if ( GameController.timeAttackTotalDuration >= Constants.achievementCoffeeBreakBronzeDuration )
				Achievements.prepareAchievementForUnlock("ACHIEVEMENT_ID_TIME_ATTACK_120");
			if ( GameController.timeAttackTotalDuration >= Constants.achievementCoffeeBreakSilverDuration )
				Achievements.prepareAchievementForUnlock("ACHIEVEMENT_ID_TIME_ATTACK_300");
			if ( GameController.timeAttackTotalDuration >= Constants.achievementCoffeeBreakGoldDuration )
				Achievements.prepareAchievementForUnlock("ACHIEVEMENT_ID_TIME_ATTACK_600");
		}

		if ( GameController.getFinalNearPass() >= Constants.achievementUndeathBronzeCount )
			Achievements.prepareAchievementForUnlock("ACHIEVEMENT_ID_NEAR_PASS_30");
		if ( GameController.getFinalNearPass() >= Constants.achievementUndeathSilverCount )
			Achievements.prepareAchievementForUnlock("ACHIEVEMENT_ID_NEAR_PASS_80");
		if ( GameController.getFinalNearPass() >= Constants.achievementUndeathGoldCount )
			Achievements.prepareAchievementForUnlock("ACHIEVEMENT_ID_NEAR_PASS_150");

		Achievements.unlockPendingAchievements();
	}

	/// <summary>
	/// Only the container is turned off, which makes isOpen false; this object stays active.
	/// </summary>
	public	void		hideGameOverScreen()
	{
		container.SetActive( false );
		
		AdMobAndroid.destroyBanner();
	}

	void	Update()
	{
		// Runs inside the 1.3 s window set by displayGameOverScreen and for the first frame past
		// it, so the labels land on the final amounts.
		if ( Time.time > coinAnimationStartTime && Time.time - Time.deltaTime < coinAnimationEndTime )
		{
			// Mathf.Lerp clamps its fraction to 0–1, so each row shows +0 until its delay passes.
			// Each row then reaches its full amount after 0.5 s. The delays are 0, 0.2, 0.4, 0.6
			// and 0.8 s, so wrong lane finishes at 1.3 s. For example, at 0.45 s the distance row
			// is at (0.45−0.2)/0.5 = 0.5, half its coins. The "0" format rounds to a whole number.
			scoreCoinsLabel.text = "+" + Mathf.Lerp( 0, scoreCoins, (Time.time - coinAnimationStartTime -0.0f) / 0.5f ).ToString( "0" );
			distanceCoinsLabel.text = "+" + Mathf.Lerp( 0, distanceCoins, (Time.time - coinAnimationStartTime -0.2f) / 0.5f ).ToString( "0" );
			nearpassCoinsLabel.text = "+" + Mathf.Lerp( 0, nearpassCoins, (Time.time - coinAnimationStartTime -0.4f) / 0.5f ).ToString( "0" );
			highspeedCoinsLabel.text = "+" + Mathf.Lerp( 0, highspeedCoins, (Time.time - coinAnimationStartTime -0.6f) / 0.5f ).ToString( "0" );
			wronglaneCoinsLabel.text = "+" + Mathf.Lerp( 0, wronglaneCoins, (Time.time - coinAnimationStartTime -0.8f) / 0.5f ).ToString( "0" );
			// The total runs over the whole 1.3 s instead of 0.5 s.
			totalCoinsLabel.text = "+" + Mathf.Lerp( 0, totalCoins, (Time.time - coinAnimationStartTime -0.0f) / 1.3f ).ToString( "0" );
		}
	}

	/// <summary>
	/// The coin labels are cleared here. Update only writes them from the frame after display,
	/// because its check is strict, so they stay blank until then.
	/// </summary>
	private	void	prepareValues()
	{
		// Score uses "N0" for group separators. Distance shows one decimal with KM, and the two
		// duration rows use the localized word for seconds.
		scorePointsLabel.text = GameController.getFinalScore().ToString( "N0" );
		distancePointsLabel.text = string.Format("{0} KM", GameController.getFinalDistance().ToString("0.0"));
		nearpassPointsLabel.text = GameController.getFinalNearPass().ToString( "0" );
		highspeedPointsLabel.text = string.Format("{0} {1}", GameController.getFinalHighSpeed(), ScriptLocalization.seconds);
		wronglanePointsLabel.text = string.Format("{0} {1}", GameController.getFinalWrongLane(), ScriptLocalization.seconds);

		scoreCoinsLabel.text = string.Empty;
		distanceCoinsLabel.text = string.Empty;
		nearpassCoinsLabel.text = string.Empty;
		highspeedCoinsLabel.text = string.Empty;
		wronglaneCoinsLabel.text = string.Empty;
		totalCoinsLabel.text = string.Empty;
		scoreCoins = GameController.getFinalScoreCoins();
		distanceCoins = GameController.getFinalDistanceCoins();
		nearpassCoins = GameController.getFinalNearPassCoins();
		highspeedCoins = GameController.getFinalHighSpeedCoins();
		wronglaneCoins = GameController.getFinalWrongLaneCoins();
		totalCoins = GameController.getFinalTotalCoins();
	}
}
