using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An on/off setting. Setting isChecked from code only shows the value; a click flips it and tells
/// the listeners wired in the scene (e.g. SettingsController.sfxChanged).
/// </summary>
public class Checkbox : MonoBehaviour
{
	[System.Serializable]
	public class CheckedChangedEvent : UnityEvent<bool>
	{
	}

	public GameObject checkmarkGO;
	public CheckedChangedEvent onValueChanged = new CheckedChangedEvent();

	private bool _isChecked;

	public bool isChecked
	{
		get
		{
			return _isChecked;
		}
		set
		{
			_isChecked = value;
			checkmarkGO.SetActive(value);
		}
	}

	public void buttonClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		isChecked = !isChecked;
		onValueChanged.Invoke(isChecked);
	}
}
