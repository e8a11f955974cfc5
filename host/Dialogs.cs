// The dialogs both scenes hold, as one prefab would in the editor: the settings panel (its checkboxes and select boxes
// wired to SettingsController's handlers), the popup with its pool of buttons, and the loading overlay.
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Each method builds one dialog under the given canvas through Build.script, which registers the
/// script so the caller's later Build.wireAll fills any public reference left unset here;
/// GameScene.build calls all three before its wireAll.
/// </summary>
public static class Dialogs
{
	// Settings: checkboxes and select boxes call the controller's handlers, as wired in the editor.
	public static void settings(Transform canvas)
	{
		SettingsController settings = Build.script<SettingsController>("Settings", canvas);
		// The container is made inactive, so the panel starts closed; the assignment stores it on
		// the controller and yields its transform, which parents every control below.
		Transform ui = (settings.container = Build.ui("Container", settings.transform, false)).transform;
		Build.label(ui, "Title", ScriptLocalization.settings);
		settings.sfxToggle = check(ui, ScriptLocalization.sfx, settings.sfxChanged);
		settings.musicToggle = check(ui, ScriptLocalization.music, settings.musicChanged);
		// Each select box gets these strings as its options list, stepped through by its "<" and
		// ">" buttons; the camera box's title is a fixed English word rather than a localized one.
		settings.controlList = select(ui, ScriptLocalization.control, settings.controlChanged, "gyro", "buttons", "wheel", "joystick");
		settings.cameraList = select(ui, "Camera", settings.cameraChanged, "back", "hood", "top");
		settings.accelerationList = select(ui, ScriptLocalization.acceleration, settings.accelerationChanged, "manuel", "auto");
		settings.qualityList = select(ui, ScriptLocalization.quality, settings.qualityChanged, "low", "medium", "high");
		// No options are passed, so the language box starts with an empty options list.
		settings.languageList = select(ui, ScriptLocalization.language, settings.languageChanged);
		GameObject sensitivity = Build.ui("Sensitivity", ui);
		Build.label(sensitivity.transform, "Label", ScriptLocalization.sensitivity);
		settings.sensitivitySlider = sensitivity.AddComponent<Slider>();
		// The slider's range becomes 1 to 10.
		settings.sensitivitySlider.maxValue = 10f;
		settings.sensitivitySlider.minValue = 1f;
		settings.sensitivitySlider.onValueChanged.AddListener(settings.sensitivityChanged);
		// Reset, sign-out and cloud save are kept as their GameObjects; the Close button is not
		// kept on the controller.
		settings.resetButton = Build.button(ui, ScriptLocalization.resetgame, settings.buttonResetGameClicked).gameObject;
		settings.signOutButton = Build.button(ui, ScriptLocalization.signout, settings.buttonSignoutClicked).gameObject;
		settings.cloudSaveButton = Build.button(ui, ScriptLocalization.cloudsave, settings.buttonCloudClicked).gameObject;
		Build.button(ui, "Close", settings.buttonCloseClicked);
	}

	/// <summary>
	/// Builds a checkbox whose "Check" label is its checkmark; a Button on the same object forwards
	/// clicks to the box, and the controller's handler listens to the box's own value event.
	/// </summary>
	private static Checkbox check(Transform parent, string label, UnityAction<bool> changed)
	{
		GameObject go = Build.ui(label, parent);
		Build.label(go.transform, "Label", label);
		Checkbox box = go.AddComponent<Checkbox>();
		box.checkmarkGO = Build.label(go.transform, "Check", "On").gameObject;
		box.onValueChanged.AddListener(changed);
		go.AddComponent<Button>().onClick.AddListener(box.buttonClicked);
		return box;
	}

	/// <summary>
	/// The previous and next buttons are named after the title, so each box's pair has distinct
	/// names; the value label starts empty.
	/// </summary>
	private static SelectBox select(Transform parent, string title, UnityAction<string> changed, params string[] options)
	{
		GameObject go = Build.ui(title, parent);
		Build.label(go.transform, "Title", title);
		SelectBox box = go.AddComponent<SelectBox>();
		// Copies the params array into a new list, so the box does not share the caller's array.
		box.options = new List<string>(options);
		box.valueLabel = Build.label(go.transform, "Value", "");
		Build.button(go.transform, title + " <", box.buttonPreviousClicked);
		Build.button(go.transform, title + " >", box.buttonNextClicked);
		box.onValueChanged.AddListener(changed);
		return box;
	}

	/// <summary>
	/// The overlay's container starts inactive and holds only the localized loading label.
	/// </summary>
	public static void loading(Transform canvas)
	{
		LoadingController loading = Build.script<LoadingController>("Loading", canvas);
		loading.container = Build.ui("Container", loading.transform, false);
		Build.label(loading.container.transform, "Label", ScriptLocalization.loading);
	}

	// The popup: three pooled buttons (an Image with its Button and a label) that addButton hands out.
	public static void popup(Transform canvas)
	{
		PopupController popup = Build.script<PopupController>("Popup", canvas);
		popup.container = Build.ui("Container", popup.transform, false).transform;
		popup.titleLabel = Build.label(popup.container, "Title", "");
		popup.messageLabel = Build.label(popup.container, "Message", "");
		// Both sprites are cut from their own blank 4×4 texture, covering it whole with a centred
		// pivot.
		popup.yellowSprite = Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
		popup.graySprite = Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
		// Both lists are replaced: the pool starts with the three buttons below, and the active
		// list starts empty.
		popup.usableButtons = new List<PopupButton>();
		popup.activeButtons = new List<PopupButton>();
		for (int i = 0; i < 3; i++)
		{
			GameObject go = Build.ui("Button" + i, popup.container, false);
			Text label = Build.label(go.transform, "Label", "");
			// Each pooled entry keeps its object, its Image and its label; the Button added next
			// gets no listener here.
			popup.usableButtons.Add(new PopupButton { gameObject = go, buttonSprite = go.AddComponent<Image>(), buttonLabel = label });
			go.AddComponent<Button>();
		}
		// The close button sits outside the pool, directly in the container.
		Build.button(popup.container, "X", popup.buttonCloseClicked);
	}
}
