/*
 * Runs a level's HUD and menus. It shows a countdown from 400 and the saved "Totalscore", and
 * toggles the success, failed and paused canvases. Update polls Parking.MissionCompleted and
 * starts successwind only once. successwind marks the level done, adds 1500 points and shows
 * success six seconds later. Pause, failure and success stop play by setting Time.timeScale to 0.
 * Start, Resume and nextlevel set it back to 1. The button handlers play a click sound, may show
 * ads on Android and move between scenes through MadLevel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using MadLevelManager;
using System.Linq;

public class gameplay : MonoBehaviour {


	private int totalscore;
	public Text txtscore;
	public Text successScore;
	public Canvas success;
	public Canvas failed;
	public Canvas paused;

	public Text txtTime;
	public bool completed;

	public static bool switcCamTrig = false;

	/// <summary>
	/// Counted down with Time.deltaTime, so it stops whenever timeScale is 0.
	/// </summary>
	private float myTimer = 400;
	private float newTimer = 1;
	private bool park = false;
	public Canvas ScoreAndTime;

	public bool scoreMinus;
	private int distance;
	public bool levelComplt = false;

	public GameObject[] plyrCar;
	public GameObject[] plyrCamera;
	//sound
	public AudioClip sound_touch;
	AudioSource audio;
	AudioClip defaultClip;

	//parking script
	public Parking parkObj;
	// Use this for initialization
	void Start () {

		Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		// A scene can be loaded while timeScale is still 0 from a pause, a failure or a success
		// screen. Resetting it here makes the new level run.
		Time.timeScale = 1;
		//sound start
		audio = GetComponent<AudioSource>();
		audio.volume = 1f;
		
		defaultClip = audio.clip;
		//sound end
		totalscore = PlayerPrefs.GetInt("Totalscore");
		txtscore.text = totalscore.ToString();
		successScore.text = totalscore.ToString();
		
		success = success.GetComponent<Canvas>();
		success.enabled = false;
		
		paused = paused.GetComponent<Canvas>();
		paused.enabled = false;
		failed = failed.GetComponent<Canvas>();
		failed.enabled = false;
		ScoreAndTime = ScoreAndTime.GetComponent<Canvas>();
		
		parkObj = FindObjectOfType(typeof(Parking)) as Parking;

		//playerCar and camera
		// The car and camera arrays share an index. inappurchase.count must be below
		// plyrCar.Length, and only counts 0 to 2 switch on a camera.
		for(int i = 0; i < plyrCar.Length; i ++){
			plyrCar[i].SetActive(false);
			plyrCamera[i].SetActive(false);
		}
		plyrCar[inappurchase.count].SetActive(true);

		if(inappurchase.count == 0){
			plyrCamera[0].SetActive(true);
		}
		else if (inappurchase.count == 1){
			plyrCamera[1].SetActive(true);
		}
		else if (inappurchase.count == 2){
			plyrCamera[2].SetActive(true);
		}
		
	}
	
	// Update is called once per frame
	void Update () {

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			pause();
		}

		// levelComplt guards against a second successwind. The static flag is reset so the next
		// frame does not see it again.
		if(Parking.MissionCompleted == true){
			Debug.Log("success");
			
			if(levelComplt == false){
				StartCoroutine("successwind");
				levelComplt = true;
			}
			Parking.MissionCompleted = false;
		}
		

		// Reading the score every frame shows the 1500 points from successwind right away.
		totalscore = PlayerPrefs.GetInt("Totalscore");
		txtscore.text = totalscore.ToString();
		successScore.text = totalscore.ToString();

		myTimer -= Time.deltaTime;
		// Floor rounds down, so 12.7 shows 12 and -0.3 shows -1 on the frame that fails.
		txtTime.text = Mathf.FloorToInt(myTimer).ToString();

		// Once the level is completed, running out of time no longer fails it.
		if(myTimer < 0 && completed != true){
			failed.enabled = true;
			Time.timeScale = 0;
			}

	}

	public void nextlevel(){
		Time.timeScale = 1;
					Play_ButtonClickSound ();
		
		if(Application.platform == RuntimePlatform.Android && Application.isEditor==false){
			if(Advertisement.isReady()){
				Advertisement.Show();
				}
			else{
				AdMob.showInterstitial();
				}
			}
		
		success.enabled = false;
					StartCoroutine (WaitForAnimation ());
			}

	void Play_ButtonClickSound()
	{
		// The click clip plays once. waitSeconds then restores the looping default clip after 0.1
		// seconds of scaled time, so while paused the restore waits until time resumes.
		audio.Stop();
		
		if( !audio.isPlaying )
		{
			audio.clip = sound_touch;
			audio.volume = 1;
			audio.loop = false;
			
			audio.Play();
			StartCoroutine("waitSeconds");
		}
	}

	IEnumerator waitSeconds(){
		yield return new WaitForSeconds(0.1f);
		audio.clip = defaultClip;
		audio.loop = true;
		audio.Play();
	}
	public void Restart() {

			Play_ButtonClickSound ();
			// The "ads" preference is 2 only while the ad call runs and goes back to 1 before the
			// reload.
			PlayerPrefs.SetInt ("ads", 2);
			if(Application.platform == RuntimePlatform.Android && Application.isEditor==false){
			if(Advertisement.isReady()){
				Advertisement.Show();
				}
			else{
				HeyzapAds.start(AdNetworkID_Android.HEYZAP_PUBLISHER_ID, 0);
				}
			}
		PlayerPrefs.SetInt ("ads", 1);

		Application.LoadLevel(Application.loadedLevel);
		             failed.enabled = false;
	}
	public void Resume() {
				Play_ButtonClickSound ();
				Time.timeScale = 1; 
		paused.enabled = false;
	}


	public void pause() {
				Play_ButtonClickSound ();

				paused.enabled = true;	
		
			Time.timeScale = 0;
	}

	
	public void mainmenu() {

			Play_ButtonClickSound ();
			Application.LoadLevel("mainmenu");
	}

	public void rateus() {
	
			Play_ButtonClickSound ();
			Application.OpenURL("market://details?id="+AdNetworkID_Android.PACKAGE_NAME);
	}

	public void SwitcVehCam() {
		switcCamTrig = true;
			}

	/// <summary>
	/// completed is set before the six-second wait, so the timer cannot fail a finished level while
	/// it waits.
	/// </summary>
	IEnumerator successwind(){

		completed = true;
		MarkLevelCompleted ();
		int scr = PlayerPrefs.GetInt ("Totalscore");
		PlayerPrefs.SetInt ("Totalscore", scr + 1500); 

		yield return new WaitForSeconds (6f);
		success.enabled = true;
		Time.timeScale = 0;
	}

	void MarkLevelCompleted(){
		MadLevelProfile.SetCompleted (MadLevel.currentLevelName, true);
		completed = true;
	}

	/// <summary>
	/// After two seconds, a completed level continues the extension or the next level in the group.
	/// Otherwise it falls back to the select screen.
	/// </summary>
	IEnumerator WaitForAnimation(){

		yield return new WaitForSeconds(2.0f);
		if (completed) {
			if (MadLevel.hasExtension && MadLevel.CanContinue()) {
				MadLevel.Continue();
			} else if (MadLevel.HasNextInGroup(MadLevel.Type.Level)) {
				MadLevel.LoadNextInGroup(MadLevel.Type.Level);
			} else {
				LoadLevelSelectScreen();
			}
		} else {
			LoadLevelSelectScreen();
		}
	}

	/// <summary>
	/// A level named "MainLevel" comes first. Otherwise it uses the lowest-ordered level of type
	/// Other in the current group.
	/// </summary>
	public void LoadLevelSelectScreen() {
		if (MadLevel.activeConfiguration.FindLevelByName("MainLevel") != null) {
			MadLevel.LoadLevelByName("MainLevel");

		} else {
			string groupName = MadLevel.currentGroupName; 
			MadLevelConfiguration.Group group = MadLevel.activeConfiguration.FindGroupByName(groupName);
			var query = MadLevel.activeConfiguration.levels.Where(level => level.groupId == group.id && level.type == MadLevel.Type.Other).OrderBy(level => level.order);
			MadLevelConfiguration.Level selectScreen = query.FirstOrDefault();
			if (selectScreen != null) {
				MadLevel.LoadLevelByName(selectScreen.name);
			} else {
				Debug.LogError("Cannot found level to get back to :-(");
			}
		}
	}
}
