using UnityEngine;

/// <summary>
/// The mode select, the last menu screen: a mode click starts the race on the chosen car and map.
/// Wrong-lane time counts only in the two-way standard race, so time attack and free ride run on the
/// one-way road.
/// </summary>
public class ModeSelectController : MonoBehaviour
{
	public GameObject container;

	private static ModeSelectController _instance;
	public static ModeSelectController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<ModeSelectController>();
			}
			return _instance;
		}
	}

	public void display()
	{
		container.SetActive(true);
	}

	public void hide()
	{
		container.SetActive(false);
	}

	public void buttonBackClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		MenuController.instance.hideActiveScreen();
		MenuController.menuState = MenuState.LEVELSELECT;
		MenuController.instance.displayActiveScreen();
	}

	public void buttonOneWayClicked()
	{
		startGame(GameType.STANDARD, LaneType.ONE_WAY);
	}

	public void buttonTwoWayClicked()
	{
		startGame(GameType.STANDARD, LaneType.TWOLANES);
	}

	public void buttonTimeAttackClicked()
	{
		startGame(GameType.TIME_ATTACK, LaneType.ONE_WAY);
	}

	public void buttonFreeRideClicked()
	{
		startGame(GameType.FREE_RIDE, LaneType.ONE_WAY);
	}

	/// <summary>
	/// The overlay stays up until the game scene's car is ready (GameController.carReady hides it).
	/// The menu music stops here, since the race plays its own; the menu starts it again.
	/// </summary>
	private void startGame(GameType gameType, LaneType laneType)
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		ApplicationController.gameType = gameType;
		ApplicationController.laneType = laneType;
		MenuSoundController.stopMenuMusic();
		LoadingController.display();
		Application.LoadLevel("game");
	}
}
