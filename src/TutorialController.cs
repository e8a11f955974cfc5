using UnityEngine;

/// <summary>
/// Shows the one-time tutorial panels of a race (controls, high speed, slow motion). The game is
/// paused behind them; closing one tells GameController to go on.
/// </summary>
public class TutorialController : MonoBehaviour
{
	public delegate void tutorialEndedDelegate();
	public static event tutorialEndedDelegate tutorialEnded;

	public delegate void highSpeedTutorialEndedDelegate();
	public static event highSpeedTutorialEndedDelegate highSpeedTutorialEnded;

	public delegate void slowMotionTutorialEndedDelegate();
	public static event slowMotionTutorialEndedDelegate slowMotionTutorialEnded;

	// The panels start inactive.
	public GameObject controlsPanel;
	public GameObject highSpeedPanel;
	public GameObject slowMotionPanel;

	private static TutorialController instance;

	void Awake ()
	{
		instance = this;
	}

	public static void displayControls ()
	{
		instance.controlsPanel.SetActive(true);
	}

	public static void displayHighSpeed ()
	{
		instance.highSpeedPanel.SetActive(true);
	}

	public static void displaySlowMotion ()
	{
		instance.slowMotionPanel.SetActive(true);
	}

	/// <summary>
	/// Every panel's close button calls this. The open tutorial is hidden and marked as seen
	/// before its event is raised.
	/// </summary>
	public void buttonCloseClicked ()
	{
		if (controlsPanel.activeSelf)
		{
			controlsPanel.SetActive(false);
			DataController.instance.shouldDisplayTutorialForControls = false;
			if (tutorialEnded != null)
				tutorialEnded();
		}

		if (highSpeedPanel.activeSelf)
		{
			highSpeedPanel.SetActive(false);
			DataController.instance.shouldDisplayTutorialForHighSpeed = false;
			if (highSpeedTutorialEnded != null)
				highSpeedTutorialEnded();
		}

		if (slowMotionPanel.activeSelf)
		{
			slowMotionPanel.SetActive(false);
			DataController.instance.shouldDisplayTutorialForSlowMotion = false;
			if (slowMotionTutorialEnded != null)
				slowMotionTutorialEnded();
		}
	}
}
