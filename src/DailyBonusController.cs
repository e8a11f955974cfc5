/*
 * Runs a daily reward that grows over consecutive days and resets after a missed day.
 * calculateBonus compares today's date from UnbiasedTime with the stored nextBonusDate to pick the
 * day number and decide whether it can be claimed. updateDays draws four day cards from that
 * result, and buttonClaimNowClicked awards the bonus, moves nextBonusDate to tomorrow and closes
 * the panel. The streak is kept in DataController, while canClaim and nextBonusDayNumber are
 * cached here and recomputed by calculateBonus before each use.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using I2.Loc;


public class DailyBonusController : MonoBehaviour
{
	public GameObject container;
	/// <summary>
	/// Needs at least four entries; updateDays fills entries 0 to 3.
	/// </summary>
	public List<DailyBonus> dailyBonuses;

	private float lastUpdate;

	// the number of day(s) to claim next time
	private int nextBonusDayNumber;
	private bool canClaim;

	private static DailyBonusController _instance;
	// singleton
	public static DailyBonusController instance
	{
		get
		{
			// Found lazily by searching the scene the first time it is requested.
			if(_instance == null)
			{
				_instance = FindObjectOfType<DailyBonusController>();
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


	void Start()
	{
		updateDays();
	}

	void Update()
	{
		if(isOpen)
		{
			// While the panel is open the cards are redrawn at most once per second, so the
			// countdown labels tick.
			if(lastUpdate < Time.time - 1f)
			{
				lastUpdate = Time.time;
				// update wait labels
				updateDays();
			}
		}
	}

	public static bool canClaimBonus
	{
		get
		{
			// Reading this property runs calculateBonus, which writes to DataController when a day
			// was missed.
			instance.calculateBonus();
			return instance.canClaim;
		}
	}


	// ------------------------------------------------
	// BUTTON EVENTS
	// ------------------------------------------------
	public void buttonClaimNowClicked()
	{
		calculateBonus();
		if(canClaim)
		{
			// save the fact that we re-captured the bonus
			DataController.instance.lastClaimedDailyBonusDayNumber = nextBonusDayNumber;
			// update the start point of day counting
			DataController.instance.nextBonusDate = UnbiasedTime.Instance.Now().Date.AddDays(1);

			var bonus = bonusForDay(nextBonusDayNumber);
			DataController.instance.coins += bonus.coins;
			DataController.instance.tickets += bonus.tickets;

			updateDays();
			hide();

			if(bonus.coins > 0)
			{
				MenuSoundController.instance.playFromPool(AudioType.COIN_COUNTING);
				SharedMenusController.playCoinParticles();
			}
			if(bonus.tickets > 0)
			{
				MenuController.playTicketParticles(bonus.tickets);
			}
		}
	}


	// ------------------------------------------------
	// OTHER METHODS
	// ------------------------------------------------
	private void calculateBonus()
	{
		// Dates are compared without the time of day. Same day: the next day number is last + 1
		// and it can be claimed. Earlier: not claimable yet. Later, meaning at least one day was
		// skipped: the streak resets to day 1, today becomes the bonus date and it can be claimed.
		if(UnbiasedTime.Instance.Now().Date == DataController.instance.nextBonusDate.Date)
		{
			nextBonusDayNumber = DataController.instance.lastClaimedDailyBonusDayNumber + 1;
			canClaim = true;
		}
		else if(UnbiasedTime.Instance.Now().Date < DataController.instance.nextBonusDate.Date)
		{
			canClaim = false;
			nextBonusDayNumber = DataController.instance.lastClaimedDailyBonusDayNumber + 1;
		}
		else if(UnbiasedTime.Instance.Now().Date > DataController.instance.nextBonusDate.Date)
		{
			nextBonusDayNumber = 1;
			DataController.instance.nextBonusDate = UnbiasedTime.Instance.Now().Date;
			DataController.instance.lastClaimedDailyBonusDayNumber = 0;
			canClaim = true;
		}
	}

	// update buttons disabled/enabled state and captured text
	private void updateDays()
	{
		calculateBonus();

		// first, calculate which days to display
		int firstDayToShow = Mathf.Max(nextBonusDayNumber - 1, 1);
		int counter = 0;
		
		for(int i = firstDayToShow; i < (firstDayToShow + 4); i++)
		{
			var day = this.dailyBonuses[counter];
			var dayBonus = bonusForDay(i);
			day.dayLabel.text = string.Format(ScriptLocalization.day, i);

			string textToShow = string.Empty;
			// Ticket icons appear only when this card's own tickets field is positive; the
			// computed bonus then picks the multiple icon for more than one ticket, the small one
			// when coins come too, otherwise the big one.
			if(day.tickets > 0)
			{
				textToShow += string.Format(ScriptLocalization.bonus_ticket, dayBonus.tickets);
				if(dayBonus.tickets > 1)
				{
					day.giftTicketMultiple.SetActive(true);
					day.giftTicketSmall.SetActive(false);
					day.giftTicketBig.SetActive(false);
				}
				else if(dayBonus.coins > 0)
				{
					day.giftTicketMultiple.SetActive(false);
					day.giftTicketSmall.SetActive(true);
					day.giftTicketBig.SetActive(false);
				}
				else
				{
					day.giftTicketMultiple.SetActive(false);
					day.giftTicketSmall.SetActive(false);
					day.giftTicketBig.SetActive(true);
				}
			}
			else
			{
				day.giftTicketMultiple.SetActive(false);
				day.giftTicketSmall.SetActive(false);
				day.giftTicketBig.SetActive(false);
			}

			if(dayBonus.coins > 0)
			{
				// Day 2's 2000 coins get the small icon; days 3 onward, with 5000 and 7000, get
				// the big one.
				if(dayBonus.coins > 2000)
				{
					day.giftCoinBig.SetActive(true);
					day.giftCoinSmall.SetActive(false);
				}
				else
				{
					day.giftCoinSmall.SetActive(true);
					day.giftCoinBig.SetActive(false);
				}

				textToShow += string.Format("\n<color=\"#ffd800\">" + ScriptLocalization.bonus_coin + "</color>", dayBonus.coins.ToString("N0"));
			}
			else
			{
				day.giftCoinSmall.SetActive(false);
				day.giftCoinBig.SetActive(false);
			}

			day.giftLabel.text = textToShow;

			// check purchase status
			if((i == nextBonusDayNumber) && canClaim)
			{
				day.claimButtonGO.SetActive(true);
				day.claimedGO.SetActive(false);
				day.waitGO.SetActive(false);
			}
			else if(i < nextBonusDayNumber)
			{
				day.claimButtonGO.SetActive(false);
				day.claimedGO.SetActive(true);
				day.waitGO.SetActive(false);
			}
			else
			{
				// Later days count from nextBonusDate's midnight, one extra day per step: at 21:30
				// with nothing claimable, the next day shows 02:30:00 and the one after 26:30:00,
				// since whole days are folded into the hours.
				DateTime target = DataController.instance.nextBonusDate.Date.AddDays(i - nextBonusDayNumber);
				TimeSpan timeLeft = target - UnbiasedTime.Instance.Now();

				day.claimButtonGO.SetActive(false);
				day.claimedGO.SetActive(false);
				day.waitGO.SetActive(true);
				day.waitTimeLeftLabel.text = string.Format("{0:00}:{1:00}:{2:00}", timeLeft.Hours + (timeLeft.Days*24), timeLeft.Minutes, timeLeft.Seconds);
			}

			counter++;
		}
	}

	/// <summary>
	/// Day 1 gives one ticket, day 2 gives 2000 coins and one ticket, day 3 gives 5000 coins and
	/// one ticket, and each day from 4 on gives 7000 coins and two tickets.
	/// </summary>
	private DailyBonus bonusForDay(int daynumber)
	{
		var result = new DailyBonus();
		if(daynumber == 1)
		{
			result.coins = 0;
			result.tickets = 1;
		}
		else if(daynumber == 2)
		{
			result.coins = 2000;
			result.tickets = 1;
		}
		else if(daynumber == 3)
		{
			result.coins = 5000;
			result.tickets = 1;
		}
		else
		{
			result.coins = 7000;
			result.tickets = 2;
		}
		return result;
	}

	public IEnumerator displayDelayed()
	{
		// The panel is activated only at the end of the current frame.
		yield return new WaitForEndOfFrame();
		container.SetActive(true);
	}

	public static void display()
	{
		instance.StartCoroutine(instance.displayDelayed());
	}

	public void buttonCloseClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		hide();
	}

	public void hide()
	{
		container.SetActive(false);
		// Claiming and closing both go through hide, so either one continues to MenuController's
		// next startup action.
		MenuController.executeNextStartupAction();
	}

}

[Serializable]
public class DailyBonus
{
	public Text dayLabel;
	public int coins;
	public int tickets;
	public Text giftLabel;
	public GameObject giftTicketSmall;
	public GameObject giftTicketBig;
	public GameObject giftTicketMultiple;
	public GameObject giftCoinSmall;
	public GameObject giftCoinBig;

	public GameObject claimButtonGO;
	public GameObject waitGO;
	public GameObject claimedGO;
	public Text waitTimeLeftLabel;
}
