using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level select, between the garage and the mode select.
/// </summary>
public class LevelMenuController : MonoBehaviour
{
	public GameObject container;
	public List<LevelItem> levels;

	private static LevelMenuController _instance;
	public static LevelMenuController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<LevelMenuController>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Locks are refreshed on each display, since a cloud load can unlock maps.
	/// </summary>
	public void display()
	{
		foreach (LevelItem level in levels)
		{
			level.lockGO.SetActive(!level.isUnlocked);
		}
		container.SetActive(true);
	}

	public void hide()
	{
		container.SetActive(false);
	}

	public void buttonBackClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		MenuController.instance.hideActiveScreen();
		MenuController.menuState = MenuState.CARSELECT;
		MenuController.instance.displayActiveScreen();
	}

	/// <summary>
	/// A locked map does nothing.
	/// </summary>
	public void buttonLevelClicked(string levelID)
	{
		if (!DataController.instance.isLevelUnlocked(levelID))
		{
			return;
		}
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		ApplicationController.selectedLevel = levelID;
		MenuController.instance.hideActiveScreen();
		MenuController.menuState = MenuState.MODESELECT;
		MenuController.instance.displayActiveScreen();
	}
}
