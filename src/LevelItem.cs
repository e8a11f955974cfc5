using UnityEngine;

/// <summary>
/// One map of the level select. id is the map's name, as used in the theme's resource path and in
/// the prefs ("village", "desert", "city", "winter"); lockGO covers the map while it is locked.
/// </summary>
[System.Serializable]
public class LevelItem
{
	public string id;
	public GameObject lockGO;

	public bool isUnlocked
	{
		get
		{
			return DataController.instance.isLevelUnlocked(id);
		}
	}
}
