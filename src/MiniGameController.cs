using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using I2.Loc;

/// <summary>
/// The bonus-game screen. It takes the place of the menu's active screen, which MenuController hides
/// before display; going back shows that screen again. A spin spends a ticket for one of the prizes.
/// </summary>
public class MiniGameController : MonoBehaviour
{
	public GameObject container;
	public Text ticketLabel;
	public MiniGamePrize[] prizes;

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

	void OnEnable()
	{
		DataController.ticketsChanged += updateTicketLabel;
	}
	void OnDisable()
	{
		DataController.ticketsChanged -= updateTicketLabel;
	}

	private void updateTicketLabel()
	{
		ticketLabel.text = ScriptLocalization.ticketcount + ": " + DataController.instance.tickets;
	}

	public void display()
	{
		container.SetActive(true);
		updateTicketLabel();
		SharedMenusController.instance.displayMiniGameBG();
		MenuSoundController.stopMenuMusic();
		MenuSoundController.startMiniGameMusic();
	}

	public void buttonSpinClicked()
	{
		if (isBusy)
		{
			return;
		}
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		if (DataController.instance.tickets < 1)
		{
			PopupController.display(ScriptLocalization.error, ScriptLocalization.noticketsleft);
			PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
			return;
		}
		DataController.instance.tickets--;
		StartCoroutine(spin());
	}

	/// <summary>
	/// The round runs in game time; the prize is drawn, added and shown when it ends.
	/// </summary>
	IEnumerator spin()
	{
		isBusy = true;
		yield return new WaitForSeconds(2f);
		MiniGamePrize prize = prizes[Random.Range(0, prizes.Length)];
		string prizeText;
		if (prize.coins > 0)
		{
			DataController.instance.addCoins(prize.coins);
			prizeText = string.Format(ScriptLocalization.bonus_coin, prize.coins);
		}
		else
		{
			DataController.instance.tickets += prize.tickets;
			prizeText = string.Format(ScriptLocalization.bonus_ticket, prize.tickets);
		}
		PopupController.display(ScriptLocalization.youwin, prizeText);
		PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
		isBusy = false;
	}

	public void buttonBackClicked()
	{
		if (isBusy)
		{
			return;
		}
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		container.SetActive(false);
		SharedMenusController.instance.hideMiniGameBG();
		MenuSoundController.stopMiniGameMusic(true);
		MenuSoundController.startMenuMusic();
		MenuController.instance.displayActiveScreen();
	}
}

/// <summary>
/// A prize of the bonus game: its coins, or else its tickets.
/// </summary>
[System.Serializable]
public class MiniGamePrize
{
	public int coins;
	public int tickets;
}
