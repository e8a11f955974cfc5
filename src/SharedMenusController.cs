/*
 * Manages the top menu shared across screens: the coin counter, the sign-in button or player info,
 * store icons and background panels. While enabled it listens to DataController.coinsChanged and
 * ApplicationController.googleProfileChanged. Each coin change starts an animation that counts the
 * label from the last shown total to the new one while blinking its color. Profile changes switch
 * between the sign-in button and the player's name and downloaded avatar.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SharedMenusController : MonoBehaviour {
	public static SharedMenusController instance
	{
		get
		{
			if(_instance == null) 
			{
				_instance = GameObject.FindObjectOfType<SharedMenusController>();
			}
			
			return _instance;
		}
	}
	
	//STATICS VARIABLES
	private static SharedMenusController _instance;
	/// <summary>
	/// Length of the next coin animation in seconds; each finished animation sets it back to 1, so
	/// a value set elsewhere lasts until one animation completes.
	/// </summary>
	public static float coinChangeAnimationDuration = 1f;

	//COMPONENTS
	public Text coinsLabel;
	public GameObject signinButtonGO;
	public GameObject userInfoGO;
	public Text usernameLabel;
	public RawImage userPicture;
	public GameObject topMenu;
	public GameObject centerBG;
	public GameObject miniGameBG;
	public GameObject signInContainer;
	public GameObject storeOpenIcon;
	public GameObject storeCloseIcon;
	public GameObject containerGO;
	public ParticleSystem coinParticles;

	//VARIABLES
	private int oldCoins = -1;

	//PUBLIC METHODS
	public void display()
	{
		containerGO.SetActive (true);
	}

	public void hide()
	{
		containerGO.SetActive (false);
	}

	void Start ()
	{
		// oldCoins holds -1 until this reads the real total; N0 formats with group separators and
		// no decimals, e.g. 12345 as 12,345 in English cultures.
		oldCoins = DataController.instance.coins;
		coinsLabel.text = oldCoins.ToString ("N0");
	}
	
	void OnEnable ()
	{
		DataController.coinsChanged += updateCoins;
		ApplicationController.googleProfileChanged += updateGoogleProfile;
		// Called at once so the view matches the current profile even if it changed while
		// disabled.
		updateGoogleProfile ();
	}
	
	void OnDisable ()
	{
		DataController.coinsChanged -= updateCoins;
		ApplicationController.googleProfileChanged -= updateGoogleProfile;
	}
	
	public void buttonSigninClicked ()
	{
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
		LoadingController.display ();
		PlayGameServices.authenticate ();
	}
	
	public void buttonStoreClicked ()
	{
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
		StoreController.instance.display ();
	}

	public void storeOpened()
	{
		displayCenterBG ();
		storeOpenIcon.SetActive (false);
		storeCloseIcon.SetActive (true);
		// Opening the store also shows the sign-in container; storeClosed leaves it as it is.
		signInActive = true;
	}

	public void storeClosed()
	{
		hideCenterBG ();
		storeOpenIcon.SetActive (true);
		storeCloseIcon.SetActive (false);
	}

	public static void playCoinParticles()
	{
		instance.coinParticles.Play ();
	}

	public void displayCenterBG()
	{
		centerBG.SetActive (true);
	}

	public void hideCenterBG()
	{
		centerBG.SetActive (false);
	}

	public void displayMiniGameBG()
	{
		miniGameBG.SetActive (true);
	}

	public void hideMiniGameBG()
	{
		miniGameBG.SetActive (false);
	}
	
	//PRIVATE METHODS
	private void updateGoogleProfile ()
	{
		if (ApplicationController.googleProfile != null)
		{
			userInfoGO.SetActive (true);
			signinButtonGO.SetActive (false);
			usernameLabel.text = ApplicationController.googleProfile.name;
			if (ApplicationController.googleProfile.avatarUrl != null) 
			{
				StartCoroutine (updatePicture ());
			}
		}
		else
		{
			userInfoGO.SetActive (false);
			signinButtonGO.SetActive (true);
		}
	}
	
	private IEnumerator updatePicture ()
	{
		// Downloads the avatar with WWW and assigns the texture once the request completes.
		WWW www = new WWW(ApplicationController.googleProfile.avatarUrl);
		yield return www;
		userPicture.texture = www.texture;
	}
	
	private void updateCoins ()
	{
		StartCoroutine (updateCoinsAnimation ());
	}
	
	private IEnumerator updateCoinsAnimation ()
	{
		float timeStamp = Time.time;
		int newCoins = DataController.instance.coins;

		Color oldColor = new Color (1, 0.77f, 0);
		coinsLabel.color = oldColor;

		Color coinChangeColor;

		// Falling totals use a reddish tint, rising or equal ones a greenish tint.
		if(oldCoins > newCoins)
		{
			coinChangeColor = new Color (0.76f, 0.03f, 0);
		}
		else
		{
			coinChangeColor = new Color (0.21f, 0.7f, 0.15f);
		}

		// Each frame, percent runs from 0 to 1 across the duration and blinkAnim is elapsed time
		// mod 1; the first half second fades toward the tint, the second fades back. With duration
		// 1, going from 100 to 200, at 0.25 s the color is halfway to the tint and the label reads
		// 125.
		while(Time.time < timeStamp + coinChangeAnimationDuration)
		{
			float percent = (Time.time - timeStamp) / coinChangeAnimationDuration;
			float blinkAnim = (Time.time - timeStamp) % 1f;

			if(blinkAnim < 0.5f)
			{
				coinsLabel.color = Color.Lerp(oldColor, coinChangeColor, blinkAnim * 2f);
			}
			else
			{
				coinsLabel.color = Color.Lerp(coinChangeColor, oldColor, (blinkAnim - 0.5f)*2f);
			}

			coinsLabel.text = Mathf.Lerp (oldCoins, newCoins, percent).ToString ("N0");
			yield return new WaitForEndOfFrame ();
		}

		// The exact total and base color are set after the loop, and oldCoins changes only here,
		// making it the start value of the next animation.
		coinsLabel.text = newCoins.ToString ("N0");
		coinsLabel.color = oldColor;
		oldCoins = newCoins;
		coinChangeAnimationDuration = 1f;
	}

	/// <summary>
	/// Write-only; setting it shows or hides the sign-in container.
	/// </summary>
	public bool signInActive {
		set
		{
			signInContainer.SetActive (value);
		}
	}
}
