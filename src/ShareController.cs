/*
 * Runs the screenshot share mode of the garage screen. Opening it swaps the garage and shared
 * menus out for the share container and sets the static isOpen flag, and closing reverses both.
 * Sharing runs as a coroutine that toggles two object sets, captures the rendered frame as a PNG
 * in persistent storage, hands it to Android through a send intent, then restores the objects.
 * isProcessingScreenshot keeps a second share from starting while one runs.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;
using I2.Loc;

public class ShareController : MonoBehaviour
{
	public static bool isOpen = false;
	public GameObject containerGO;
	public GameObject[] hideObjects;
	public GameObject[] displayObjects;
	public bool isProcessingScreenshot;
	public Text text;
	public static ShareController instance
	{
		get
		{
			if(_instance == null) 
			{
				_instance = GameObject.FindObjectOfType<ShareController>();
			}
			
			return _instance;
		}
	}
	
	//STATICS VARIABLES
	private static ShareController _instance;
	
	//PUBLICS METHODS
	public void buttonPictureClicked()
	{
		containerGO.SetActive (true);
		GarageController.instance.containerGO.SetActive (false);
		SharedMenusController.instance.hide ();
		isOpen = true;
	}

	public void buttonPictureShareClicked()
	{
		if(!isProcessingScreenshot)
		{
			StartCoroutine (shareScreenshot ());
		}
	}
	
	public void buttonPictureCloseClicked()
	{
		containerGO.SetActive (false);
		GarageController.instance.containerGO.SetActive (true);
		SharedMenusController.instance.display ();
		isOpen = false;
	}

	public IEnumerator shareScreenshot()
	{	
		// The placeholder prompt is left out of the picture when the player has not replaced it;
		// it is re-enabled at the end in every case.
		if(ScriptLocalization.addtext == text.text)
		{
			text.enabled = false;
		}

		isProcessingScreenshot = true;
		
		foreach (GameObject go in displayObjects) {
			go.SetActive(true);
		}
		
		foreach (GameObject go in hideObjects) {
			go.SetActive(false);
		}
		
		// Waiting for end of frame lets the toggled objects render before ReadPixels copies the
		// screen.
		yield return new WaitForEndOfFrame();
		
		Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
		screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		screenTexture.Apply();
		
		byte[] dataToSave = screenTexture.EncodeToPNG();
		Destroy(screenTexture);
		// The file name is local time as year-month-day then hours, minutes and seconds, so two
		// shares within one second write to the same name.
		string destination = Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
		File.WriteAllBytes(destination, dataToSave);
		
		// Builds an Android ACTION_SEND intent carrying the PNG as a file URI stream with type
		// image/png, then starts it from Unity's current activity.
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse","file://" + destination);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "http://link.example/game");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "http://link.example/game");
		intentObject.Call<AndroidJavaObject>("setType", "image/png");
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("startActivity", intentObject);
		
		isProcessingScreenshot = false;
		
		foreach (GameObject go in displayObjects) {
			go.SetActive(false);
		}
		
		foreach (GameObject go in hideObjects) {
			go.SetActive(true);
		}

		text.enabled = true;
	}
}
