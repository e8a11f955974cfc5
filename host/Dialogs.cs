// The dialogs both scenes hold, as one prefab would in the editor: the settings panel (its checkboxes and select boxes
// wired to SettingsController's handlers), the popup with its pool of buttons, and the loading overlay.
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Dialogs
{
	// Settings: checkboxes and select boxes call the controller's handlers, as wired in the editor.
	public static void Settings(Transform canvas)
	{
		SettingsController settings = Build.Script<SettingsController>("Settings", canvas);
		Transform ui = (settings.container = Build.Ui("Container", settings.transform, false)).transform;
		Build.Label(ui, "Title", ScriptLocalization.settings);
		settings.sfxToggle = Check(ui, ScriptLocalization.sfx, settings.sfxChanged);
		settings.musicToggle = Check(ui, ScriptLocalization.music, settings.musicChanged);
		settings.controlList = Select(ui, ScriptLocalization.control, settings.controlChanged, "gyro", "buttons", "wheel", "joystick");
		settings.cameraList = Select(ui, "Camera", settings.cameraChanged, "back", "hood", "top");
		settings.accelerationList = Select(ui, ScriptLocalization.acceleration, settings.accelerationChanged, "manuel", "auto");
		settings.qualityList = Select(ui, ScriptLocalization.quality, settings.qualityChanged, "low", "medium", "high");
		settings.languageList = Select(ui, ScriptLocalization.language, settings.languageChanged);
		GameObject sensitivity = Build.Ui("Sensitivity", ui);
		Build.Label(sensitivity.transform, "Label", ScriptLocalization.sensitivity);
		settings.sensitivitySlider = sensitivity.AddComponent<Slider>();
		settings.sensitivitySlider.maxValue = 10f;
		settings.sensitivitySlider.minValue = 1f;
		settings.sensitivitySlider.onValueChanged.AddListener(settings.sensitivityChanged);
		settings.resetButton = Build.Button(ui, ScriptLocalization.resetgame, settings.buttonResetGameClicked).gameObject;
		settings.signOutButton = Build.Button(ui, ScriptLocalization.signout, settings.buttonSignoutClicked).gameObject;
		settings.cloudSaveButton = Build.Button(ui, ScriptLocalization.cloudsave, settings.buttonCloudClicked).gameObject;
		Build.Button(ui, "Close", settings.buttonCloseClicked);
	}

	private static Checkbox Check(Transform parent, string label, UnityAction<bool> changed)
	{
		GameObject go = Build.Ui(label, parent);
		Build.Label(go.transform, "Label", label);
		Checkbox box = go.AddComponent<Checkbox>();
		box.checkmarkGO = Build.Label(go.transform, "Check", "On").gameObject;
		box.onValueChanged.AddListener(changed);
		go.AddComponent<Button>().onClick.AddListener(box.buttonClicked);
		return box;
	}

	private static SelectBox Select(Transform parent, string title, UnityAction<string> changed, params string[] options)
	{
		GameObject go = Build.Ui(title, parent);
		Build.Label(go.transform, "Title", title);
		SelectBox box = go.AddComponent<SelectBox>();
		box.options = new List<string>(options);
		box.valueLabel = Build.Label(go.transform, "Value", "");
		Build.Button(go.transform, title + " <", box.buttonPreviousClicked);
		Build.Button(go.transform, title + " >", box.buttonNextClicked);
		box.onValueChanged.AddListener(changed);
		return box;
	}

	public static void Loading(Transform canvas)
	{
		LoadingController loading = Build.Script<LoadingController>("Loading", canvas);
		loading.container = Build.Ui("Container", loading.transform, false);
		Build.Label(loading.container.transform, "Label", ScriptLocalization.loading);
	}

	// The popup: three pooled buttons (an Image with its Button and a label) that addButton hands out.
	public static void Popup(Transform canvas)
	{
		PopupController popup = Build.Script<PopupController>("Popup", canvas);
		popup.container = Build.Ui("Container", popup.transform, false).transform;
		popup.titleLabel = Build.Label(popup.container, "Title", "");
		popup.messageLabel = Build.Label(popup.container, "Message", "");
		popup.yellowSprite = Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
		popup.graySprite = Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
		popup.usableButtons = new List<PopupButton>();
		popup.activeButtons = new List<PopupButton>();
		for (int i = 0; i < 3; i++)
		{
			GameObject go = Build.Ui("Button" + i, popup.container, false);
			Text label = Build.Label(go.transform, "Label", "");
			popup.usableButtons.Add(new PopupButton { gameObject = go, buttonSprite = go.AddComponent<Image>(), buttonLabel = label });
			go.AddComponent<Button>();
		}
		Build.Button(popup.container, "X", popup.buttonCloseClicked);
	}
}
