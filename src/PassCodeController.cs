/*
 * Runs a referral-code screen: the player can request a code to give a friend, and can enter codes
 * received from friends, each checked by a web service keyed by the device UUID. Three accepted
 * codes (counted in DataController.instance.codes) unlock a fixed car model. The static
 * codeForFriend caches the issued code, so later requests reuse it without another call. UI panels
 * are toggled between button, waiting and result states around each coroutine. Every outcome is
 * reported through PopupController, with display followed by addButton.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using I2.Loc;

public class PassCodeController : MonoBehaviour
{
	public GameObject container;
    
    public GameObject forFriendDescription;
    public GameObject forFriendButton;
    public GameObject forFriendKey;
    public GameObject forFriendKeyWait;
    public GameObject forFriendKeyLabel;
    public GameObject forFriendKeyCode;
    public GameObject forSelfGroupGO;
    public GameObject forSelfDescription;
    public GameObject forSelfButton;
    public GameObject forSelfKey;
    public GameObject forSelfKeyInput;
    public GameObject forSelfKeyButton;
    public GameObject forSelfKeyWait;
    
    public InputField keyInput;
    public Image[] keyOn;

    /// <summary>
    /// Null until getCodeFromWeb succeeds; buttonGenerateClicked shows it directly once set, and
    /// buttonSubmitKeyClicked uses it to reject a player entering their own code.
    /// </summary>
    public static string codeForFriend;
    
    private static PassCodeController _instance;
    
	/// <summary>
	/// Found lazily in the scene; isOpen and display dereference it, so a PassCodeController must
	/// exist.
	/// </summary>
	public static PassCodeController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<PassCodeController> ();
			}
			return _instance;
		}
	}
    
    public static bool isOpen {
        get {
            return instance.container.activeSelf;
        }
    }
    
    /// <summary>
    /// Waits for the end of the frame before showing the container, then logs the screen view.
    /// </summary>
    public IEnumerator displayDelayed () {
        yield return new WaitForEndOfFrame();
        container.SetActive(true);
        ApplicationController.analytics.LogScreen("Free Car Promotion");
    }
	
	public static void display ()
	{
        instance.updateKeyCount();
        // With three or more codes the car is already earned, so the enter-key group is hidden.
        if (DataController.instance.codes >= 3)
        {
            instance.forSelfGroupGO.SetActive(false);
        }
        instance.StartCoroutine(instance.displayDelayed());
	}
    
    public void updateKeyCount () {
        StartCoroutine(updateKeyCountAnimation());
    }
    
    /// <summary>
    /// Keys fill one after another, each over 0.3 s; with three keys the run lasts 0.9 s. At 0.45 s
    /// key 1 has t = (0.45 − 0.3) / 0.3 = 0.5, so it is half filled at scale 1.5, key 0 is full and
    /// key 2 is still empty at scale 2, because Lerp clamps t to 0..1.
    /// </summary>
    IEnumerator updateKeyCountAnimation () {
        float startTime = Time.time;
        float duration = 0.3f;
        float endTime = startTime + (duration * keyOn.Length);
        // Read once, so only keys for codes held when the animation starts are animated.
        int codeCount = DataController.instance.codes;
        while (Time.time <= endTime) {
            for (int i = 0; i < codeCount; i++) {
                keyOn[i].fillAmount = Mathf.Lerp(0.0f, 1.0f, (Time.time - startTime - (i * duration)) / duration);
                keyOn[i].rectTransform.localScale = Vector3.Lerp(Vector3.one * 2, Vector3.one, (Time.time - startTime - (i * duration)) / duration);
            }
            yield return new WaitForEndOfFrame();
        }
        
        // Snaps the animated keys to their final state once the time runs out.
        for (int i = 0; i < codeCount; i++) {
            keyOn[i].fillAmount = (codeCount > i) ? 1 : 0;
            keyOn[i].rectTransform.localScale = Vector3.one;
        }
    }
    
    public void buttonGenerateClicked () {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        forFriendButton.SetActive(false);
        forFriendDescription.SetActive(false);
        forFriendKey.SetActive(true);
        // When a code is already cached it is shown immediately; otherwise a waiting indicator
        // shows while getCodeFromWeb runs, and on success it calls this method again, which then
        // takes this branch.
        if (codeForFriend != null)
        {
            forFriendKeyCode.GetComponent<Text>().text = codeForFriend;
            forFriendKeyCode.SetActive(true);
            forFriendKeyLabel.SetActive(true);
            forFriendKeyWait.SetActive(false);
        } else {
            forFriendKeyCode.SetActive(false);
            forFriendKeyLabel.SetActive(false);
            forFriendKeyWait.SetActive(true);
            StartCoroutine(getCodeFromWeb());
        }
    }
    
    public void buttonSubmitKeyClicked () {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        // Codes must be exactly six characters; shorter or longer input is rejected locally, with
        // no request.
        if (keyInput.text.Length != 6) {
            PopupController.display(ScriptLocalization.error, ScriptLocalization.freecarlength);
            PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
            return;
        }
        if (keyInput.text.Equals(codeForFriend)) {
            PopupController.display(ScriptLocalization.error, ScriptLocalization.freecaraskfriend);
            PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
            return;
        }
        
        // The input and submit button stay hidden until checkCodeFromWeb gets a response.
        forSelfKeyButton.SetActive(false);
        forSelfKeyInput.SetActive(false);
        forSelfKeyWait.SetActive(true);
        StartCoroutine( checkCodeFromWeb(keyInput.text) );
    }
    
    
	private IEnumerator checkCodeFromWeb(string key)
	{
		WWW www = new WWW(string.Format("https://web.example/usekey?device_id={0}&code={1}", Utilities.UUID, key));
		
		yield return www;
        // Controls are restored on every response, success or failure, before the result is
        // handled.
        forSelfKeyButton.SetActive(true);
        forSelfKeyInput.SetActive(true);
        forSelfKeyWait.SetActive(false);
        
		if (www.error == null) {
            
            CodeResponse response;
            try {
                response = JsonConvert.DeserializeObject<CodeResponse>(www.text);
            } catch {
                PopupController.display(ScriptLocalization.error, ScriptLocalization.unknownerror);
                PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
                yield break;
            }
            
			if (response != null)
			{
                if (response.status.Equals("ok"))
                {
                    // success
                    keyInput.text = string.Empty;
                    DataController.instance.codes++;
                    
                    // After a success the popup reports how many codes remain; for example, codes
                    // rising from 1 to 2 shows 3 − 2 = 1, and OK replays the key animation.
                    if (DataController.instance.codes < 3)
                    {
                        PopupController.display("Success", string.Format(ScriptLocalization.freecarmorekeys, 3 - DataController.instance.codes));
                        PopupController.addButton(ScriptLocalization.ok, delegate {
                            updateKeyCount();
                        }, PopupButtonColor.YELLOW);
                    } else {
                        // Third code: the car is granted now; OK only goes on to the garage.
                        CarData car = ApplicationController.getCarWithModel("audi_r8");
                        car.isPurchased = true;
                        PopupController.display(ScriptLocalization.congratulations, ScriptLocalization.freecarunlocked);
                        PopupController.addButton(ScriptLocalization.ok, delegate {
                            hide();
                            MenuController.instance.displaySelectedCarModelInGarage("audi_r8");
                        }, PopupButtonColor.YELLOW);
                    }
                } else if (response.status.Equals("invalid")) {
                    PopupController.display(ScriptLocalization.error, ScriptLocalization.freecarinvalid);
                    PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
                } else if (response.status.Equals("self"))
                {
                    PopupController.display(ScriptLocalization.error, ScriptLocalization.freecaraskfriend);
                    PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
                } else if (response.status.Equals("used"))
                {
                    PopupController.display(ScriptLocalization.error, ScriptLocalization.freecaralreadyused);
                    PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
                } else if (response.status.Equals("already"))
                {
                    PopupController.display(ScriptLocalization.error, ScriptLocalization.freecarsamefriend);
                    PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
                } else {
                    PopupController.display(ScriptLocalization.error, ScriptLocalization.unknownerror);
                    PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
                }
			} else {
                PopupController.display(ScriptLocalization.error, ScriptLocalization.unknownerror);
                PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
            }
		} else {
            PopupController.display(ScriptLocalization.error, ScriptLocalization.checkconnection);
            PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
		}
	}
    
    public void buttonEnterKeyClicked () {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        forSelfButton.SetActive(false);
        forSelfDescription.SetActive(false);
        forSelfKey.SetActive(true);
    }
    
    
	private IEnumerator getCodeFromWeb()
	{
		WWW www = new WWW(string.Format("https://web.example/getkey?device_id={0}", Utilities.UUID));
		
		yield return www;
        
		if (www.error == null) {
            
            CodeResponse response = null;
            try {
                response = JsonConvert.DeserializeObject<CodeResponse>(www.text);
            } catch {
                
            }
            
			if (response != null)
			{
                // On success the code is cached and the screen redrawn through
                // buttonGenerateClicked; yield break skips the panel reset below.
                if (response.status.Equals("success"))
                {
                    codeForFriend = response.data;
                    buttonGenerateClicked();
                    yield break;
                } else if (response.status.Equals("wait"))
                {
                    // For "wait", data is inserted into the localized waiting-hours message.
                    PopupController.display(ScriptLocalization.error, string.Format(ScriptLocalization.freecarwaithours, response.data));
                    PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
                } else {
                    PopupController.display(ScriptLocalization.error, ScriptLocalization.unknownerror);
                    PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
                }
			} else {
                PopupController.display(ScriptLocalization.error, ScriptLocalization.unknownerror);
                PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
            }
		} else {
            PopupController.display(ScriptLocalization.error, ScriptLocalization.checkconnection);
            PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
		}
        
        // Every failure path ends here, hiding the waiting panel and bringing back the generate
        // button so the player can retry.
        forFriendKey.SetActive(false);
        forFriendButton.SetActive(true);
        forFriendDescription.SetActive(true);
    }

	public void buttonCloseClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

        hide();
	}
	
	public void hide()
	{
		container.SetActive(false);
	}
}

/// <summary>
/// Server reply: status selects the outcome; data holds the issued code on success or the value
/// shown in the wait message.
/// </summary>
public class CodeResponse
{
    public string status;
    public string data;
}
