/*
 * Keeps the player's saved game state and settings in ObscuredPrefs and exposes them through
 * properties on one scene object, reached through the static instance accessor. Many properties
 * cache their value in a private field that starts at a sentinel (-1 or null). They load it from
 * prefs on the first read and write it straight back on every set, while other properties read and
 * write prefs on each access. Setters for coins, tickets, quality, control, acceleration, camera,
 * volumes and sensitivity raise static events so other objects can react. Per-car data sits under
 * keys built from a prefix plus the car model string, and clearAll wipes prefs while carrying a
 * few values across the wipe.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DataController : MonoBehaviour
{
    #region Events
    /// <summary>
    /// The events are static, so subscribers attach without a DataController reference. Each raiser
    /// checks for null first, because invoking an event with no subscribers would throw.
    /// </summary>
    public delegate void coinChangedDelegate();
    public static event coinChangedDelegate coinsChanged;
    
    public delegate void ticketsChangedDelegate();
    public static event ticketsChangedDelegate ticketsChanged;

    public delegate void sfxVolumeChangedDelegate(float newVolume);
    public static event sfxVolumeChangedDelegate sfxVolumeChanged;

    public delegate void musicVolumeChangedDelegate(float newVolume);
    public static event musicVolumeChangedDelegate musicVolumeChanged;

    public delegate void sensitivityChangedDelegate(float newSensitivity);
    public static event sensitivityChangedDelegate sensitivityChanged;

    public delegate void controlChangedDelegate();
    public static event controlChangedDelegate controlChanged;

    public delegate void accelerationChangedDelegate();
    public static event accelerationChangedDelegate accelerationChanged;

    public delegate void cameraChangedDelegate();
    public static event cameraChangedDelegate cameraChanged;

    public delegate void qualityChangedDelegate(int newQuality);
    public static event qualityChangedDelegate qualityChanged;
    #endregion

    // Data
    private static DataController _instance;
    /// <summary>
    /// Looks up the scene object lazily on first access. If none exists the result is null, and the
    /// search runs again on the next access.
    /// </summary>
    public static DataController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<DataController>();
            }
            return _instance;
        }
    }

    #region Shortcuts
    /// <summary>
    /// Cached in _coins, which is -1 until the first read loads it from prefs with a default of 0.
    /// A stored value below zero is not kept in the cache, so in that case every read goes back to
    /// prefs.
    /// </summary>
    public int coins
    {
        get
        {
            if (_coins < 0)
            {
                _coins = ObscuredPrefs.GetInt("coins", 0);
            }
            return _coins;
        }

        // Every set persists at once and raises coinsChanged, even when the value has not changed.
        set
        {
            _coins = value;
            ObscuredPrefs.SetInt("coins", _coins);

            if (coinsChanged != null)
            {
                coinsChanged();
            }
        }
    }

    /// <summary>
    /// Same load-once pattern as coins, stored under the key "ticketCount"; each set raises
    /// ticketsChanged.
    /// </summary>
    public int tickets
    {
        get
        {
            if (_tickets < 0)
            {
                _tickets = ObscuredPrefs.GetInt("ticketCount", 0);
            }
            return _tickets;
        }
        set
        {
            _tickets = value;
            ObscuredPrefs.SetInt("ticketCount", _tickets);
            if (ticketsChanged != null)
            {
                ticketsChanged();
            }
        }
    }


    /// <summary>
    /// Not cached: each get and set goes directly to prefs, and no event is raised.
    /// </summary>
    public int codes
    {
        get
        {
            return ObscuredPrefs.GetInt("codeCount", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("codeCount", value);
        }
    }

    /// <summary>
    /// Cached like coins, but raises no event when set.
    /// </summary>
    public int launchCount
    {
        get
        {
            if (_launchCount < 0)
            {
                _launchCount = ObscuredPrefs.GetInt("launchCount", 0);
            }
            return _launchCount;
        }
        set
        {
            _launchCount = value;
            ObscuredPrefs.SetInt("launchCount", _launchCount);
        }
    }

    /// <summary>
    /// Read from prefs on every access; it is false until something sets it.
    /// </summary>
    public bool rejectedSignIn
    {
        get
        {
            return ObscuredPrefs.GetBool("rejectedSignIn", false);
        }
        set
        {
            ObscuredPrefs.SetBool("rejectedSignIn", value);
        }
    }

    /// <summary>
    /// The feature-usage counters are uncached and raise no events; each read returns the stored
    /// count, or 0 if it was never written.
    /// </summary>
    public int featureUsageDailyBonus
    {
        get
        {
            return ObscuredPrefs.GetInt("featureUsageDailyBonus", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("featureUsageDailyBonus", value);
        }
    }

    public int featureUsageQuests
    {
        get
        {
            return ObscuredPrefs.GetInt("featureUsageQuests", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("featureUsageQuests", value);
        }
    }

    public int featureUsagePasscode
    {
        get
        {
            return ObscuredPrefs.GetInt("featureUsagePasscode", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("featureUsagePasscode", value);
        }
    }

    public int featureUsageShareCar
    {
        get
        {
            return ObscuredPrefs.GetInt("featureUsageShareCar", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("featureUsageShareCar", value);
        }
    }

    /// <summary>
    /// The five pushID properties share one pattern: a field cache starting at -1, a prefs default
    /// of 0 and a write-through setter.
    /// </summary>
    public int pushID1
    {
        get
        {
            if (_pushID1 < 0)
            {
                _pushID1 = ObscuredPrefs.GetInt("pushID1", 0);
            }
            return _pushID1;
        }
        set
        {
            _pushID1 = value;
            ObscuredPrefs.SetInt("pushID1", _pushID1);
        }
    }

    public int pushID2
    {
        get
        {
            if (_pushID2 < 0)
            {
                _pushID2 = ObscuredPrefs.GetInt("pushID2", 0);
            }
            return _pushID2;
        }
        set
        {
            _pushID2 = value;
            ObscuredPrefs.SetInt("pushID2", _pushID2);
        }
    }

    public int pushID3
    {
        get
        {
            if (_pushID3 < 0)
            {
                _pushID3 = ObscuredPrefs.GetInt("pushID3", 0);
            }
            return _pushID3;
        }
        set
        {
            _pushID3 = value;
            ObscuredPrefs.SetInt("pushID3", _pushID3);
        }
    }

    public int pushID4
    {
        get
        {
            if (_pushID4 < 0)
            {
                _pushID4 = ObscuredPrefs.GetInt("pushID4", 0);
            }
            return _pushID4;
        }
        set
        {
            _pushID4 = value;
            ObscuredPrefs.SetInt("pushID4", _pushID4);
        }
    }

    public int pushID5
    {
        get
        {
            if (_pushID5 < 0)
            {
                _pushID5 = ObscuredPrefs.GetInt("pushID5", 0);
            }
            return _pushID5;
        }
        set
        {
            _pushID5 = value;
            ObscuredPrefs.SetInt("pushID5", _pushID5);
        }
    }

    /// <summary>
    /// On the first read, the current Unix time in seconds is the fallback and is written back. If
    /// nothing was stored, the install time is therefore fixed at the moment this getter first
    /// runs.
    /// </summary>
    public int installTimeStamp
    {
        get
        {
            if (_installTimeStamp < 0)
            {
                // Seconds since 1970-01-01, measured from UTC now and truncated to int.
                int currentTimeStamp = (int)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
                _installTimeStamp = ObscuredPrefs.GetInt("installTimeStamp", currentTimeStamp);
                ObscuredPrefs.SetInt("installTimeStamp", _installTimeStamp);
            }
            return _installTimeStamp;
        }
        set
        {
            _installTimeStamp = value;
            ObscuredPrefs.SetInt("installTimeStamp", _installTimeStamp);
        }
    }

    /// <summary>
    /// Holds the Unix time in seconds of the last interstitial, as written by
    /// recordInterstitialDisplay; it is 0 when none was recorded.
    /// </summary>
    public int lastInterstitialDisplayTime
    {
        get
        {
            if (_lastInterstitialDisplayTime < 0)
            {
                _lastInterstitialDisplayTime = ObscuredPrefs.GetInt("lastInterstitialDisplayTime", 0);
            }
            return _lastInterstitialDisplayTime;
        }
        set
        {
            _lastInterstitialDisplayTime = value;
            ObscuredPrefs.SetInt("lastInterstitialDisplayTime", _lastInterstitialDisplayTime);
        }
    }

    /// <summary>
    /// Computed on each read: true when the last display is strictly older than the minimum
    /// interval taken from OnlineSettings.
    /// </summary>
    public bool shouldDisplayInterstitials
    {
        get
        {
            int currentTimeStamp = (int)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
            // Example: last display 1000, now 1200 and interval 180 give 1000 < 1020, so the
            // result is true; at now 1180 the check is 1000 < 1000 and the result is false.
            if (lastInterstitialDisplayTime < currentTimeStamp - OnlineSettings.instance.settings.interstitialsMinInterval)
            {
                return true;
            }
            return false;
        }
    }

    public int lastClaimedDailyBonusDayNumber
    {
        get
        {
            return ObscuredPrefs.GetInt("lastClaimedDailyBonusDayNumber", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("lastClaimedDailyBonusDayNumber", value);
        }
    }

    /// <summary>
    /// Stored as a short date string, so any time of day is lost. The string is written with
    /// ToShortDateString and read back with DateTime.Parse, and both follow the current culture.
    /// </summary>
    public System.DateTime nextBonusDate
    {
        get
        {
            string date = ObscuredPrefs.GetString("nextBonusDate", "-");

            // "-" marks a missing value. The default is tomorrow according to UnbiasedTime, and it
            // is saved so later reads return the same date.
            if (date.Equals("-"))
            {
                date = UnbiasedTime.Instance.Now().AddDays(1).ToShortDateString();
                ObscuredPrefs.SetString("nextBonusDate",date);
            }

            return System.DateTime.Parse(date);
        }
        set
        {
            ObscuredPrefs.SetString("nextBonusDate", value.ToShortDateString());
        }
    }

    /// <summary>
    /// Both free-mode values default to 0.5 when not stored and are read and written on each
    /// access.
    /// </summary>
    public float freeModeDensity
    {
        get
        {
            return ObscuredPrefs.GetFloat("freeModeDensity", 0.5f);
        }
        set
        {
            ObscuredPrefs.SetFloat("freeModeDensity", value);
        }
    }

    public float freeModeSpeed
    {
        get
        {
            return ObscuredPrefs.GetFloat("freeModeSpeed", 0.5f);
        }
        set
        {
            ObscuredPrefs.SetFloat("freeModeSpeed", value);
        }
    }

    /// <summary>
    /// Goes through the lastInterstitialDisplayTime setter, so the time is cached and persisted,
    /// and shouldDisplayInterstitials sees the new time on its next call.
    /// </summary>
    public void recordInterstitialDisplay()
    {
        lastInterstitialDisplayTime = (int) System.DateTime.UtcNow.Subtract(new System.DateTime(1970,1,1)).TotalSeconds;
    }

    /// <summary>
    /// A null backing field means the flag is not loaded yet; the first read loads it from prefs
    /// with a default of true.
    /// </summary>
    public bool shouldDisplayTutorialForControls
    {
        get
        {
            if (_shouldDisplayTutorialForControls == null)
            {
                _shouldDisplayTutorialForControls = ObscuredPrefs.GetBool("tutorialControls", true);
            }
            return (bool)_shouldDisplayTutorialForControls;
        }
        // Writes to prefs only when the value differs from the cached one. The comparison loads
        // nothing, so a set made before any read always counts as a change.
        set
        {
            if (_shouldDisplayTutorialForControls != value)
            {
                _shouldDisplayTutorialForControls = value;
                ObscuredPrefs.SetBool("tutorialControls", (bool)_shouldDisplayTutorialForControls);
            }
        }
    }

    /// <summary>
    /// Same lazy-load and write-on-change pattern as the controls tutorial flag, under its own key.
    /// </summary>
    public bool shouldDisplayTutorialForHighSpeed
    {
        get
        {
            if (_shouldDisplayTutorialForHighSpeed == null)
            {
                _shouldDisplayTutorialForHighSpeed = ObscuredPrefs.GetBool("tutorialHighSpeed", true);
            }
            return (bool)_shouldDisplayTutorialForHighSpeed;
        }
        set
        {
            if (_shouldDisplayTutorialForHighSpeed != value)
            {
                _shouldDisplayTutorialForHighSpeed = value;
                ObscuredPrefs.SetBool("tutorialHighSpeed", (bool)_shouldDisplayTutorialForHighSpeed);
            }
        }
    }

    public bool shouldDisplayTutorialForSlowMotion
    {
        get
        {
            if (_shouldDisplayTutorialForSlowMotion == null)
            {
                _shouldDisplayTutorialForSlowMotion = ObscuredPrefs.GetBool("tutorialSlowMotion", true);
            }
            return (bool)_shouldDisplayTutorialForSlowMotion;
        }
        set
        {
            if (_shouldDisplayTutorialForSlowMotion != value)
            {
                _shouldDisplayTutorialForSlowMotion = value;
                ObscuredPrefs.SetBool("tutorialSlowMotion", (bool)_shouldDisplayTutorialForSlowMotion);
            }
        }
    }

    /// <summary>
    /// Reads and writes through the coins property, so the new total is persisted and coinsChanged
    /// fires; the return value is read back after the set.
    /// </summary>
    public int addCoins(int addedCoins)
    {
        coins += addedCoins;

        return coins;
    }

    /// <summary>
    /// Subtracts without any lower bound, so the balance can go below zero; the coins getter
    /// describes how a negative value is read.
    /// </summary>
    public int removeCoins(int removedCoins)
    {
        coins -= removedCoins;

        return coins;
    }

    /// <summary>
    /// The setter keeps the larger of the new score and the stored one, so a highscore only rises:
    /// with 120 stored, setting 90 leaves 120 and setting 150 stores 150.
    /// </summary>
    public int highscoreForOneWay
    {
        get
        {
            return ObscuredPrefs.GetInt("highscoreForOneWay", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("highscoreForOneWay", Mathf.Max(value,highscoreForOneWay));
        }
    }

    public int highscoreForTwoWay
    {
        get
        {
            return ObscuredPrefs.GetInt("highscoreForTwoWay", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("highscoreForTwoWay", Mathf.Max(value,highscoreForTwoWay));
        }
    }

    public int highscoreForTimeAttack
    {
        get
        {
            return ObscuredPrefs.GetInt("highscoreForTimeAttack", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("highscoreForTimeAttack", Mathf.Max(value,highscoreForTimeAttack));
        }
    }

    /// <summary>
    /// Same only-rises rule as the integer highscores, applied to a float distance.
    /// </summary>
    public float highscoreForMaxDistance
    {
        get
        {
            return ObscuredPrefs.GetFloat("highscoreForMaxDistance", 0f);
        }
        set
        {
            ObscuredPrefs.SetFloat("highscoreForMaxDistance", Mathf.Max(value, highscoreForMaxDistance));
        }
    }

    /// <summary>
    /// The raw colon-separated string that offerGameSetCompleted builds; setting it replaces the
    /// whole list.
    /// </summary>
    public string offerGamesCompleted
    {
        get
        {
            return ObscuredPrefs.GetString("offerGame", string.Empty);
        }
        set
        {
            ObscuredPrefs.SetString("offerGame", value);
        }
    }

    /// <summary>
    /// A plain substring search over the stored string, so any stored entry that contains url also
    /// counts as a match.
    /// </summary>
    public bool offerGameCompleted(string url)
    {
        string games = ObscuredPrefs.GetString("offerGame", string.Empty);

        if (games.IndexOf(url) != -1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Appends ":" plus the url with no duplicate check, so two calls with a and b leave the stored
    /// value ":a:b".
    /// </summary>
    public void offerGameSetCompleted(string url)
    {
        string games = ObscuredPrefs.GetString("offerGame", string.Empty);

        ObscuredPrefs.SetString("offerGame", games + ":" + url);
    }

    /// <summary>
    /// The offer flags are plain prefs booleans that default to false; of them, only the rate and
    /// plus-one flags survive clearAll.
    /// </summary>
    public bool offerFacebookCompleted
    {
        get
        {
            return ObscuredPrefs.GetBool("offerFBComplete", false);
        }
        set
        {
            ObscuredPrefs.SetBool("offerFBComplete", value);
        }
    }

    public bool offerGooglePlusCompleted
    {
        get
        {
            return ObscuredPrefs.GetBool("offerGoogleComplete", false);
        }
        set
        {
            ObscuredPrefs.SetBool("offerGoogleComplete", value);
        }
    }

    public bool offerRateCompleted
    {
        get
        {
            return ObscuredPrefs.GetBool("offerRateComplete", false);
        }
        set
        {
            ObscuredPrefs.SetBool("offerRateComplete", value);
        }
    }
  public bool offerPlusOneCompleted
    {
        get
        {
            return ObscuredPrefs.GetBool("offerPlusOneComplete", false);
        }
        set
        {
            ObscuredPrefs.SetBool("offerPlusOneComplete", value);
        }
    }

    /// <summary>
    /// An index stored under "carSelected", defaulting to 0.
    /// </summary>
    public int lastSelectedCarIndex
    {
        get
        {
            return ObscuredPrefs.GetInt("carSelected", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("carSelected", value);
        }
    }

    /// <summary>
    /// A car counts as owned when it is the "golf_r4" model, has a purchased flag, or still has
    /// free hours left. The last check can delete an expired free-time key as a side effect.
    /// </summary>
    public bool isCarPurchased(string carModel)
    {
        return carModel.Equals("golf_r4") || ObscuredPrefs.GetBool("carPurchased_" + carModel, false) || hoursLeftForFreeCar(carModel) > 0;
    }

    /// <summary>
    /// Counts the entries in ApplicationController.instance.cars whose isPurchased is true.
    /// </summary>
    public int getPurchasedCarCount()
    {
        int purchasedCarCount = 0;

        for (int i = 0; i < ApplicationController.instance.cars.Count; i++)
        {
            if (ApplicationController.instance.cars[i].isPurchased)
            {
                purchasedCarCount++;
            }
        }

        return purchasedCarCount;
    }

    /// <summary>
    /// The flag is written first so that the counts below include this car. The event and
    /// achievement steps run only for a purchase made while signed in to PlayGameServices.
    /// </summary>
    public void setCarPurchased(string carModel, bool isPurchased)
    {
        ObscuredPrefs.SetBool("carPurchased_" + carModel, isPurchased);

        if (isPurchased && PlayGameServices.isSignedIn())
        {
            PlayGameServices.incrementEvent("YOUR_EVENT_ID_GARAGE_AND_IMPOUND_AGENCIES", 1);

            // The count is recomputed for each of the three thresholds. Each tier reached is
            // queued, and the queued achievements are unlocked together afterwards.
            if (getPurchasedCarCount() >= Constants.achievementRichieRichBronzeCount)
            {
                Achievements.prepareAchievementForUnlock("YOUR_ACHIEVEMENT_ID_SHOW_ROOM");
            }

            if (getPurchasedCarCount() >= Constants.achievementRichieRichSilverCount)
            {
                Achievements.prepareAchievementForUnlock("YOUR_ACHIEVEMENT_ID_VALLEY_OF_TRUST");
            }

            if (getPurchasedCarCount() >= Constants.achievementRichieRichGoldCount)
            {
                Achievements.prepareAchievementForUnlock("YOUR_ACHIEVEMENT_ID_WHERE_NO_MAN_HAS_GONE_BEFORE");
            }

            Achievements.unlockPendingAchievements();
        }
    }

    /// <summary>
    /// Colour, decal and tyre choices are stored per car model and default to index 0 when never
    /// set.
    /// </summary>
    public int getLastSelectedColorForCar(string carModel)
    {
        return ObscuredPrefs.GetInt("carLastSelectedColor_" + carModel, 0);
    }

    public void setLastSelectedColorForCar(string carModel, int index)
    {
        ObscuredPrefs.SetInt("carLastSelectedColor_" + carModel, index);
    }

    public int getLastSelectedDecalForCar(string carModel)
    {
        return ObscuredPrefs.GetInt("carLastSelectedDecal_" + carModel, 0);
    }

    public void setLastSelectedDecalForCar(string carModel, int index)
    {
        ObscuredPrefs.SetInt("carLastSelectedDecal_" + carModel, index);
    }

    public int getLastSelectedTiresForCar(string carModel)
    {
        return ObscuredPrefs.GetInt("carLastSelectedTires_" + carModel, 0);
    }

    public void setLastSelectedTiresForCar(string carModel, int index)
    {
        ObscuredPrefs.SetInt("carLastSelectedTires_" + carModel, index);
    }

    /// <summary>
    /// "_EMPTY_" marks a plate that was never set. In that case the default plate is saved for the
    /// car and returned, so later reads find a stored value.
    /// </summary>
    public string getPlateForCar(string carModel)
    {
		string plate = ObscuredPrefs.GetString ("carPlate_" + carModel, "_EMPTY_");

        if (plate.Equals("_EMPTY_"))
        {
            setPlateForCar(carModel, "GARNODOR");
			return "GARNODOR";
        }

        return plate;
    }

    public void setPlateForCar(string carModel, string newPlate)
    {
        ObscuredPrefs.SetString("carPlate_" + carModel, newPlate);
    }

    /// <summary>
    /// Takes a Unix time in seconds; hoursLeftForFreeCar compares the current time against it.
    /// </summary>
    public void setCarFreeUntil(string carModel, int untilTimeStamp)
    {
        ObscuredPrefs.SetInt("carFree_" + carModel, untilTimeStamp);
    }

    /// <summary>
    /// Returns whole hours left, rounded up, or 0 when no free period is stored or the period has
    /// ended.
    /// </summary>
    public int hoursLeftForFreeCar(string carModel)
    {
        int expiresOnTimeStamp = ObscuredPrefs.GetInt("carFree_" + carModel, 0);
        int currentTimeStamp = (int) System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;

        if (expiresOnTimeStamp == 0)
        {
            return 0;
        }

        // An ended free period has its key removed. When the expiry equals the current second, the
        // key stays and the calculation below yields 0.
        if (expiresOnTimeStamp < currentTimeStamp)
        {
            ObscuredPrefs.DeleteKey("carFree_" + carModel);
            return 0;
        }

        // Example: expiry 10000 and now 3000 give 7000 / 3600 = 1.94, rounded up to 2 hours.
        return Mathf.CeilToInt((expiresOnTimeStamp - currentTimeStamp)/3600f);
    }

    /// <summary>
    /// Upgrade levels start at 0; the handling level is stored under the "carStrafeSpeed_" prefix.
    /// </summary>
    public int getMaxSpeedUpgradeLevelForCar(string carModel)
    {
        return ObscuredPrefs.GetInt("carMaxSpeed_" + carModel, 0);
    }

    public int getBrakingUpgradeLevelForCar(string carModel)
    {
        return ObscuredPrefs.GetInt("carBrakingSpeed_" + carModel, 0);
    }

    public int getHandlingUpgradeLevelForCar(string carModel)
    {
        return ObscuredPrefs.GetInt("carStrafeSpeed_" + carModel, 0);
    }

    public int getAccelerationUpgradeLevelForCar(string carModel)
    {
        return ObscuredPrefs.GetInt("carAcceleration_" + carModel, 0);
    }

    /// <summary>
    /// Each increase reads the current level and writes it back plus one; nothing here caps the
    /// level.
    /// </summary>
    public void increaseMaxSpeedUpgradeLevel(string carModel)
    {
        ObscuredPrefs.SetInt("carMaxSpeed_" + carModel, getMaxSpeedUpgradeLevelForCar(carModel) + 1);
    }

    public void increaseBrakingSpeedUpgradeLevel(string carModel)
    {
        ObscuredPrefs.SetInt("carBrakingSpeed_" + carModel, getBrakingUpgradeLevelForCar(carModel) + 1);
    }

    public void increaseStrafeSpeedUpgradeLevel(string carModel)
    {
        ObscuredPrefs.SetInt("carStrafeSpeed_" + carModel, getHandlingUpgradeLevelForCar(carModel) + 1);
    }

    public void increaseAccelerationUpgradeLevel(string carModel)
    {
        ObscuredPrefs.SetInt("carAcceleration_" + carModel, getAccelerationUpgradeLevelForCar(carModel) + 1);
    }

    /// <summary>
    /// Purchases are kept as a list of item indices for each car model and item type.
    /// </summary>
    public bool isGarageItemPurchased(string carModel, GarageItem item)
    {
        
        var purchasedItems = ObscuredPrefs.GetList<System.Collections.Generic.List<int>>("carItems_" + carModel + "_" + item.type);

        // Index 0 is added only to the local list, so a check for index 0 returns true without
        // anything being written back.
        purchasedItems.Add(0); // Add default item so its available to all cars

        if (purchasedItems.IndexOf(item.index) >= 0)
        {
            return true;
        }

        return false;
        
    }

    /// <summary>
    /// Appends the index to the stored list for this car and type; isGarageItemPurchased reads the
    /// same key.
    /// </summary>
    public void setGarageItemPurchased(string carModel , GarageItem item)
    {
        ObscuredPrefs.AddListItem("carItems_" + carModel + "_" + item.type, item.index);
    }

    /// <summary>
    /// "village" is always unlocked; other levels depend on a stored flag that unlockLevel sets.
    /// </summary>
    public bool isLevelUnlocked(string levelID)
    {
        if (levelID == "village")
        {
            return true;
        }

        return ObscuredPrefs.GetBool("levelUnlocked_" + levelID);
    }

    public void unlockLevel(string levelID)
    {
        ObscuredPrefs.SetBool("levelUnlocked_" + levelID, true);
    }

    /// <summary>
    /// The first read loads the stored level or, if none is stored, uses
    /// Utilities.calculateDeviceQualityLevel. That fallback is not written back until a set occurs.
    /// </summary>
    public int qualityLevel
    {
        get
        {
            if (_qualityLevel < 0)
            {
                _qualityLevel = ObscuredPrefs.GetInt("qualityLevel", Utilities.calculateDeviceQualityLevel());
            }
            return _qualityLevel;
        }
        set
        {
            // The change check uses the cached field, so a set made before any read compares
            // against -1, and it always writes and raises qualityChanged.
            if (_qualityLevel != value)
            {
                _qualityLevel = value;
                ObscuredPrefs.SetInt("qualityLevel", _qualityLevel);
                if (qualityChanged != null)
                {
                    qualityChanged(_qualityLevel);
                }
            }
        }
    }

    /// <summary>
    /// Uncached: each read goes to prefs and defaults to Utilities.defaultControlMode; the enum is
    /// stored as its integer value.
    /// </summary>
    public ControlMode controlMode
    {
        get
        {
            return (ControlMode) ObscuredPrefs.GetInt("controlMode", (int) Utilities.defaultControlMode);
        }
        // Unlike the volume setters, the mode setters write and raise their event on every set,
        // even when the value is the same.
        set
        {
            ObscuredPrefs.SetInt("controlMode", (int)value);
            if (controlChanged != null)
            {
                controlChanged();
            }
        }
    }

    /// <summary>
    /// The acceleration and camera modes both default to enum value 0 when not stored.
    /// </summary>
    public AccelerationMode accelerationMode
    {
        get
        {
            return (AccelerationMode)ObscuredPrefs.GetInt("accelerationMode", 0); 
        }
        set
        {
            ObscuredPrefs.SetInt("accelerationMode", (int)value);
            if (accelerationChanged != null)
            {
                accelerationChanged();
            }
        }
    }

    public CameraMode cameraMode
    {
        get
        {
            return (CameraMode) ObscuredPrefs.GetInt("cameraMode", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("cameraMode", (int) value);
            if (cameraChanged != null)
            {
                cameraChanged();
            }
        }
    }

    /// <summary>
    /// -1 is the not-loaded marker for the float settings. The first read loads from prefs with a
    /// default of 1 for the volumes and 6 for sensitivity.
    /// </summary>
    public float sfxVolume
    {
        get
        {
            if (_sfxVolume == -1)
            {
                _sfxVolume = ObscuredPrefs.GetFloat("sfx", 1.0f);
            }
            return _sfxVolume;
        }
        // Persists and raises sfxVolumeChanged only when the value differs from the cached field.
        set
        {
            if (_sfxVolume != value)
            {
                _sfxVolume = value;
                ObscuredPrefs.SetFloat("sfx", value);
                if (sfxVolumeChanged != null)
                {
                    sfxVolumeChanged(value);
                }
            }
        }
    }

    public float sensitivity
    {
        get
        {
            if (_sensitivity == -1)
            {
                _sensitivity = ObscuredPrefs.GetFloat("sensitivity", 6.0f);
            }
            return _sensitivity;
        }
        // Same change check as the volumes; raises sensitivityChanged with the new value.
        set
        {
            if (_sensitivity != value)
            {
                _sensitivity = value;
                ObscuredPrefs.SetFloat("sensitivity", value);

                if (sensitivityChanged != null)
                {
                    sensitivityChanged(value);
                }
            }
        }
    }

    public float musicVolume
    {
        get
        {
            if (_musicVolume == -1)
            {
                _musicVolume = ObscuredPrefs.GetFloat("music", 1.0f);
            }
            return _musicVolume;
        }
        set
        {
            if (_musicVolume != value)
            {
                _musicVolume = value;
                ObscuredPrefs.SetFloat("music", value);
                if (musicVolumeChanged != null)
                {
                    musicVolumeChanged(value);
                }
            }
        }
    }
    #endregion

    #region Variables

    /// <summary>
    /// ObscuredInt holds these values obscured in memory; -1 means the value has not been read from
    /// prefs yet.
    /// </summary>
    private ObscuredInt _coins  = -1;       // Current player coins
    private ObscuredInt _tickets = -1;       // Current player tickets

    // Misc
    private ObscuredInt _launchCount = -1;
    private ObscuredInt _pushID1 = -1;
    private ObscuredInt _pushID2 = -1;
    private ObscuredInt _pushID3 = -1;
    private ObscuredInt _pushID4 = -1;
    private ObscuredInt _pushID5 = -1;

    private ObscuredInt _installTimeStamp = -1;
    private ObscuredInt _lastInterstitialDisplayTime = -1;

    /// <summary>
    /// null in these nullable flags means the flag has not been loaded from prefs yet.
    /// </summary>
    private bool? _shouldDisplayInterstitials;
    private bool? _shouldDisplayTutorialForControls;
    private bool? _shouldDisplayTutorialForHighSpeed;
    private bool? _shouldDisplayTutorialForSlowMotion;

    private ObscuredInt _qualityLevel = -1;
    #endregion

    #region Private Fields
    /// <summary>
    /// Plain floats, unlike the ObscuredInt fields above, with -1 as the not-loaded marker.
    /// </summary>
    private float _sfxVolume = -1;
    private float _sensitivity = -1;
    private float _musicVolume = -1;

    #endregion
    
    /// <summary>
    /// Wipes all prefs but carries the bonus date, the bonus day number, the install time and the
    /// rate and plus-one offer flags across the wipe.
    /// </summary>
    public void clearAll()
    {
        // These reads must come before DeleteAll. Reading nextBonusDate and installTimeStamp may
        // first store a default if none was saved.
        System.DateTime nextBonusDatePreserved = nextBonusDate;
        int lastClaimedDailyBonusDayNumberPreserved = lastClaimedDailyBonusDayNumber;

        int installTimeStampPreserved = installTimeStamp;
        bool offerPlusOneCompletedPreserved = offerPlusOneCompleted;
        bool offerRateCompletedPreserved = offerRateCompleted;

        ObscuredPrefs.DeleteAll();
        
        // Restoring through the setters writes the values back to prefs and, for installTimeStamp,
        // also refreshes its cache.
        nextBonusDate = nextBonusDatePreserved;
        installTimeStamp = installTimeStampPreserved;
        lastClaimedDailyBonusDayNumber = lastClaimedDailyBonusDayNumberPreserved;

        offerRateCompleted = offerRateCompletedPreserved;
        offerPlusOneCompleted = offerPlusOneCompletedPreserved;

        // Of the cached fields, only coins and the two volumes are reset. Coins returns to -1 so
        // the next read reloads 0 from the emptied prefs, and the volumes are set to 1 in the
        // cache, matching the prefs default.
        _coins = -1;
        _sfxVolume = 1f;
        _musicVolume = 1f;
        

        // The events let listeners refresh after the reset; the volume events pass the values now
        // held in the cache.
        if (coinsChanged != null)
            coinsChanged();

        if (sfxVolumeChanged != null)
            sfxVolumeChanged(sfxVolume);

        if (musicVolumeChanged != null)
            musicVolumeChanged(musicVolume);
    }
}
