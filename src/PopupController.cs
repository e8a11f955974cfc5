/*
 * Manages one shared modal popup with a pool of reusable buttons. display clears the previous
 * popup through hide, then shows the new title and message at the end of the frame. addButton
 * moves the first pooled button into activeButtons and wires its click. hide returns all active
 * buttons to the pool and removes their listeners. Callers call display before addButton, because
 * display's hide would otherwise take back buttons just added.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class PopupController : MonoBehaviour
{
	public Text titleLabel;
	public Sprite yellowSprite;
	public Sprite graySprite;
	public Text messageLabel;
	public List<PopupButton> usableButtons;
	public List<PopupButton> activeButtons;
	public Transform container;

	private static PopupController _instance;
	
	public static PopupController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<PopupController> ();
			}
			return _instance;
		}
	}
    
    public static bool isOpen {
        get {
            return instance.container.gameObject.activeSelf;
        }
    }
	
	public static void hide ()
	{
		instance.container.gameObject.SetActive (false);
		// Listeners are removed before pooling so a reused button never fires an old callback.
		foreach (PopupButton btn in instance.activeButtons)
		{
			btn.buttonSprite.GetComponent<Button>().onClick.RemoveAllListeners();
			btn.gameObject.SetActive(false);
			instance.usableButtons.Add(btn);
		}
		instance.activeButtons.Clear();
	}
	
    public void buttonCloseClicked () {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        hide();
    }
	
	public static void addButton (string text, UnityAction buttonDelegate = null, PopupButtonColor color = PopupButtonColor.YELLOW)
	{
		// Needs at least one entry in usableButtons; indexing an empty list throws.
		PopupButton btn = instance.usableButtons[0];
		instance.usableButtons.Remove(btn);
		instance.activeButtons.Add(btn);
		btn.buttonLabel.text = text;
		btn.gameObject.SetActive(true);
		//add delegate
		btn.buttonSprite.GetComponent<Button>().onClick.AddListener(delegate {
            MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
            // The popup is hidden before the callback runs, so the callback may open a new popup
            // without its buttons being cleared.
            hide();
            if (buttonDelegate != null)
            {
                buttonDelegate();
            }
		});
		
		if (color == PopupButtonColor.YELLOW)
		{
			btn.buttonSprite.sprite = instance.yellowSprite;
		}
		else
		{
			btn.buttonSprite.sprite = instance.graySprite;
		}
	}
    
    public IEnumerator displayDelayed (string title, string message) {
        yield return new WaitForEndOfFrame();
        instance.container.gameObject.SetActive (true);
        instance.titleLabel.text = title;
        instance.messageLabel.text = message;
        MenuSoundController.instance.playFromPool(AudioType.UI_POPUP);
    }
    
    public static void display (string title, string message)
	{
        hide();
        instance.StartCoroutine(instance.displayDelayed(title, message));
	}
}

[System.Serializable]
public class PopupButton
{
	public GameObject gameObject;
	public Image buttonSprite;
	public Text buttonLabel;
	
	public ButtonDelegate buttonDelegate;
	
	public delegate void ButtonDelegate ();
}
