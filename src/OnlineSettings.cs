/*
 * Holds the game's remotely tunable settings as a single object that survives scene loads. On wake
 * it replaces the inspector defaults with a cached JSON copy from obscured preferences, but only
 * if that copy's versionCode is at least the built-in one. If the settings timestamp is more than
 * 10 seconds old, a coroutine downloads fresh JSON. Downloaded settings replace the current ones
 * only when their MD5 hash differs; they are then persisted and settingsChanged fires.
 * settingsReady fires from Start, so it reports cached or default values, not the download.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

public class OnlineSettings : MonoBehaviour
{
    public delegate void settingsChangedHandler ();
    public delegate void settingsReadyHandler ();

    public static event settingsChangedHandler settingsChanged;
    public static event settingsReadyHandler settingsReady;

    /// <summary>
    /// Guards updateSettingsFromWeb so only one request runs at a time; cleared as soon as the
    /// response arrives, before parsing.
    /// </summary>
    public static bool isUpdating;
    /// <summary>
    /// Set once any valid download (non-empty coinPacks) arrives, even if its hash matches the
    /// current settings.
    /// </summary>
    public static bool onlineUpdate;
    
    public static OnlineSettings instance = null;
	
	public SettingsData settings;
    
	void Awake ()
	{
		// The first instance wins; any later copy destroys its own GameObject and skips the
		// loading below.
		if (!instance)
		{
			instance = this;
		} else {
			DestroyObject(gameObject);
			return;
		}
        
        DontDestroyOnLoad(gameObject);
        name = "OnlineSettings";
        
        
        // try load from preferences
        string settingsJSON = ObscuredPrefs.GetString("settings");
        if (settingsJSON != String.Empty)
        {
            try {
                SettingsData cachedSettings = JsonConvert.DeserializeObject<SettingsData>(settingsJSON);
                // A cache older than the built-in versionCode is deleted, so a newer inspector
                // default is never overwritten by stale data.
                if (cachedSettings.versionCode >= settings.versionCode)
                {
                    settings = cachedSettings;
                } else {
                    ObscuredPrefs.DeleteKey("settings");
                }
            }
            catch {
                Debug.Log("Settings deserilization error");
            }
        }
        
        // start background update
        int now = (int)UnbiasedTime.Instance.Now().Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        // Timestamps are seconds since the Unix epoch by the unbiased clock; with localTimeStamp
        // 1000 and now 1011, 1010 < 1011 and a fetch starts.
        if (settings.localTimeStamp + 10 < now)
        {
            StartCoroutine(updateSettingsFromWeb());
        }
	}
    
    void Start() {
        if (settingsReady != null)
        {
            settingsReady();
        }
    }

    
    /// <summary>
    /// Returns null when the instance, settings or pack list is missing, or when no pack has that
    /// id.
    /// </summary>
    public static CoinPackData getCoinPackWithID(string id)
    {
        if (instance != null && instance.settings != null && instance.settings.coinPacks != null)
        {
            return instance.settings.coinPacks.Find(pack => pack.id == id);
        } else {
            return null;
        }
    }
    
    IEnumerator updateSettingsFromWeb() {
        
        // check if already updating
        if (isUpdating == false)
        {
            isUpdating = true;
            
            WWW www = new WWW(string.Format("https://web.example/settings/"));
            
            yield return www;
            
            isUpdating = false;
            
            if (www.error == null)
            {
                int currentTimeStamp = (int)UnbiasedTime.Instance.Now().Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                SettingsData newSettings = JsonConvert.DeserializeObject<SettingsData>(www.text);
                // Data is accepted only if it contains at least one coin pack; anything else is
                // logged and ignored.
                if (newSettings != null && newSettings.coinPacks != null && newSettings.coinPacks.Count > 0)
                {
                    // calculate hash of the json string
                    newSettings.hash = Utilities.md5(www.text);
                    newSettings.localTimeStamp = currentTimeStamp;
                    onlineUpdate = true;
                    // The hash covers the raw response text, so an identical download changes
                    // nothing and raises no event.
                    if (settings.hash != newSettings.hash)
                    {
                        settings = newSettings;
                        
                        ObscuredPrefs.SetString("settings", JsonConvert.SerializeObject(settings));
                        
                        if (settingsChanged != null) {
                            settingsChanged();
                        }
                    }
                } else {
                    Debug.Log("gecersiz onlinesettings datasi");
                }
            }
        }
    }
}

[Serializable]
public class SettingsData
{
    /// <summary>
    /// MD5 of the downloaded JSON text, compared against the next download to detect changes.
    /// </summary>
    [NonSerialized]
    public string hash;
    public List<CoinPackData> coinPacks;
    public StarterPackData starterPack;
    public GameOfferData gameOffer1;
    public GameOfferData gameOffer2;
    public string[] skus;
    public string facebookPageURL;
    public int offerFacebookCoins;
    public int offerGooglePlusCoins;
    public int offerVideoCoins;
    public string offerVideoAppId;
    public string offerRateURL;
    public int offerRateCoins;
    public int offerPlusOneCoins;
    public string analyticsPropertyID;
    public string admobPublisherID;
    public string admobBannerID;
    public string admobInterstitialID;
    public int interstitialsDailyLimit;
    public int interstitialsMinInterval;
    /// <summary>
    /// Unix-epoch seconds of the last accepted download; Awake uses it to decide whether to fetch
    /// again.
    /// </summary>
    [NonSerialized]
    public int localTimeStamp;
    public int localizationVersion;
    public string countryCode;
    public int pushIDInterval1;
    public int pushIDInterval2;
    public int pushIDInterval3;
    public int pushIDInterval5;
    public int versionCode;
}

[Serializable]
public class CoinPackData
{
    public string id;
    public string title;
    public string description;
    public string currency;
    public int oldCoins;
    public int newCoins;
    public string price;
    public double priceDouble;
}

[Serializable]
public class StarterPackData
{
    public string currency;
    public int duration;
    public int coins;
    public int tickets;
    public string carModel;
    public double price;
}

[Serializable]
public class GameOfferData
{
    public string url;
    public string icon;
    public string name;
    public int coins;
}
