/*
 * Main menu controller that sets lighting and text colours by the local hour. It resets the ad and
 * win counters in PlayerPrefs, restores the sound toggles, and sends a first launch to the
 * tutorial. It unlocks random mode once levels 10 through 18 are all completed. Random mode loads
 * one of three scenes behind a loading screen whose slider follows the async progress. Every
 * button handler plays a click through playSound, which the fx preference can silence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;


public class MainMenu : MonoBehaviour {
	/// <summary>
	/// Each loading screen pairs with the slider of the same number and with the scene Random1,
	/// Random2 or Random3.
	/// </summary>
	public GameObject loadingScreen1;
	public GameObject loadingScreen2;
	public GameObject loadingScreen3;
	public GameObject randomPanel;
	public GameObject musicPanel;
	public GameObject randomHelp;

	private AsyncOperation async;
	public Text highscoreText;
	public Slider slider1;
	public Slider slider2;
	public Slider slider3;

	public GameObject bgSoundToggle;
	public GameObject fxToggle;

	private AudioSource audioSrc;
	public AudioClip buttonClip;
	/// <summary>
	/// True only while Start sets the toggles, so backgroundSound and soundEffects, if called then,
	/// skip the click sound.
	/// </summary>
	private bool starting;



	public Light dirLight;

	public Text header;
	public Text levels;
	public Text random;
	public Text sound;
	public Text hScore;
	public GameObject ps;
	public Color afternoonColor;
	public Color eveningColor;

	public Color hCol;
	public Color tCol;
	public Color eveningHCol;

	public Color pCol1;
	public Color pCol2;
	public Text privacyButton;
	private int theme;


	void Start(){
		// Three-hour bands step the light's X rotation by 45 degrees, from 15 at 6:00 up to 330 at
		// 3:00. Hours 18 through 5 use eveningHCol, white text and pCol2, and enable ps. The other
		// hours use hCol, tCol and pCol1, and disable ps.
		if (System.DateTime.Now.Hour >= 9 && System.DateTime.Now.Hour < 12)
		{
			dirLight.transform.eulerAngles = new Vector3 (60, 305.1f, 0);
			header.color = hCol;
			levels.color = tCol;
			random.color = tCol;
			sound.color = tCol;
			hScore.color = tCol;
			privacyButton.color = pCol1;
			ps.SetActive (false);
		}
		else if (System.DateTime.Now.Hour >= 12 && System.DateTime.Now.Hour < 15)
		{
			dirLight.transform.eulerAngles = new Vector3 (105, 305.1f, 0);
			header.color = hCol;
			levels.color = tCol;
			random.color = tCol;
			sound.color = tCol;
			hScore.color = tCol;
			privacyButton.color = pCol1;
			ps.SetActive (false);
		}
		else if (System.DateTime.Now.Hour >= 15 && System.DateTime.Now.Hour < 18)
		{
			dirLight.transform.eulerAngles = new Vector3 (150, 305.1f, 0);
			header.color = hCol;
			levels.color = tCol;
			random.color = tCol;
			sound.color = tCol;
			hScore.color = tCol;
			privacyButton.color = pCol1;
			ps.SetActive (false);
		}
		else if (System.DateTime.Now.Hour >= 18 && System.DateTime.Now.Hour < 21)
		{
			dirLight.transform.eulerAngles = new Vector3 (195, 305.1f, 0);
			header.color = eveningHCol;
			levels.color = Color.white;
			random.color = Color.white;
			sound.color = Color.white;
			hScore.color = Color.white;
			privacyButton.color = pCol2;
			ps.SetActive (true);
		}
		else if (System.DateTime.Now.Hour >= 21 && System.DateTime.Now.Hour < 24)
		{
			dirLight.transform.eulerAngles = new Vector3 (240, 305.1f, 0);
			header.color = eveningHCol;
			levels.color = Color.white;
			random.color = Color.white;
			sound.color = Color.white;
			hScore.color = Color.white;
			privacyButton.color = pCol2;
			ps.SetActive (true);
		}
		else if (System.DateTime.Now.Hour >= 0 && System.DateTime.Now.Hour < 3)
		{
			dirLight.transform.eulerAngles = new Vector3 (285, 305.1f, 0);
			header.color = eveningHCol;
			levels.color = Color.white;
			random.color = Color.white;
			sound.color = Color.white;
			hScore.color = Color.white;
			privacyButton.color = pCol2;
			ps.SetActive (true);
		}
		else if (System.DateTime.Now.Hour >= 3 && System.DateTime.Now.Hour < 6)
		{
			dirLight.transform.eulerAngles = new Vector3 (330, 305.1f, 0);
			header.color = eveningHCol;
			levels.color = Color.white;
			random.color = Color.white;
			sound.color = Color.white;
			hScore.color = Color.white;
			privacyButton.color = pCol2;
			ps.SetActive (true);
		}
		else if (System.DateTime.Now.Hour >= 6 && System.DateTime.Now.Hour < 9)
		{
			dirLight.transform.eulerAngles = new Vector3 (15, 305.1f, 0);
			header.color = hCol;
			levels.color = tCol;
			random.color = tCol;
			sound.color = tCol;
			hScore.color = tCol;
			privacyButton.color = pCol1;
			ps.SetActive (false);
		}

		// rewardAd is cleared on every menu visit. numWon is created as 0 on first run; otherwise
		// a value of 2, or a pendingAd of 1, drops it to 1. pendingAd is then cleared.
		PlayerPrefs.SetInt ("rewardAd", 0);
		if (PlayerPrefs.HasKey ("numWon")) {
			if (PlayerPrefs.GetInt ("numWon") == 2 || PlayerPrefs.GetInt ("pendingAd") == 1) {
				PlayerPrefs.SetInt ("numWon", 1);
			}
		} else {
			PlayerPrefs.SetInt ("numWon", 0);
		}
		PlayerPrefs.SetInt ("pendingAd", 0);
				audioSrc = GetComponent<AudioSource> ();

		if (!PlayerPrefs.HasKey ("bgSounds")) {
			PlayerPrefs.SetInt ("bgSounds", 1);
			PlayerPrefs.SetInt ("fx", 1);
		}
		// On first launch the tutShown flag is stored and Tutorial1 is loaded. The rest of Start
		// still runs, because the scene switch happens after this frame.
		if (!PlayerPrefs.HasKey("tutShown")){
			PlayerPrefs.SetInt("tutShown", 1);
			SceneManager.LoadScene ("Tutorial1");
		}
		// shownRandomHelp counts how many times loadRandom has shown randomHelp.
		if (!PlayerPrefs.HasKey ("shownRandomHelp")) {
			PlayerPrefs.SetInt ("shownRandomHelp", 0);
		}

		starting = true;
		if (PlayerPrefs.GetInt ("bgSounds") == 0) {
			bgSoundToggle.GetComponent<Toggle>().isOn = false;
		} else {
			bgSoundToggle.GetComponent<Toggle> ().isOn = true;
		}

		if (PlayerPrefs.GetInt ("fx") == 0) {
			fxToggle.GetComponent<Toggle>().isOn = false;
		} else {
			fxToggle.GetComponent<Toggle> ().isOn = true;
		}

		starting = false;
		highscoreText.text = string.Empty;
		if (!PlayerPrefs.HasKey("randomUnlock"))
		{
			PlayerPrefs.SetInt("randomUnlock", 0);
		}
		else if (PlayerPrefs.GetInt("randomUnlock") == 0){
			// Counts the nine levels 10 through 18 whose completed key equals 2; a missing key
			// reads as 0. All nine unlock random mode and show the highscore; eight of nine leaves
			// it locked.
			int count = 0;
			for (int i = 10; i < 19; i++){
				if (PlayerPrefs.GetInt("completed" + i) == 2){
					count++;
				}
			}
			if (count == 9){
				PlayerPrefs.SetInt("randomUnlock", 1);
				highscoreText.text = "Highscore: " + PlayerPrefs.GetInt("highscore");
			}
		} else {
			highscoreText.text = "Highscore: " + PlayerPrefs.GetInt("highscore");
		}
	}

	void Update(){
		// Escape, which is the Android back button, moves the app to the background through the
		// current activity instead of quitting.
		if (Input.GetKeyDown(KeyCode.Escape)){
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		activity.Call<bool> ("moveTaskToBack", true);
			
		}
	}

	public void loadLevels(){
		playSound ();
		SceneManager.LoadScene ("Levels");
	}
	public void loadTutorial(){
		playSound ();
		SceneManager.LoadScene ("Tutorial1");
	}

	public void closeRandom(){
		playSound ();
		randomPanel.SetActive (false);
	}
	public void continueToRandom(){
		playSound ();
		// Integer Range excludes 4, so rand is 1, 2 or 3 and exactly one branch resets score to 0
		// and starts a loader.
		int rand = UnityEngine.Random.Range (1, 4);

		if (rand == 1) {
			PlayerPrefs.SetInt ("score", 0);
			StartCoroutine (loadScreen1 ());
		} else if (rand == 2) {
			PlayerPrefs.SetInt ("score", 0);
			StartCoroutine (loadScreen2 ());
		} else if (rand == 3) {
			PlayerPrefs.SetInt ("score", 0);
			StartCoroutine (loadScreen3 ());
		} 
	}
	public void loadRandom(){
		playSound ();
		// While random mode is locked, only randomPanel opens.
		if (PlayerPrefs.GetInt ("randomUnlock") == 0) {
			randomPanel.SetActive (true);
		} else {
			// Once unlocked, the first three presses only show randomHelp, stepping
			// shownRandomHelp from 0 to 1, 2 and 3. From the fourth press on, a random scene
			// loads.
			if (PlayerPrefs.GetInt("shownRandomHelp") == 0){
				PlayerPrefs.SetInt("shownRandomHelp", 1);
				randomHelp.SetActive(true);
			} else if (PlayerPrefs.GetInt("shownRandomHelp") == 1){
				PlayerPrefs.SetInt("shownRandomHelp", 2);
												randomHelp.SetActive(true);
			} else if (PlayerPrefs.GetInt("shownRandomHelp") == 2){
				PlayerPrefs.SetInt("shownRandomHelp", 3);
												randomHelp.SetActive(true);
			} else {
				int rand = UnityEngine.Random.Range (1, 4);
				if (rand == 1) {
					PlayerPrefs.SetInt ("score", 0);
					StartCoroutine (loadScreen1 ());
				} else if (rand == 2) {
					PlayerPrefs.SetInt ("score", 0);
					StartCoroutine (loadScreen2 ());
				} else if (rand == 3) {
					PlayerPrefs.SetInt ("score", 0);
					StartCoroutine (loadScreen3 ());
				}
			}

		}
	}
		
	/// <summary>
	/// Clears numWon and rewardAd, shows loadingScreen1, then loads Random1 with activation held
	/// back while slider1 mirrors the progress each frame.
	/// </summary>
	IEnumerator loadScreen1(){
		PlayerPrefs.SetInt ("numWon", 0);
		PlayerPrefs.SetInt ("rewardAd", 0);
		loadingScreen1.SetActive (true);
		async = SceneManager.LoadSceneAsync ("Random1");
		async.allowSceneActivation = false;
		while (!async.isDone) {
			slider1.value = async.progress;
			// With activation held back, progress stops at 0.9. Reaching it fills the slider and
			// allows activation, after which isDone turns true and the loop ends.
			if (async.progress == 0.9f) {
				slider1.value = 1f;
				async.allowSceneActivation = true;
			}
			yield return null;
		}
	}
	/// <summary>
	/// Same flow as loadScreen1, using loadingScreen2, slider2 and Random2.
	/// </summary>
	IEnumerator loadScreen2(){
		PlayerPrefs.SetInt ("numWon", 0);
		PlayerPrefs.SetInt ("rewardAd", 0);
		loadingScreen2.SetActive (true);
		async = SceneManager.LoadSceneAsync ("Random2");
		async.allowSceneActivation = false;
		while (!async.isDone) {
			slider2.value = async.progress;
			if (async.progress == 0.9f) {
				slider2.value = 1f;
				async.allowSceneActivation = true;
			}
			yield return null;
		}
	}
	/// <summary>
	/// Same flow as loadScreen1, using loadingScreen3, slider3 and Random3.
	/// </summary>
	IEnumerator loadScreen3(){
		PlayerPrefs.SetInt ("numWon", 0);
		PlayerPrefs.SetInt ("rewardAd", 0);
		loadingScreen3.SetActive (true);
		async = SceneManager.LoadSceneAsync ("Random3");
		async.allowSceneActivation = false;
		while (!async.isDone) {
			slider3.value = async.progress;
			if (async.progress == 0.9f) {
				slider3.value = 1f;
				async.allowSceneActivation = true;
			}
			yield return null;
		}
	}
		
	/// <summary>
	/// Stores the toggle as bgSounds 1 or 0; Start reads it back to set the toggle on the next
	/// visit.
	/// </summary>
	public void backgroundSound(){
		if (!starting){
		playSound ();
		}
		if (bgSoundToggle.GetComponent<Toggle> ().isOn) {
			PlayerPrefs.SetInt ("bgSounds", 1);
		} else {
			PlayerPrefs.SetInt ("bgSounds", 0);
		}
	}
	/// <summary>
	/// Stores the toggle as fx 1 or 0; playSound and Start both read this key.
	/// </summary>
	public void soundEffects(){
		if (!starting){
		playSound ();
		}
		if (!fxToggle.GetComponent<Toggle> ().isOn) {
			PlayerPrefs.SetInt ("fx", 0);
		} else {
			PlayerPrefs.SetInt ("fx", 1);
		}
	}
	public void openMusicPanel(){
		playSound ();
		musicPanel.SetActive (true);
	}
	public void closeMusicPanel(){
		playSound ();
		musicPanel.SetActive (false);
	}

	/// <summary>
	/// Plays buttonClip once at volume 0.4 unless fx is 0. On first run Start sets fx to 1 along
	/// with bgSounds.
	/// </summary>
	void playSound(){
		if (PlayerPrefs.GetInt ("fx") == 0) {
			return;
		}
		audioSrc.PlayOneShot (buttonClip, 0.4f);
	}
}
