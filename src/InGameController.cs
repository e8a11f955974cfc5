/*
 * Drives the in-game HUD: speed, time-attack countdown or distance, score, multiplier, warning
 * notifications, floating near-miss scores, the 3-2-1-GO start countdown and the broken-glass
 * overlay. Start shows or hides the widgets for the current game type, and Update then refreshes
 * their text each frame, or every 0.2 s on low quality, by reading static state from
 * GameController and CarController. One-off effects run as coroutines that other code starts
 * through the public methods or the static start and stop helpers. Extra-time changes arrive as
 * GameController events, which are subscribed only while the component is enabled. The countdown
 * reports its start and finish through the static screenTimerBegan and screenTimerEnded events.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Text;
using System.Collections.Generic;
using System.Reflection;

public class InGameController : MonoBehaviour
{
    /// <summary>
    /// Cached from CarController.instance in Start, so Update and calculateNearPassPosition need
    /// Start to have run before them.
    /// </summary>
    CarController carController;


    #region Public Members
    public delegate void screenTimerBeganHandler();
    public delegate void screenTimerEndedHandler();

    /// <summary>
    /// Raised by startScreenTimer when "GO" appears, before that label fades, so listeners react on
    /// the GO frame rather than after the animation.
    /// </summary>
    public static event screenTimerEndedHandler screenTimerEnded;
    public static event screenTimerBeganHandler screenTimerBegan;

    /// <summary>
    /// RGB bytes 117, 206, 130 scaled to 0..1 and fully opaque, used as both the start and the end
    /// tint of each near-miss label, with only the alpha faded.
    /// </summary>
    public Color nearPassColor = new Color(117f/255, 206f/255, 130f/255, 1);
    #endregion

    #region Public Inspector Variables
    public GameObject container;

    public GameObject brokenGlassLeftGO;
    public GameObject brokenGlassRightGO;

    public Image distanceBGSprite;
    public Text distanceAmountLabel;
    public Text distanceUnitLabel;
    public Text timeLeftAmountLabel;
    public Image timeLeftBGSprite;
    public Mask timeLeftBGMask;
    /// <summary>
    /// Set by the extra-time events; while true, Update scrolls extraTimeAnimationSprite.
    /// </summary>
    bool isTimeIncreasing;
    public Image extraTimeAnimationSprite;

    public Text scoreLabel;
    public Text scoreMultiplierLabel;
    public Image scoreBG;
    public Image scoreMultiplierBG;

    public Text speedAmountLabel;
    public Text timerLabel;

    /// <summary>
    /// Mirrors whether the multiplier widgets are shown, so Update calls showMultiplier or
    /// hideMultiplier only when the state actually changes.
    /// </summary>
    bool scoreMultiplierIsActive;
    public Image scoreMultiplierPercent;

    public Image gasPedalSprite;
    public Image brakePedalSprite;

    public GameObject notificationForHighSpeedGO;
    public Text notificationForHighSpeedText;
    public GameObject notificationForWrongLaneGO;
    public Text notificationForWrongLaneText;

    public RectTransform nearPassContainer;
    public Text[] nearPassTexts;
    public Vector2[] nearPassPositions;
    string[] speedTextCaches = new string[300];

    /// <summary>
    /// True on quality levels 0 and 1; Update then refreshes the HUD at most every 0.2 s instead of
    /// every frame.
    /// </summary>
    bool isUIUpdatesLimited;

    /// <summary>
    /// Static handle to the running pulse coroutine. It is non-null only while the pulse runs,
    /// which lets the start helper refuse a second copy and the stop helper find the one to stop.
    /// </summary>
    public static IEnumerator timeAttackTimerAnimationEnumerator;
    #endregion

    #region Private Static Variables
    private static InGameController _instance;

    /// <summary>
    /// Shared round-robin cursor into nearPassTexts, advanced by both playNearMissAnimation
    /// overloads.
    /// </summary>
    private static int currentNearPassIndex;
    /// <summary>
    /// Static, so the throttle time is shared by every instance; Update rewrites it on every frame
    /// it gets past the check.
    /// </summary>
    static float nextUIUpdate = 0;
    #endregion

    #region Properties
    /// <summary>
    /// Lazy singleton: on first use, or after the cached object is destroyed (Unity's overloaded ==
    /// then reports null), it searches the scene again and caches the result.
    /// </summary>
    public static InGameController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<InGameController>();
            }
            return _instance;
        }
    }
    #endregion

    #region Monobehaviour Methods
    /// <summary>
    /// Sets up the HUD for the current game type. Time attack shows the countdown and hides
    /// distance. Free ride shows distance and hides both the countdown and the whole score block.
    /// Any other type shows distance and hides the countdown.
    /// </summary>
    void Start()
    {
        isUIUpdatesLimited = DataController.instance.qualityLevel < 2;

        for (int i = 0; i < 300; i++)
        {
            speedTextCaches[i] = i.ToString();
        }

        carController = CarController.instance;

        if (ApplicationController.gameType == GameType.TIME_ATTACK)
        {
            distanceBGSprite.enabled = false;
            distanceAmountLabel.enabled = false;
            distanceUnitLabel.enabled = false;

            timeLeftAmountLabel.enabled = true;
            timeLeftBGSprite.enabled = true;
        }
        else if (ApplicationController.gameType == GameType.FREE_RIDE)
        {
            distanceBGSprite.enabled = true;
            distanceAmountLabel.enabled = true;
            distanceUnitLabel.enabled = true;

            timeLeftAmountLabel.enabled = false;
            timeLeftBGSprite.enabled = false;

            scoreLabel.enabled = false;
            scoreBG.enabled = false;
            scoreMultiplierBG.enabled = false;
            scoreMultiplierLabel.enabled = false;
            scoreMultiplierPercent.enabled = false;
        }
        else
        {
            distanceBGSprite.enabled = true;
            distanceAmountLabel.enabled = true;
            distanceUnitLabel.enabled = true;

            timeLeftAmountLabel.enabled = false;
            timeLeftBGSprite.enabled = false;
        }
    }

    /// <summary>
    /// Starts the red/white clock pulse only if none is running; the static enumerator acts as the
    /// guard, so repeated calls do not stack coroutines.
    /// </summary>
    public static void startTimeAttackTimerAnimation() {
        if (timeAttackTimerAnimationEnumerator == null)
        {
            timeAttackTimerAnimationEnumerator = instance.timeAttackTimerAnimation();
            instance.StartCoroutine(timeAttackTimerAnimationEnumerator);
        }   
    }

    /// <summary>
    /// Stops the pulse if one is running and clears the handle so it can be started again; the
    /// background is reset to white either way, since the pulse may have left it part-way red.
    /// </summary>
    public static void stopTimeAttackTimerAnimation() {
        if(timeAttackTimerAnimationEnumerator != null) {
            instance.StopCoroutine(timeAttackTimerAnimationEnumerator);
            timeAttackTimerAnimationEnumerator = null;
        }

        instance.timeLeftBGSprite.color = Color.white;
    }

    /// <summary>
    /// Endless pulse of about 1 s: one clock tick, then a 0.5 s fade from white to red, then a 0.5
    /// s fade back to white. When fewer than 4 s remain, a second tick plays at the red peak,
    /// doubling the tick rate. Color.Lerp clamps its factor, so a late final frame cannot overshoot
    /// the target colour.
    /// </summary>
    public IEnumerator timeAttackTimerAnimation() {
        while (true)
        {
            SoundController.instance.playFromPool(AudioType.UI_CLOCK);

            float startTime = Time.time;
            float duration = 0.5f;
            float endTime = startTime + duration;

            while (Time.time < endTime)
            {
                timeLeftBGSprite.color = Color.Lerp(Color.white, Color.red, (Time.time - startTime) / duration);
                yield return new WaitForEndOfFrame();
            }

            if (GameController.timeAttackLeftTime < 4f)
            {
                SoundController.instance.playFromPool(AudioType.UI_CLOCK);
            }

            startTime = Time.time;
            duration = 0.5f;
            endTime = startTime + duration;

            while (Time.time < endTime)
            {
                timeLeftBGSprite.color = Color.Lerp(Color.red, Color.white, (Time.time - startTime) / duration);
                yield return new WaitForEndOfFrame();
            }
        }
    }

    #endregion

    #region Public Methods
    /// <summary>
    /// Reads the StringBuilder's non-public instance field named "_str" by reflection and returns
    /// it cast to string, without calling ToString.
    /// </summary>
    public static string GarbageFreeString(StringBuilder sb )
    {
        return (string)sb.GetType().GetField("_str", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sb);
    }

    /// <summary>
    /// Turns the multiplier background, fill bar and label off together and records that state in
    /// scoreMultiplierIsActive.
    /// </summary>
    public void hideMultiplier()
    {
        scoreMultiplierIsActive = false;
        scoreMultiplierBG.enabled = false;
        scoreMultiplierPercent.enabled = false;
        scoreMultiplierLabel.enabled = false;
    }

    public void showMultiplier()
    {
        scoreMultiplierIsActive = true;
        scoreMultiplierBG.enabled = true;
        scoreMultiplierPercent.enabled = true;
        scoreMultiplierLabel.enabled = true;
    }

    /// <summary>
    /// Hides or shows the whole HUD at once by toggling the root container.
    /// </summary>
    public void hideUI()
    {
        container.SetActive(false);
    }

    public void displayUI()
    {
        container.SetActive(true);
    }
    #endregion

    #region Event Handlers
    /// <summary>
    /// Subscribes to the static extra-time events while enabled and unsubscribes in OnDisable, so a
    /// disabled or destroyed HUD is not called back.
    /// </summary>
    void OnEnable()
    {
        GameController.extraTimeStarted += extraTimeStarted;
        GameController.extraTimeEnded += extraTimeEnded;
    }

    void OnDisable()
    {
        GameController.extraTimeStarted -= extraTimeStarted;
        GameController.extraTimeEnded -= extraTimeEnded;
    }
    #endregion

    #region Game Events
    /// <summary>
    /// Takes the next label in round-robin order; with three labels the cursor runs 0, 1, 2, 0. The
    /// label is placed at the preset position for laneIndex, which must be a valid index into
    /// nearPassPositions.
    /// </summary>
    public void playNearMissAnimation(int laneIndex, int score)
    {
        Text nearPassText = nearPassTexts[currentNearPassIndex];
        currentNearPassIndex = ((currentNearPassIndex + 1) % nearPassTexts.Length);
        nearPassText.text = string.Format("+{0}",score);
        nearPassText.color = nearPassColor;
        nearPassText.enabled = true;

        Vector2 startPos = nearPassPositions[laneIndex];
        StartCoroutine(playNearMissAnimationEnumerator(nearPassText, startPos));
    }

    /// <summary>
    /// Same as the lane overload, except the start point is computed from the camera mode and a
    /// side value through calculateNearPassPosition.
    /// </summary>
    public void playNearMissAnimation(float direction, int score)
    {
        Text nearPassText = nearPassTexts[currentNearPassIndex];
        currentNearPassIndex = ((currentNearPassIndex + 1) % nearPassTexts.Length);

        nearPassText.text = string.Format("+{0}", score);
        nearPassText.color = nearPassColor;
        nearPassText.enabled = true;

        Vector2 startPos = calculateNearPassPosition(direction);
        StartCoroutine(playNearMissAnimationEnumerator(nearPassText, startPos));
    }

    /// <summary>
    /// Returns an anchored position whose x is a 0..1 viewport fraction scaled by the container
    /// width. In slow motion and orbit view, x follows the car's viewport position offset by 0.05
    /// or 0.1 per unit of direction. Hood and back view use a fixed offset from the centre. For
    /// example, in hood view with direction 1 and a width of 1000, x is (0.5 + 0.3) * 1000 = 800
    /// and y is 220. Any other camera mode gives (0, 0).
    /// </summary>
    Vector2 calculateNearPassPosition(float direction)
    {

        if (GameController.isSlowMotionActive)
        {
            return new Vector2((Camera.main.WorldToViewportPoint(carController.transform.position).x + (0.05f * direction)) * nearPassContainer.rect.width, 120f);
        }
        else if (CameraController.instance.currentCameraSettings.mode == CameraMode.ORBIT)
        { 
            Vector3 carPosition = Camera.main.WorldToViewportPoint(carController.transform.position);
            return new Vector2((carPosition.x + (0.1f * direction)) * nearPassContainer.rect.width, 220f);
        }
        else if (CameraController.instance.currentCameraSettings.mode == CameraMode.HOOD)
        {
            return new Vector2((0.5f + (0.3f * direction)) * nearPassContainer.rect.width, 220f);
        }
        else if (CameraController.instance.currentCameraSettings.mode == CameraMode.BACK)
        {
            return new Vector2((0.5f + (0.1f * direction)) * nearPassContainer.rect.width, 220f);
        }

        return Vector2.zero;
    }

    /// <summary>
    /// Floats the label 60 units up over 0.6 s. Text and shadow stay opaque for the first 0.3 s
    /// because the fade factor (elapsed - 0.3) / 0.3 is negative then and Color32.Lerp clamps it to
    /// 0; they fade out over the last 0.3 s. At 0.45 s, for example, the alpha is half gone and the
    /// label is 45 units up. Requires a Shadow component on the label.
    /// </summary>
    public IEnumerator playNearMissAnimationEnumerator(Text nearPassText, Vector2 startPos)
    {
        float startTime = Time.time;
        float duration = 0.6f;
        float endTime = Time.time + duration;

        Color startColor = nearPassColor;
        Color shadowStartColor = Color.black;
        Color shadowEndColor = Color.black;

        Color endColor = nearPassColor;
        endColor.a = 0;

        shadowEndColor.a = 0f;

        Vector2 endPos = startPos + new Vector2(0f, 60f);

        RectTransform rectTransform = nearPassText.rectTransform;
        Shadow shadow = nearPassText.GetComponent<Shadow>();

        while (Time.time < endTime)
        {
            nearPassText.color = Color32.Lerp(startColor, endColor, ((Time.time - startTime - 0.3f) / 0.3f));
            shadow.effectColor = Color32.Lerp(shadowStartColor, shadowEndColor, ((Time.time - startTime - 0.3f) / 0.3f));
            rectTransform.anchoredPosition = Vector2.Lerp(startPos, endPos, (Time.time - startTime) / duration);
            yield return new WaitForEndOfFrame();
        }

        // Hides the label at the end so it no longer shows its last, nearly transparent frame.
        nearPassText.enabled = false;
    }
    #endregion

    #region Custom Events
    /// <summary>
    /// Hides the extra-time mask and scrolling sprite, and stops the scrolling that Update performs
    /// while isTimeIncreasing is true.
    /// </summary>
    void extraTimeEnded()
    {
        isTimeIncreasing = false;
        timeLeftBGMask.enabled = false;
        extraTimeAnimationSprite.enabled = false;
    }

    void extraTimeStarted()
    {
        isTimeIncreasing = true;
        timeLeftBGMask.enabled = true;
        extraTimeAnimationSprite.enabled = true;
    }

    /// <summary>
    /// Starts the countdown by method name rather than by enumerator.
    /// </summary>
    public void startTimer()
    {
        StartCoroutine("startScreenTimer");
    }

    /// <summary>
    /// Runs the 3, 2, 1, GO sequence on Time.realtimeSinceStartup, so it keeps going when
    /// Time.timeScale is 0. Each step holds 0.2 s, fades to transparent while shrinking to 0.7
    /// scale over 0.1 s, then waits 0.2 s. That makes about 0.5 s per step, so "GO" appears after
    /// about 1.5 s. Each yield return false waits exactly one frame.
    /// </summary>
    IEnumerator startScreenTimer()
    {
        if (screenTimerBegan != null)
        {
            screenTimerBegan();
        }

        // The same green is used at full and at zero alpha, so the fade changes only transparency.
        Color startColor = new Color32(66, 139, 55, 255);
        Color finalColor = new Color32(66, 139, 55, 0);
        Vector3 startScale = Vector3.one;
        Vector3 finalScale = Vector3.one * 0.7f;

        float duration1 = 0.2f;
        float duration2 = 0.1f;
        float begin = Time.realtimeSinceStartup;

        timerLabel.enabled = true;

        timerLabel.text = "3";
        timerLabel.color = startColor;
        timerLabel.rectTransform.localScale = startScale;
        while (Time.realtimeSinceStartup < begin + duration1)
        {
          
            yield return false;
        }

        begin = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < begin + duration2)
        {
            timerLabel.color = Color.Lerp(startColor, finalColor, (Time.realtimeSinceStartup - begin) / duration2);
            timerLabel.rectTransform.localScale = Vector3.Lerp(startScale, finalScale, (Time.realtimeSinceStartup - begin) / duration2);
            yield return false;
        }

        begin = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < begin + duration1)
        {
            yield return false;
        }


        timerLabel.text = "2";
        timerLabel.color = startColor;
        timerLabel.rectTransform.localScale = startScale;

        begin = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < begin + duration1)
        {
            yield return false;
        }

        begin = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < begin + duration2)
        {
            timerLabel.color = Color.Lerp(startColor, finalColor, (Time.realtimeSinceStartup - begin) / duration2);
            timerLabel.rectTransform.localScale = Vector3.Lerp(startScale, finalScale, (Time.realtimeSinceStartup - begin) / duration2);
            yield return false;
        }

        begin = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < begin + duration1)
        {
            yield return false;
        }

        timerLabel.text = "1";
        timerLabel.color = startColor;
        timerLabel.rectTransform.localScale = startScale;

        begin = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < begin + duration1)
        {
            yield return false;
        }

        begin = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < begin + duration2)
        {
            timerLabel.color = Color.Lerp(startColor, finalColor, (Time.realtimeSinceStartup - begin) / duration2);
            timerLabel.rectTransform.localScale = Vector3.Lerp(startScale, finalScale, (Time.realtimeSinceStartup - begin) / duration2);
            yield return false;
        }

        begin = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < begin + duration1)
        {
            yield return false;
        }

        // Restores full colour and scale before GO, because the previous step left the label
        // transparent and shrunk.
        timerLabel.text = "GO";
        timerLabel.color = startColor;
        timerLabel.rectTransform.localScale = startScale;

        if(screenTimerEnded != null)
        {
            screenTimerEnded();
        }

        begin = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < begin + duration1)
        {
            yield return false;
        }

        begin = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < begin + duration2)
        {
            timerLabel.color = Color.Lerp(startColor, finalColor, (Time.realtimeSinceStartup - begin) / duration2);
            timerLabel.rectTransform.localScale = Vector3.Lerp(startScale, finalScale, (Time.realtimeSinceStartup - begin) / duration2);
            yield return false;
        }

        begin = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < begin + duration1)
        {
            yield return false;
        }


        timerLabel.enabled = false;
    }

    /// <summary>
    /// Shows the cracked-glass overlay for the chosen side, but only in hood camera and at quality
    /// above 0; otherwise the call does nothing.
    /// </summary>
    public void displayBrokenGlass(bool isLeft)
    {

        GameObject brokenGlassGO;
        if (isLeft)
        {
            brokenGlassGO = brokenGlassLeftGO;
        }
        else
        {
            brokenGlassGO = brokenGlassRightGO;
        }

        if(CameraController.instance.currentCameraSettings.mode == CameraMode.HOOD && DataController.instance.qualityLevel > 0)
        {
            StartCoroutine(displayBrokenGlassCoroutine(brokenGlassGO));
        }
    }

    /// <summary>
    /// Sets the material's "_Alpha" to 1 and shows the overlay. After 1 s of scaled time it fades
    /// the value linearly to 0 over 2 s, then deactivates the object. The value is reset to 1 at
    /// each start, so a repeat hit starts fully visible again.
    /// </summary>
    IEnumerator displayBrokenGlassCoroutine(GameObject glassGO)
    {
        int alphaID = Shader.PropertyToID("_Alpha");

        Material brokenGlassMaterial = glassGO.GetComponent<RawImage>().material;
        brokenGlassMaterial.SetFloat(alphaID, 1f);

        glassGO.SetActive(true);

        yield return new WaitForSeconds(1f);

        float start = Time.time;
        float end = start + 2f;

        while (Time.time < end)
        {
            brokenGlassMaterial.SetFloat(alphaID, 1f - ((Time.time - start) / 2f));
            yield return false;
        }

        glassGO.SetActive(false);
    }

    #endregion

    #region Main Update
    /// <summary>
    /// When throttled, returns early until 0.2 s have passed since the last refresh; otherwise
    /// every frame refreshes the labels.
    /// </summary>
    void Update () {
        if (isUIUpdatesLimited && nextUIUpdate > Time.time)
            return;

        nextUIUpdate = Time.time + 0.2f;

        if (GameController.carStatus != CarStatus.CRASHED)
        {
            // Speed is floored for display, so 87.9 shows as 87; after a crash it shows 0 whatever
            // the controller reports.
            speedAmountLabel.text = Mathf.FloorToInt(carController.currentSpeed).ToString();
        }
        else
        {
            speedAmountLabel.text = "0";
        }


        if(ApplicationController.gameType == GameType.TIME_ATTACK) {
            // While playing or paused the label shows the live remaining time; before or after the
            // run it shows the full duration, rounded.
            if (GameController.gameStatus == GameStatus.INGAME || GameController.gameStatus == GameStatus.PAUSED)
            {
                timeLeftAmountLabel.text = GameController.getTimeLeft();

                if (isTimeIncreasing)
                {
                   // Scrolls the extra-time sprite up at 100 units per second and wraps it with %
                   // 128, so its y stays in 0..128 and loops.
                   extraTimeAnimationSprite.rectTransform.anchoredPosition = new Vector2(0, (extraTimeAnimationSprite.rectTransform.anchoredPosition.y + (Time.deltaTime * 100)) % 128);
                }
            }
            else {
                timeLeftAmountLabel.text = Mathf.RoundToInt(GameController.timeAttackDuration).ToString();
            }
        }
        else {
            // Distance is the car's z position divided by 3600 and by speedFactor, shown with one
            // decimal; for example z = 7200 with speedFactor 1 shows "2.0".
            distanceAmountLabel.text = string.Format("{0:0.0}", (carController.transform.position.z /3600) / carController.speedFactor);
        }

        if(ApplicationController.gameType != GameType.FREE_RIDE)
        {
            scoreLabel.text = Mathf.FloorToInt(GameController.score).ToString();

            // The notification objects are switched on or off only when their state changes, while
            // the text is rewritten on every refresh with the localized label, the duration to one
            // decimal, and the localized seconds word.
            if (GameController.currentHighSpeedDuration > 0)
            {
                if (!notificationForHighSpeedGO.activeSelf)
                {
                    notificationForHighSpeedGO.SetActive(true);
                }
                notificationForHighSpeedText.text = I2.Loc.ScriptLocalization.highspeed + "  " + GameController.currentHighSpeedDuration.ToString("0.0") + " " + I2.Loc.ScriptLocalization.seconds;
            }
            else if (notificationForHighSpeedGO.activeSelf)
            {
                notificationForHighSpeedGO.SetActive(false);
            }

            // The wrong-lane warning exists only in two-lane mode; in other lane types it is left
            // untouched.
            if(ApplicationController.laneType == LaneType.TWOLANES)
            {
                if (GameController.currentOppositeLaneDuration > 0)
                {
                    if (!notificationForWrongLaneGO.activeSelf)
                    {
                        notificationForWrongLaneGO.SetActive(true);
                    }
                    notificationForWrongLaneText.text = I2.Loc.ScriptLocalization.wronglane + "  " + GameController.currentOppositeLaneDuration.ToString("0.0") + " " + I2.Loc.ScriptLocalization.seconds;
                }
                else if (notificationForWrongLaneGO.activeSelf)
                {
                    notificationForWrongLaneGO.SetActive(false);
                }
            }
            
        }


        // The label is updated every refresh even while hidden. The widgets show for multipliers
        // above 1 and hide below 2, and the active flag stops them being re-toggled each frame.
        scoreMultiplierLabel.text = "x" + GameController.scoreMultiplier.ToString();
        if (!scoreMultiplierIsActive && GameController.scoreMultiplier > 1)
        {
            showMultiplier();
        }
        else if (scoreMultiplierIsActive && GameController.scoreMultiplier < 2)
        {
            hideMultiplier();
        }

        // Drives the radial or filled bar from the fraction of multiplier time left.
        scoreMultiplierPercent.fillAmount = GameController.getScoreMultiplierTimeLeftPercent();
        
    }
    #endregion


}
