/*
 * Shows the in-game pause panel filled with the current run's final score, distance, near passes,
 * high-speed and wrong-lane seconds, and a bottom banner ad while open.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseController : MonoBehaviour
{
    /// <summary>
    /// Static flag set by display and hide, not read from the container.
    /// </summary>
    public static bool isOpen = false;
	private static PauseController _instance;
	public GameObject container;
    public GameObject wrongLaneRowGO;
    public Text scorePointsLabel;
    public Text distancePointsLabel;
    public Text nearpassPointsLabel;
    public Text highspeedPointsLabel;
    public Text wronglanePointsLabel;
	
	public static PauseController instance
	{
		get
		{
			if (_instance == null)
			{
                _instance = FindObjectOfType<PauseController> ();
			}
			return _instance;
		}
	}
	
    void Start () {
        _instance = this;
    }
    
	public void display ()
	{
        isOpen = true;
        // One-way roads have no wrong lane, so that row is hidden.
        if (ApplicationController.laneType == LaneType.ONE_WAY)
        {
            wrongLaneRowGO.SetActive(false);
        } else {
            wrongLaneRowGO.SetActive(true);
        }
        scorePointsLabel.text = GameController.getFinalScore().ToString("N0");
        distancePointsLabel.text = GameController.getFinalDistance().ToString("0.0") + " KM";
        nearpassPointsLabel.text = GameController.getFinalNearPass().ToString("0");
        highspeedPointsLabel.text = GameController.getFinalHighSpeed() + " " + I2.Loc.ScriptLocalization.seconds;
        wronglanePointsLabel.text = GameController.getFinalWrongLane() + " " + I2.Loc.ScriptLocalization.seconds;
        container.SetActive(true);
        gameObject.SetActive(true);
		// The banner uses the ID from OnlineSettings; hide destroys it.
		AdMobAndroid.createBanner(OnlineSettings.instance.settings.admobBannerID, AdMobAndroidAd.smartBanner, AdMobAdPlacement.BottomCenter);
	}
	
    public void hide () {
        isOpen = false;
        container.SetActive(false);
		AdMobAndroid.destroyBanner();
    }
}
