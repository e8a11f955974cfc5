using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// A choice among strings, stepped with next and previous buttons that wrap around. setValue only
/// shows a value; a click tells the listeners wired in the scene the chosen string (e.g.
/// SettingsController.controlChanged).
/// </summary>
public class SelectBox : MonoBehaviour
{
	[System.Serializable]
	public class ValueChangedEvent : UnityEvent<string>
	{
	}

	public List<string> options;
	public Text valueLabel;
	public ValueChangedEvent onValueChanged = new ValueChangedEvent();

	private int selectedIndex;

	public void setValue(string value)
	{
		selectedIndex = options.IndexOf(value);
		valueLabel.text = value;
	}

	public void buttonNextClicked()
	{
		step(1);
	}

	public void buttonPreviousClicked()
	{
		step(-1);
	}

	private void step(int direction)
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		selectedIndex = (selectedIndex + direction + options.Count) % options.Count;
		string value = options[selectedIndex];
		valueLabel.text = value;
		onValueChanged.Invoke(value);
	}
}
