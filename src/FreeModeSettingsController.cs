/*
 * Runs the free-ride settings panel for speed and traffic density. Awake loads the stored values
 * into the fields and sliders, and the slider callbacks update the fields. hide saves the values
 * to DataController, closes the panel and passes them to GameController.freeModeSettingsCompleted,
 * which either restarts the run or starts the countdown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FreeModeSettingsController : MonoBehaviour
{
	public GameObject container;
	public Slider densitySlider;
	public Slider speedSlider;
	
	private float speed;
	private float density;
	private static FreeModeSettingsController _instance;
	public static FreeModeSettingsController instance
	{
		get
		{
			if (_instance == null) 
			{
				_instance = FindObjectOfType<FreeModeSettingsController>();
			}
			return _instance;
		}
	}
	
	public IEnumerator displayDelayed ()
	{
		yield return new WaitForEndOfFrame ();
		instance.container.SetActive (true);
	}
	
	public static void display ()
	{
		instance.StartCoroutine (instance.displayDelayed ());
	}
	
	public void buttonCloseClicked ()
	{
		hide ();
	}
	
	public void hide ()
	{
		// The values are saved before the panel closes and GameController is told, so a restart
		// already sees the new settings.
		DataController.instance.freeModeSpeed = this.speed;
		DataController.instance.freeModeDensity = this.density;
		this.container.SetActive (false);
		GameController.instance.freeModeSettingsCompleted(this.speed, this.density);
	}
	
	public void densityChanged (float newValue)
	{
		this.density = newValue;
	}
	
	public void speedChanged (float newValue)
	{
		this.speed = newValue;
	}
	
	/// <summary>
	/// Reads DataController during Awake, so that instance must be reachable before this object
	/// wakes.
	/// </summary>
	private void Awake ()
	{	
		this.density = DataController.instance.freeModeDensity;
		this.speed = DataController.instance.freeModeSpeed;
		this.densitySlider.normalizedValue = DataController.instance.freeModeDensity;
		this.speedSlider.normalizedValue = DataController.instance.freeModeSpeed;
	}
}
