/*
 * Drives the main menu: it shows or hides the widgets of whichever screen the shared static
 * menuState names, moves between the play-now screen and the garage with short logo animations,
 * and sends the Escape key to whichever overlay or screen is on top. Start puts one-off prompts
 * (review request, daily bonus, feature highlight) into startupActions, and each call to
 * executeNextStartupAction runs only the head of that queue a few frames later, so the prompts
 * appear one at a time. Buttons that need sign-in store a pending TaskAfterSignIn, which
 * authenticationSucceeded carries out once sign-in completes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Which menu screen is current; hideActiveScreen and displayActiveScreen switch on it, and INGAME
/// has no case in either, so both do nothing in that state.
/// </summary>
public enum MenuState
{
    PLAYNOWSCREEN,
    CARSELECT,
    LEVELSELECT,
    MODESELECT,
    INGAME
}

/// <summary>
/// What authenticationSucceeded should open when a sign-in started by a button completes; NONE
/// means nothing is pending.
/// </summary>
public enum TaskAfterSignIn
{
    NONE,
    DISPLAYACHIEVEMENTS,
    DISPLAYLEADERBOARDS,
    DISPLAYQUEST
}

public class MenuController : MonoBehaviour
{
    /*CAMERA*/
    public GarageCameraController garageCameraController;

    /*MENUS*/
    public GameObject containerGO;
    public Camera menuCamera;
    public GameObject freeCarIconGO, dailyBonusIconGO, starterPackIconGO, logoGO;
    public CanvasGroup logoGroup;
    public RectTransform logoRect;
    public delegate void StartupActions();
    /// <summary>
    /// Queue read from the front, one entry per executeNextStartupAction call; Start fills it in
    /// the order review request, daily bonus, highlight.
    /// </summary>
    private List<StartupActions> startupActions = new List<StartupActions>();
    public GameObject playnowGO, freeTicketGO, rateIconGO, plusOneIconGO;
    public Text rateIconCoinsLabel, plusOneIconCoinsLabel;
    public ParticleSystem ticketParticles;
    /// <summary>
    /// Static, so the value is shared rather than held per object and survives this object being
    /// destroyed; Start resets it to PLAYNOWSCREEN.
    /// </summary>
    public static MenuState menuState = MenuState.PLAYNOWSCREEN;
    /// <summary>
    /// Non-null while either logo animation runs; buttonPlaynowClicked and buttonGarageBackClicked
    /// return early while it is set, and each animation clears it at its end.
    /// </summary>
    private IEnumerator playNowAnimationEnumerator;
    public GarageController garageController;
    /// <summary>
    /// Set by the leaderboard, achievement and quest buttons just before they start a sign-in.
    /// </summary>
    private TaskAfterSignIn taskAfterSignIn = TaskAfterSignIn.NONE;

    /*PROPERTIES*/
    private static MenuController _instance;
    /// <summary>
    /// Looks the controller up in the scene on first use and caches it; later calls reuse the
    /// cached reference and search again only if it has become null.
    /// </summary>
    public static MenuController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MenuController>();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Only the widgets of the current state are hidden; menuState itself is left unchanged.
    /// </summary>
    public void hideActiveScreen()
    {
        switch (menuState)
        {
            case MenuState.PLAYNOWSCREEN:
                containerGO.SetActive(false);
                logoGO.SetActive(false);
                freeCarIconGO.SetActive(false);
                dailyBonusIconGO.SetActive(false);
                starterPackIconGO.SetActive(false);
                break;

            case MenuState.CARSELECT:
                garageController.hide();
                break;

            case MenuState.LEVELSELECT:
                LevelMenuController.instance.hide();
                break;

            case MenuState.MODESELECT:
                ModeSelectController.instance.hide();
                break;
        }
    }

    public void displayActiveScreen()
    {
        switch (menuState)
        {
            case MenuState.PLAYNOWSCREEN:
                displayFreeTicketBadge();
                // The plus-one icon is checked only when the rate icon is not shown, so this path
                // switches on at most one of the two offers.
                if (!displayRateIcon())
                {
                    displayPlusOneIcon();
                }
                containerGO.SetActive(true);
                logoGO.SetActive(true);
                freeCarIconGO.SetActive(true);
                dailyBonusIconGO.SetActive(true);
                displayStarterPackIcon();
                // Each return to the play-now screen runs one more queued startup action, if any
                // remain.
                executeNextStartupAction();
                break;

            case MenuState.CARSELECT:
                garageController.display();
                break;

            case MenuState.LEVELSELECT:
                LevelMenuController.instance.display();
                break;

            case MenuState.MODESELECT:
                ModeSelectController.instance.display();
                break;
        }
    }

    public void displayStarterPackIcon()
    {
        if (OnlineSettings.instance.settings.starterPack == null)
        {
            starterPackIconGO.SetActive(false);
            return;
        }

        // Seconds since the Unix epoch, truncated to int.
        int currentTimestamp = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        int installTimestamp = DataController.instance.installTimeStamp;
        // Example: install 1000, duration 600, now 1500 gives 100, so the icon shows; at now 1700
        // the result is -100 and the icon hides. A missing starter pack in settings hides it
        // earlier.
        if (installTimestamp + OnlineSettings.instance.settings.starterPack.duration - currentTimestamp > 0)
        {
            starterPackIconGO.SetActive(true);
        }
        else
        {
            starterPackIconGO.SetActive(false);
        }
    }

    /*TICKETS*/
    public static void playTicketParticles(int count)
    {
        // Runs the coroutine on the singleton, so callers need no reference to the menu.
        instance.StartCoroutine(instance.playTicketParticlesCoroutine(count));
    }
    public IEnumerator playTicketParticlesCoroutine(int count)
    {
        // For count 3, particles are emitted at about 0, 0.3 and 0.6 seconds, and the coroutine
        // ends after a further 0.3 seconds.
        for (int i = 0; i < count; i++)
        {
            ticketParticles.Emit(1);
            yield return new WaitForSeconds(0.3f);
        }
    }


    /*CALLBACKS*/
    void OnEnable()
    {
        // Handlers are attached while enabled and removed in OnDisable, so a disabled menu
        // receives no ticket, settings or sign-in events.
        DataController.ticketsChanged += displayFreeTicketBadge;
        OnlineSettings.settingsChanged += settingsChanged;
        GPGManager.authenticationSucceededEvent += authenticationSucceeded;
    }
    void OnDisable()
    {
        DataController.ticketsChanged -= displayFreeTicketBadge;
        OnlineSettings.settingsChanged -= settingsChanged;
        GPGManager.authenticationSucceededEvent -= authenticationSucceeded;
    }
    private void settingsChanged()
    {
        if (!displayRateIcon())
        {
            displayPlusOneIcon();
        }
    }
    private void authenticationSucceeded(string userId)
    {
        switch (taskAfterSignIn)
        {
            case TaskAfterSignIn.DISPLAYACHIEVEMENTS:
                PlayGameServices.showAchievements();
                break;

            case TaskAfterSignIn.DISPLAYLEADERBOARDS:
                PlayGameServices.showLeaderboards();
                break;

            case TaskAfterSignIn.DISPLAYQUEST:
                PlayGameServices.showQuestList();
                break;
        }
        // Clearing the task means a later sign-in from elsewhere opens nothing.
        taskAfterSignIn = TaskAfterSignIn.NONE;
    }

    /// <summary>
    /// Static, so the review prompt is queued at most once per process even if the menu is loaded
    /// again.
    /// </summary>
    private static bool didAskForReview = false;

    void Start()
    {
        MenuSoundController.startMenuMusic();
        menuState = MenuState.PLAYNOWSCREEN;
        // The order of these calls sets the queue order: the review request comes before the daily
        // bonus, and both before any highlight.
        checkIfReviewShouldBeAsked();
        checkIfDailyBonusShouldBeDisplayed();
        
        // Highlights are never queued on the first launch.
        if(DataController.instance.launchCount > 1)
        {
            checkHighlights();
        }
        
        // Shows the play-now screen, which also starts the first queued action.
        displayActiveScreen();
    }
    void ButtonClicked()
    {
        PopupController.display(ScriptLocalization.pleaseconfirm, ScriptLocalization.areyousuretoquit);
        PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
    }

    public static void executeNextStartupAction()
    {
        instance.StartCoroutine(instance.executeNextStartupActionIEnumerator());
    }
    IEnumerator executeNextStartupActionIEnumerator()
    {
        // Waiting three frames lets the screen settle first, and because the first wait suspends
        // the coroutine, the RemoveAt below always runs before a chained call inspects the queue.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (instance.startupActions.Count > 0)
        {
            // The head is invoked before it is removed; an action that itself calls
            // executeNextStartupAction therefore still gets the next entry, not itself.
            instance.startupActions[0].Invoke();
            instance.startupActions.RemoveAt(0);
        }
    }

    public bool checkIfDailyBonusShouldBeDisplayed()
    {
        if (DailyBonusController.canClaimBonus)
        {
            startupActions.Add(DailyBonusController.display);
            return true;
        }
        return false;
    }
    public bool checkIfReviewShouldBeAsked()
    {
        int launchCount = DataController.instance.launchCount;
        // Example: on launch 7, if no prompt was shown in this process and rating is not yet done,
        // the prompt is queued; on launch 8 it is not.
        List<int> launchCountsOfPopup = new List<int>(new int[] { 3, 7, 10, 15, 20, 30, 40, 50 });
        if (!didAskForReview &&
            launchCountsOfPopup.IndexOf(launchCount) >= 0 &&
            !DataController.instance.offerRateCompleted)
        {
            startupActions.Add(askForReview);
            return true;
        }
        return false;
    }
    private void askForReview()
    {
        didAskForReview = true;
        PopupController.display(ScriptLocalization.askforreviewtitle, ScriptLocalization.askforreview);
        // Both answers continue the startup queue, so later prompts still appear after the popup
        // closes.
        PopupController.addButton(ScriptLocalization.no, () =>
        {
            executeNextStartupAction();
        }, PopupButtonColor.GRAY);
        PopupController.addButton(ScriptLocalization.yes, () =>
        {
            DataController.instance.offerRateCompleted = true;
            executeNextStartupAction();
            // The flag is set before the page opens, so the prompt is not queued again on later
            // launches.
            Application.OpenURL(OnlineSettings.instance.settings.offerRateURL);
        }, PopupButtonColor.YELLOW);
    }

    public Image dailyBonusIcon, starterPackIcon, questsIcon, freeCarIcon;
    private void checkHighlights()
    {
        // At most one highlight is queued, the first whose condition holds. Example: tickets 2 and
        // a daily-bonus stamp older than currentTimestamp minus 1209600 selects the daily-bonus
        // highlight, even if quests are also overdue.
        if (DataController.instance.tickets > 0
            && DataController.instance.featureUsageDailyBonus < Utilities.currentTimestamp - 1209600)
        {
            startupActions.Add(() =>
            {
                // Stamping the time when the highlight shows keeps it from being queued again
                // until the threshold passes once more.
                DataController.instance.featureUsageDailyBonus = Utilities.currentTimestamp;
                HighlightController.show(dailyBonusIcon, 50, ScriptLocalization.bonus_game, ScriptLocalization.featureDailyBonusDescription);
            });
        }
        else if (DataController.instance.featureUsageQuests < Utilities.currentTimestamp - 864000)
        {
            startupActions.Add(() =>
            {
                DataController.instance.featureUsageQuests = Utilities.currentTimestamp;
                HighlightController.show(questsIcon, 50, ScriptLocalization.featureQuestsTitle, ScriptLocalization.featureQuestsDescription);
            });
        }
        else if (DataController.instance.codes < 3
            && DataController.instance.featureUsagePasscode < Utilities.currentTimestamp - 2592000)
        {
            startupActions.Add(() =>
            {
                DataController.instance.featureUsagePasscode = Utilities.currentTimestamp;
                HighlightController.show(freeCarIcon, 50, ScriptLocalization.freecar, ScriptLocalization.featurePassCodeDescription);
            });
        }
    }

    private void displayFreeTicketBadge()
    {
        if (DataController.instance.tickets > 0)
        {
            freeTicketGO.SetActive(true);
        }
        else
        {
            freeTicketGO.SetActive(false);
        }
    }
    public bool displayRateIcon()
    {
        if (OnlineSettings.instance.settings.offerRateCoins > 0 &&
            !DataController.instance.offerRateCompleted)
        {
            rateIconGO.SetActive(true);
            // "N0" gives group separators and no decimals, e.g. 1500 becomes "1,500" under an
            // English culture.
            rateIconCoinsLabel.text = OnlineSettings.instance.settings.offerRateCoins.ToString("N0");
            return true;
        }
        rateIconGO.SetActive(false);
        return false;
    }
    public bool displayPlusOneIcon()
    {
        if (OnlineSettings.instance.settings.offerPlusOneCoins > 0 &&
            !DataController.instance.offerPlusOneCompleted)
        {
            plusOneIconGO.SetActive(true);
            plusOneIconCoinsLabel.text = OnlineSettings.instance.settings.offerPlusOneCoins.ToString("N0");
            return true;
        }
        plusOneIconGO.SetActive(false);
        return false;
    }

    /*Update method is called every frame.*/
    void Update()
    {
        //Android back button is pressed.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            //If Popup is open, close it
            if (PopupController.isOpen)
            {
                // Overlays are checked in a fixed priority order and each key press closes only
                // the first open one; the screen-level handling below runs only when none is open.
                PopupController.hide();
                return;
            }
            //If PassCodePanel is open, close it
            if (PassCodeController.isOpen)
            {
                PassCodeController.instance.hide();
                return;
            }
            //If StarterPackPanel is open, close it
            if (StarterPackController.isOpen)
            {
                StarterPackController.instance.hide();
                return;
            }
            //If DailyBonusPanel is open, close it
            if (DailyBonusController.isOpen)
            {
                DailyBonusController.instance.hide();
                return;
            }
            //If StorePanel is open, close it
            if (StoreController.isOpen)
            {
                StoreController.instance.hide();
                return;
            }
            //If HighlightController is open, close it
            if (HighlightController.isOpen)
            {
                HighlightController.instance.hide();
                return;
            }
            //If Mini Game is open, close it
            if (MiniGameController.isOpen)
            {
                MiniGameController.instance.buttonBackClicked();
                return;
            }
            //Current menu is car select
            if (menuState == MenuState.CARSELECT)
            {
                //if Share panel is open, close it
                if (ShareController.isOpen)
                {
                    ShareController.instance.buttonPictureCloseClicked();
                    return;
                }
                //Call the garage back button function
                buttonGarageBackClicked();
                // In the garage, an open share panel takes precedence over leaving the garage.
                return;
            }
            //Current menu is playnow screen
            else if (menuState == MenuState.PLAYNOWSCREEN)
            {
                // On the play-now screen, Escape asks for confirmation before quitting; "no"
                // closes the popup with no further action.
                PopupController.display(ScriptLocalization.pleaseconfirm, ScriptLocalization.areyousuretoquit);
                PopupController.addButton(ScriptLocalization.no, null, PopupButtonColor.GRAY);
                PopupController.addButton(ScriptLocalization.yes, () =>
                {
                    Application.Quit();
                }, PopupButtonColor.YELLOW);
                return;
            }
            //Current menu is level select
            else if (menuState == MenuState.LEVELSELECT)
            {
                LevelMenuController.instance.buttonBackClicked();
                return;
            }
            //Current menu is mode select
            else if (menuState == MenuState.MODESELECT)
            {
                ModeSelectController.instance.buttonBackClicked();
                return;
            }
        }
    }

    public void buttonSettingsClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        SettingsController.display();
    }
    public void buttonFreeCarClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        PassCodeController.display();
    }
    public void buttonDailyBonusClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        DailyBonusController.display();
    }
    public void buttonStarterPackClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        StarterPackController.display();
    }
    public void buttonPlaynowClicked()
    {
        // Ignores clicks while a logo animation is running, which also keeps two animations from
        // writing the logo at once.
        if (playNowAnimationEnumerator != null)
        {
            return;
        }
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        garageCameraController.setCameraType(CameraType.GARAGE);

        showGarageUI();
        
        // At quality level 0 the logo is hidden at once with no animation.
        if (DataController.instance.qualityLevel > 0)
        {
            playNowAnimationEnumerator = playNowAnimation();
            StartCoroutine(playNowAnimationEnumerator);
        }
        else
        {
            logoGO.SetActive(false);
        }

        freeCarIconGO.SetActive(false);
        dailyBonusIconGO.SetActive(false);
        starterPackIconGO.SetActive(false);
    }
    IEnumerator playNowAnimation()
    {
        float startTime = Time.time;
        float duration = 0.3f;
        float endTime = startTime + duration;
        float startX = 0;
        float endX = 200;
        float startAlpha = 1;
        float endAlpha = 0;
        while (Time.time < endTime)
        {
            // The logo slides from x 0 to 200 at fixed y 80 while fading out; halfway through,
            // SmoothStep gives x 100 and alpha 0.5.
            logoRect.anchoredPosition = new Vector2(Mathf.SmoothStep(startX, endX, (Time.time - startTime) / duration), 80);
            logoGroup.alpha = Mathf.SmoothStep(startAlpha, endAlpha, (Time.time - startTime) / duration);
            yield return new WaitForEndOfFrame();
        }
        // The final frame values are not set; the logo is simply deactivated.
        logoGO.SetActive(false);
        playNowAnimationEnumerator = null;
    }
    public void displaySelectedCarModelInGarage(String model)
    {
        // Enters the garage through the normal play-now path first, then shows the requested
        // model.
        buttonPlaynowClicked();
        GarageController.instance.displayCarModel(model);
    }
    public void buttonGarageBackClicked()
    {
        // Leaving the garage is blocked while a garage keyboard exists or a logo animation runs.
        if(GarageController.keyboard != null)
        {
            return;
        }
        if (playNowAnimationEnumerator != null)
        {
            return;
        }
        // Runs the garage's cancel handling before the menu switches back.
        garageController.buttonCancelClicked();
        
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        garageCameraController.setCameraType(CameraType.PLAYNOW);
        menuState = MenuState.PLAYNOWSCREEN;
        garageController.hide();
        showMainMenuUI();
        logoGO.SetActive(true);
        freeCarIconGO.SetActive(true);
        dailyBonusIconGO.SetActive(true);
        displayStarterPackIcon();
        // At quality level 0 the logo reappears at once, with its last position and alpha.
        if (DataController.instance.qualityLevel > 0)
        {
            playNowAnimationEnumerator = garageBackAnimation();
            StartCoroutine(playNowAnimationEnumerator);
        }
    }
    IEnumerator garageBackAnimation()
    {
        // The 0.25 second delay runs before the slide; during it the logo shows with whatever
        // position and alpha it had.
        yield return new WaitForSeconds(0.25f);

        float startTime = Time.time;
        float duration = 0.3f;
        float endTime = startTime + duration;
        float startX = 200;
        float endX = 0;
        float startAlpha = 0;
        float endAlpha = 1;
        while (Time.time < endTime)
        {
            logoRect.anchoredPosition = new Vector2(Mathf.SmoothStep(startX, endX, (Time.time - startTime) / duration), 80);
            logoGroup.alpha = Mathf.SmoothStep(startAlpha, endAlpha, (Time.time - startTime) / duration);
            yield return new WaitForEndOfFrame();
        }
        // Final values are set after the loop, since the last frame can stop short of the end
        // values.
        logoRect.anchoredPosition = new Vector2(endX, 80);
        logoGroup.alpha = endAlpha;
        playNowAnimationEnumerator = null;
    }
    public void buttonHighScoresClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        if(PlayGameServices.isSignedIn())
        {
            PlayGameServices.showLeaderboards();
        }
        else
        {
            // The leaderboard opens later from authenticationSucceeded once sign-in completes.
            taskAfterSignIn = TaskAfterSignIn.DISPLAYLEADERBOARDS;
            PlayGameServices.authenticate();
        }
    }
    public void buttonAchievementsClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        if (PlayGameServices.isSignedIn())
        {
            PlayGameServices.showAchievements();
        }
        else
        {
            taskAfterSignIn = TaskAfterSignIn.DISPLAYACHIEVEMENTS;
            PlayGameServices.authenticate();
        }
    }
    public void buttonQuestsClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        // Opening quests stamps the usage time, which delays the quest highlight in
        // checkHighlights.
        DataController.instance.featureUsageQuests = Utilities.currentTimestamp;
        if (PlayGameServices.isSignedIn())
        {
            PlayGameServices.showQuestList();
        }
        else
        {
            taskAfterSignIn = TaskAfterSignIn.DISPLAYQUEST;
            PlayGameServices.authenticate();
        }
    }
    public void buttonBonusGameClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        // The active menu screen is hidden before the mini game is shown.
        hideActiveScreen();
        MiniGameController.instance.display();
    }
    public void buttonRateUsClicked()
    {
        StoreController.instance.buttonOfferRateClicked();
    }
    public void buttonPlusOneClicked()
    {
        // The loading screen is hidden, and the offer completed, by the coroutine after a fixed 3
        // second delay.
        LoadingController.display();
        StartCoroutine(hideLoadingController());
        AndroidJavaClass bridge = new AndroidJavaClass("mobi.garnodor.plusone.PlusHelper");
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        // The Java call is posted to the Android activity's UI thread through runOnUiThread.
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
            bridge.CallStatic("plusOne", "https://market.android.com/details?id=mobi.garnodor.racingfever");
        }));
    }
    IEnumerator hideLoadingController()
    {
        // The coins are added after this fixed delay, not in response to a result from the Java
        // call.
        yield return new WaitForSeconds(3.0f);
        LoadingController.hide();
        DataController.instance.offerPlusOneCompleted = true;
        DataController.instance.addCoins(OnlineSettings.instance.settings.offerPlusOneCoins);
        PopupController.display(ScriptLocalization.thankyou, ScriptLocalization.coinsadded);
        PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
        // With offerPlusOneCompleted now set, this hides the plus-one icon.
        displayPlusOneIcon();
    }
    public void buttonLikeUsClicked()
    {
        // Opens the page URL taken from the online settings.
        Application.OpenURL(OnlineSettings.instance.settings.facebookPageURL);
    }

    void showGarageUI()
    {
        containerGO.SetActive(false);
        // Hides the main menu container and shows the garage UI.
        garageController.display();
    }
    void showMainMenuUI()
    {
        containerGO.SetActive(true);
        garageController.hide();
        // Also turns sign-in back on in the shared menus.
        SharedMenusController.instance.signInActive = true;
    }
}
