/*
 * Drives the settings panel: Awake builds paired lookup tables between option strings and stored
 * values, then fills the checkboxes, slider and select boxes from DataController, and each change
 * handler maps the chosen string back to a value and writes it to DataController. The static
 * display opens the panel after a one-frame wait and refreshes the controls, and hide closes it.
 * Cloud saves go through PlayGameServices, with snapshot list and load results arriving from
 * GPGManager events while enabled, each ending in a popup. The reset, sign-out and cloud buttons
 * follow menu state and sign-in state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine.UI;

public class SettingsController : MonoBehaviour
{
	/// <summary>
	/// Finds the first active SettingsController in the scene on first access and caches it; if
	/// none is found the getter returns null and searches again on the next access.
	/// </summary>
	public static SettingsController instance {
		get {
			if(_instance == null)
			{
				_instance = GameObject.FindObjectOfType<SettingsController>();
			}
			return _instance;
		}
	}
	
	//STATICS VARIABLES
	
	private static SettingsController _instance;

	//COMPONENTS
	public GameObject container;
	public GameObject resetButton;
	public GameObject signOutButton;
	public GameObject cloudSaveButton;
	public Checkbox sfxToggle;
	public Checkbox musicToggle;
	public SelectBox controlList;
	public SelectBox cameraList;
	public SelectBox accelerationList;
	public SelectBox qualityList;
	public SelectBox languageList;
	public Slider sensitivitySlider;
	
	//VARIABLES	
	public Dictionary<string, string> stringToLanguageCodes = new Dictionary<string, string>();
	/// <summary>
	/// Each string-to-value table is filled in Awake and mirrored into its value-to-string twin;
	/// the first side serves the change handlers, the second lets the select boxes show the current
	/// stored value.
	/// </summary>
	public Dictionary<string, int> stringToQuality = new Dictionary<string, int>();
	public Dictionary<string, ControlMode> stringToControlModes = new Dictionary<string, ControlMode>();
	public Dictionary<ControlMode, string> controlModesToString = new Dictionary<ControlMode, string>();
	public Dictionary<string, AccelerationMode> stringToAccelerationModes = new Dictionary<string, AccelerationMode>();
	public Dictionary<AccelerationMode, string> accelerationModesToString = new Dictionary<AccelerationMode, string>();
	public Dictionary<string, CameraMode> stringToCameraModes = new Dictionary<string, CameraMode>();
	public Dictionary<CameraMode, string> cameraModesToString = new Dictionary<CameraMode, string>();
	public Dictionary<string, string> languageCodesToString = new Dictionary<string, string>();
	public Dictionary<int, string> qualityToString = new Dictionary<int, string>();
	
	/// <summary>
	/// Order matters here: forward tables must be filled before the reverse loops copy them, and
	/// the reverse tables must exist before the controls are set from DataController.
	/// Dictionary.Add throws on a duplicate key, so two strings mapping to the same mode would make
	/// the reverse loop throw.
	/// </summary>
	void Awake ()
	{
		//SETUP DICTIONARY CONTROL
		stringToControlModes.Add("gyro", ControlMode.GYRO);
		stringToControlModes.Add("buttons", ControlMode.BUTTONS);
		stringToControlModes.Add("wheel", ControlMode.STEERING_WHEEL);
		stringToControlModes.Add("joystick", ControlMode.JOYSTICK);

		//SETUP DICTIONARY ACCELERATION
		stringToAccelerationModes.Add("manuel", AccelerationMode.MANUEL);
		stringToAccelerationModes.Add("auto", AccelerationMode.AUTO);

		//SETUP DICTIONARY CAMERA
		stringToCameraModes.Add("top", CameraMode.TOP);
		stringToCameraModes.Add("hood", CameraMode.HOOD);
		stringToCameraModes.Add("back", CameraMode.BACK);

		//SETUP DICTIONARY LANGUAGE
		List<string> languageArray = LocalizationManager.GetAllLanguages ();
		
		// Language names serve both as display strings and as codes, so each name maps to itself
		// and choosing a name sets that same name as CurrentLanguage.
		foreach (string language in languageArray)
		{
			stringToLanguageCodes.Add (language, language);
		}
		
		// Sorting happens after the table is filled and only reorders the list the select box
		// shows.
		languageArray.Sort ();
		languageList.options = languageArray;
		
		//SETUP DICTIONARY QUALITY
		stringToQuality.Add("low", 0);
		// These numbers go straight to QualitySettings.SetQualityLevel in qualityChanged, so they
		// must be valid quality level indices.
		stringToQuality.Add("medium", 1);
		stringToQuality.Add("high", 2);
		
		//CROSS ADD DICTIONARIES
		foreach (KeyValuePair<string, ControlMode> pair in stringToControlModes)
		{
			controlModesToString.Add (pair.Value, pair.Key);
		}
		
		foreach (KeyValuePair<string, AccelerationMode> pair in stringToAccelerationModes)
		{
			accelerationModesToString.Add (pair.Value, pair.Key);
		}
		
		foreach (KeyValuePair<string, CameraMode> pair in stringToCameraModes)
		{
			cameraModesToString.Add (pair.Value, pair.Key);
		}
		
		foreach (KeyValuePair<string, string> pair in stringToLanguageCodes)
		{
			languageCodesToString.Add (pair.Value, pair.Key);
		}
		
		foreach (KeyValuePair<string, int> pair in stringToQuality)
		{
			qualityToString.Add (pair.Value, pair.Key);
		}
		
		//UPDATE TOGGLE VALUES
		sfxToggle.isChecked = DataController.instance.sfxVolume > 0;
		musicToggle.isChecked =  DataController.instance.musicVolume > 0;
		sensitivitySlider.value = DataController.instance.sensitivity;
		// Each lookup throws KeyNotFoundException if DataController holds a value with no entry in
		// these tables, or if the current language is not among GetAllLanguages.
		controlList.setValue(controlModesToString[DataController.instance.controlMode]);
		cameraList.setValue(cameraModesToString[DataController.instance.cameraMode]);
		accelerationList.setValue(accelerationModesToString[DataController.instance.accelerationMode]);
		languageList.setValue(languageCodesToString[LocalizationManager.CurrentLanguage]);
		qualityList.setValue(qualityToString[DataController.instance.qualityLevel]);
	}

	void Start()
	{
		// Button visibility is set here and again whenever googleProfileChanged fires or the panel
		// is displayed.
		updateButtons ();
	}

	void OnEnable ()
	{
		// Every subscription here has a matching removal in OnDisable, so a disabled or destroyed
		// panel stops receiving these static events.
		ApplicationController.googleProfileChanged += updateButtons;
		
		GPGManager.snapshotListUserRequestedNewSnapshotEvent += snapshotListUserRequestedNewSnapshot;
		GPGManager.snapshotListUserSelectedSnapshotEvent += snapshotListUserSelectedSnapshot;
		
		GPGManager.loadSnapshotSucceededEvent += loadSnapshotSucceeded;
		GPGManager.loadSnapshotFailedEvent += loadSnapshotFailed;
	}
	
	void OnDisable ()
	{
		ApplicationController.googleProfileChanged -= updateButtons;

		GPGManager.snapshotListUserRequestedNewSnapshotEvent -= snapshotListUserRequestedNewSnapshot;
		GPGManager.snapshotListUserSelectedSnapshotEvent -= snapshotListUserSelectedSnapshot;
		
		GPGManager.loadSnapshotSucceededEvent -= loadSnapshotSucceeded;
		GPGManager.loadSnapshotFailedEvent -= loadSnapshotFailed;
	}

	/// <summary>
	/// Runs when the player asks for a new save from the snapshot list. Random.Range with int
	/// bounds excludes the upper bound, so names run from Save_0 to Save_1111110. The success popup
	/// is shown as soon as saveSnapshot is called; no save result is handled here.
	/// </summary>
	void snapshotListUserRequestedNewSnapshot ()
	{
		CloudSaveData data = CloudSaveData.create ();
		string saveName = string.Format("Save_{0}", Random.Range (0, 1111111));
		PlayGameServices.saveSnapshot( saveName, true, data.serialize(), data.description(), GPGSnapshotConflictPolicy.LONGEST_PLAYTIME );
		
		PopupController.display (ScriptLocalization.success, ScriptLocalization.cloudsaved);
		PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
	}

	/// <summary>
	/// Offers two choices for an existing snapshot: Load shows the loading overlay and requests the
	/// data, whose result arrives through loadSnapshotSucceeded or loadSnapshotFailed, both of
	/// which hide the overlay; Overwrite saves the current data under the selected snapshot's name.
	/// </summary>
	void snapshotListUserSelectedSnapshot (GPGSnapshotMetadata snapshot)
	{
		PopupController.display (ScriptLocalization.cloudselected, ScriptLocalization.cloudask);
		PopupController.addButton(ScriptLocalization.load, delegate() {
			LoadingController.display();
			PlayGameServices.loadSnapshot( snapshot.name );
		}, PopupButtonColor.YELLOW);

		PopupController.addButton(ScriptLocalization.overwrite, delegate() {
			CloudSaveData data = CloudSaveData.create ();
			PlayGameServices.saveSnapshot( snapshot.name, true, data.serialize(), data.description(), GPGSnapshotConflictPolicy.LONGEST_PLAYTIME );
			
			PopupController.display (ScriptLocalization.success, ScriptLocalization.cloudsaved);
			PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
		}, PopupButtonColor.YELLOW);
	}
	
	void loadSnapshotSucceeded( GPGSnapshot snapshot )
	{
		// Data is applied only when the snapshot holds some; the overlay is hidden and the success
		// popup shown either way.
		if(snapshot.hasDataAvailable)
		{
			CloudSaveData data = CloudSaveData.unserialize(snapshot.snapshotData);
			data.reload();
		}

		LoadingController.hide();
		PopupController.display (ScriptLocalization.success, ScriptLocalization.cloudloaded);
		PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
	}
	
	void loadSnapshotFailed( string error )
	{
		LoadingController.hide();
		// The plugin's error text is shown as is, with a fixed English title and button.
		PopupController.display ("ERROR", error);
		PopupController.addButton("OK", null, PopupButtonColor.YELLOW);
	}

	//PRIVATES METHODS
	void updateButtons()
	{
		// Three states: in game all three buttons are hidden; in menus with no profile only reset
		// shows; with a profile, reset, sign-out and cloud save all show.
		if (MenuController.menuState == MenuState.INGAME) 
		{
			resetButton.SetActive(false);
			signOutButton.SetActive(false);
			cloudSaveButton.SetActive(false);
			return;
		}

		if (ApplicationController.googleProfile == null)
		{
			resetButton.SetActive(true);
			signOutButton.SetActive(false);
			cloudSaveButton.SetActive(false);
		}
		else
		{
			resetButton.SetActive(true);
			signOutButton.SetActive(true);
			cloudSaveButton.SetActive(true);
		}
	}

	public IEnumerator displayDelayed()
	{
		//WAIT FOR END OF FRAME FOR APPLY SHARED MENU UPDATE
		yield return new WaitForEndOfFrame();
		// Controls are refreshed from DataController on every open, since stored values may change
		// while the panel is closed.
		updateButtons ();
		container.SetActive (true);
		sfxToggle.isChecked = DataController.instance.sfxVolume > 0;
		musicToggle.isChecked =  DataController.instance.musicVolume > 0;
		sensitivitySlider.value = DataController.instance.sensitivity;
		controlList.setValue(controlModesToString[DataController.instance.controlMode]);
		cameraList.setValue(cameraModesToString[DataController.instance.cameraMode]);
		accelerationList.setValue(accelerationModesToString[DataController.instance.accelerationMode]);
		languageList.setValue(languageCodesToString[LocalizationManager.CurrentLanguage]);
		qualityList.setValue(qualityToString[DataController.instance.qualityLevel]);
	}

	public static void display ()
	{
		// Static so other menus can open the panel without a reference; the coroutine runs on the
		// found instance, so that object must be active.
		instance.StartCoroutine (instance.displayDelayed ());
	}

	public void buttonCloseClicked ()
	{
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
		hide ();
	}

	public void hide ()
	{
		container.SetActive (false);
	}

	public void sfxChanged(bool isChecked)
	{
		// Volumes are stored as 1 or 0; the checkboxes read any value above 0 as on.
		DataController.instance.sfxVolume = isChecked ? 1 : 0;
	}

	public void musicChanged(bool isChecked)
	{
		DataController.instance.musicVolume = isChecked ? 1 : 0;
	}

	public void sensitivityChanged(float newSensitivity)
	{
		DataController.instance.sensitivity = newSensitivity;
	}

	public void languageChanged(string newLanguage)
	{
		// newLanguage must be one of the names from GetAllLanguages, or the lookup throws.
		LocalizationManager.CurrentLanguage = stringToLanguageCodes [newLanguage];
	}

	public void qualityChanged(string newQuality)
	{
		// The level is saved and applied at once; for example "medium" stores 1 and switches to
		// quality index 1.
		DataController.instance.qualityLevel = stringToQuality [newQuality];
		QualitySettings.SetQualityLevel (stringToQuality [newQuality]);
	}

	public void controlChanged(string newControl)
	{
		DataController.instance.controlMode = stringToControlModes [newControl];
	}

	public void cameraChanged(string newCamera)
	{
		DataController.instance.cameraMode = stringToCameraModes [newCamera];
	}

	public void accelerationChanged(string newAcceleration)
	{
		DataController.instance.accelerationMode = stringToAccelerationModes [newAcceleration];
	}

	public void buttonSignoutClicked()
	{
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
		// The application-level sign-out runs before the plugin sign-out, then the panel closes.
		ApplicationController.instance.userSignedOut ();
		PlayGameServices.signOut ();
		hide ();
	}

	public void buttonCloudClicked()
	{
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
		// When not signed in, the click only plays the sound.
		if(PlayGameServices.isSignedIn ())
		{
			PlayGameServices.showSnapshotList (3, "Saved Games", true, true);
		}
	}

	public void buttonResetGameClicked()
	{
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
		PopupController.display (ScriptLocalization.warning, ScriptLocalization.everythingwillbedeleted);
		PopupController.addButton(ScriptLocalization.cancel, null, PopupButtonColor.GRAY);
		// Reset wipes all stored data and reloads the current scene so every controller restarts
		// from the cleared state; Cancel passes no callback.
		PopupController.addButton(ScriptLocalization.reset, delegate() {
			DataController.instance.clearAll();
			Application.LoadLevel(Application.loadedLevel);
		}, PopupButtonColor.YELLOW);
	}
}
