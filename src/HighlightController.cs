using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// A feature hint: a ring over one of the menu's icons with a title and a description. It is one of
/// the startup actions, so closing it runs the next one.
/// </summary>
public class HighlightController : MonoBehaviour
{
	public GameObject container;
	public RectTransform ringRect;
	public Text titleLabel;
	public Text descriptionLabel;

	private static HighlightController _instance;
	public static HighlightController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<HighlightController>();
			}
			return _instance;
		}
	}

	public static bool isOpen
	{
		get
		{
			return instance.container.activeSelf;
		}
	}

	/// <summary>
	/// The ring is centred on the icon and larger than it by padding on each side.
	/// </summary>
	public IEnumerator displayDelayed(Image icon, int padding, string title, string description)
	{
		yield return new WaitForEndOfFrame();
		container.SetActive(true);
		ringRect.position = icon.rectTransform.position;
		ringRect.sizeDelta = new Vector2(icon.rectTransform.rect.width + padding * 2, icon.rectTransform.rect.height + padding * 2);
		titleLabel.text = title;
		descriptionLabel.text = description;
		MenuSoundController.instance.playFromPool(AudioType.UI_POPUP);
	}

	public static void show(Image icon, int padding, string title, string description)
	{
		instance.StartCoroutine(instance.displayDelayed(icon, padding, title, description));
	}

	public void hide()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		container.SetActive(false);
		MenuController.executeNextStartupAction();
	}
}
