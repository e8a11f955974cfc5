/*
 * Shows either a sign-in button or the signed-in player's name and avatar, refreshing on enable
 * and whenever ApplicationController.googleProfileChanged fires while enabled. The button starts
 * PlayGameServices authentication, and the avatar is downloaded with WWW and applied once the
 * request completes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SigninContainer : MonoBehaviour
{
	//COMPONENTS
	public GameObject signinButtonGO;
	public GameObject userInfoGO;
	public Text usernameLabel;
	public RawImage userPicture;

	//PUBLIC METHODS
	void OnEnable (){
		ApplicationController.googleProfileChanged += updateGoogleProfile;
		updateGoogleProfile ();
	}

	void OnDisable (){
		ApplicationController.googleProfileChanged -= updateGoogleProfile;
	}

	public void buttonSigninClicked (){
		PlayGameServices.authenticate ();
	}

	//PRIVATE METHODS
	private void updateGoogleProfile (){
		// A null profile means signed out, so only the button shows.
		if (ApplicationController.googleProfile != null){
			userInfoGO.SetActive (true);
			signinButtonGO.SetActive (false);
			usernameLabel.text = ApplicationController.googleProfile.name;
			if (ApplicationController.googleProfile.avatarUrl != null) {
				StartCoroutine (updatePicture ());
			}
		}else{
			userInfoGO.SetActive (false);
			signinButtonGO.SetActive (true);
		}
	}

	private IEnumerator updatePicture (){
		WWW www = new WWW(ApplicationController.googleProfile.avatarUrl);
		yield return www;
		userPicture.texture = www.texture;
	}

}
