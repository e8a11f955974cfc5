using UnityEngine;

/// <summary>
/// The bonus-game screen. It takes the place of the menu's active screen, which MenuController hides
/// before display; going back shows that screen again.
/// </summary>
public class MiniGameController : MonoBehaviour
{
	public GameObject container;

	/// <summary>
	/// True while a round of the bonus game runs, so the store does not close the screen under it.
	/// </summary>
	[System.NonSerialized]
	public bool isBusy = false;

	private static MiniGameController _instance;
	public static MiniGameController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<MiniGameController>();
			}
			return _instance;
		}
	}

	public static bool isOpen
	{
		get
		{
			return instance.container.activeSelf;
		}
	}

	public void display()
	{
		container.SetActive(true);
		SharedMenusController.instance.displayMiniGameBG();
		MenuSoundController.stopMenuMusic();
		MenuSoundController.startMiniGameMusic();
	}

	public void buttonBackClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		container.SetActive(false);
		SharedMenusController.instance.hideMiniGameBG();
		MenuSoundController.stopMiniGameMusic(true);
		MenuSoundController.startMenuMusic();
		MenuController.instance.displayActiveScreen();
	}
}
