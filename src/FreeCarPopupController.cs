/*
 * Shows and hides a free-car popup. display starts a coroutine that waits for the frame's end,
 * then shows the container. It fills the localized text with the duration in place of "%1", loads
 * the car picture from Resources under "Car Pictures/" plus the model name, and plays the popup
 * sound.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using I2.Loc;

public class FreeCarPopupController : MonoBehaviour {

	public Text messageLabel;
	public RawImage carTexture;
	public GameObject container;

	private static FreeCarPopupController _instance;
	/// <summary>
	/// Finds the scene instance on first use and caches it. It stays null if none exists.
	/// </summary>
	public static FreeCarPopupController instance
	{
		get
		{
			if (_instance == null) 
			{
				_instance = FindObjectOfType<FreeCarPopupController>();
			}
			return _instance;
		}
	}
	
	public static void hide () {
		instance.container.SetActive (false);
	}

	public void buttonCloseClicked()
	{
		hide ();
	}
	
	public IEnumerator displayDelayed(string carModel, int duration)
	{
		yield return new WaitForEndOfFrame ();
		instance.container.SetActive (true);
		instance.messageLabel.text = ScriptLocalization.freecardescription.Replace ("%1", duration.ToString ());
		instance.carTexture.texture = Resources.Load<Texture> ("Car Pictures/" + carModel);
		MenuSoundController.instance.playFromPool (AudioType.UI_POPUP);
	}

	public static void display(string carModel, int duration)
	{
		instance.StartCoroutine (instance.displayDelayed (carModel, duration));
	}
}
