/*
 * Runs one parking level. On Start it requests an interstitial ad, restores the volumes and starts
 * a coroutine that sets the camera, keeps only the chosen car, arms the parking targets, timer and
 * health icons, and counts down 3-2-1-GO before it unfreezes the car and sets the static GameStart
 * flag. Parking targets are taken in array order: index totalParking - ParkingAreaLeft is the
 * current one, enemyDown moves to the next, and LeveComplete only finishes once ParkingAreaLeft
 * reaches zero. UI panels are switched by index through SetActiveItem, and progress and score are
 * kept in the PlayerPrefs keys "LevelCompleted" and "TotalScore".
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class GamePlay : MonoBehaviour {
	public GameObject[] cam_;
	public GameObject[] UI;
	public GameObject[] parkingArea;
	public GameObject[] Players;
	public GameObject arrow;
	public GameObject shadow;
	public static bool GameStart;
	public static float heightLimit; 
	public static float totalContainer; 
	public static GameObject respawnObject;
	public static GameObject objContainer;
	public static float totalObject;
	Image CollisionSprite;
	private int life;
	Text TargetText;
	/// <summary>
	/// Indexed by currentlevel - 1; carReset respawns the car facing the respawn object's yaw when
	/// the entry is 0, and turned 180 degrees otherwise.
	/// </summary>
	int[] levelTarget = new int[] { 0 , 0 , 1 , 0 , 0 , 0 , 1 , 0 , 1 ,0 , 11 , 12 , 13 , 14 , 15 , 16 , 17 , 18 , 19 , 20 };
	/// <summary>
	/// Rows are indexed by CarNumber - 1 and columns by currentlevel - 1, so car 4 on level 3 gets
	/// row 3, column 2, and timer.timeLeft starts at 90.
	/// </summary>
	int[,] levelTimer = new int[,] { { 50 , 50 , 70 , 80 , 90 , 120 , 110 , 120 , 150 , 140 , 180 , 180 , 220 , 160 , 140 , 200 , 160 , 260 , 300 , 300 } ,
		{ 50 , 50 , 70 , 80 , 90 , 120 , 110 , 120 , 150 , 140 , 180 , 180 , 220 , 160 , 140 , 200 , 160 , 260 , 300 , 300 } ,
		{ 50 , 50 , 70 , 80 , 90 , 120 , 110 , 120 , 150 , 140 , 180 , 180 , 220 , 160 , 140 , 200 , 160 , 260 , 300 , 300 } ,
		{ 80 , 80 , 90 ,170 , 240 , 440 , 500 , 440 , 650 , 650 , 200 , 200 , 200 , 200 , 200 , 200 , 200 , 200 , 200 , 200 } ,
		{ 80 , 90 ,140 , 180 , 280 , 560 , 560 , 600 , 700 , 900 , 11 , 12 , 13 , 14 , 15 , 16 , 17 , 18 , 19 , 20 } ,
		{ 80 , 75 ,150 , 260 , 280 , 450 , 560 , 560 , 740 , 720 , 11 , 12 , 13 , 14 , 15 , 16 , 17 , 18 , 19 , 20 } };

	/// <summary>
	/// Reused buffer of UI indices handed to SetActiveItem.
	/// </summary>
	int[] tempObj; 
	GameObject player;
	string player_name;
	int CarNumber;
	int currentlevel;
	bool camA = true;
	/// <summary>
	/// Rows are indexed by CarNumber - 1; both columns are copied into PlayerCameraATM and
	/// PlayerCamera by loadGameAssets.
	/// </summary>
	float[,] cameraP = {
	//  distance , height		
		{12, 4.5f  } , //car 1
		{12, 4.5f  } , //car 2
		{12, 4.5f  } , //car 3
		{12, 4.5f  } , //offroad
	};
	int totalParking;
	int totalParked;
	/// <summary>
	/// Count of targets not yet parked; with 3 areas and 1 left, the current target is
	/// parkingArea[2].
	/// </summary>
	public static int ParkingAreaLeft;
	bool vehicleInMotion = false;
	public static GameObject parkingBG;
	GameObject closest;
	string levelname;
	//-------------google -------//
	private BannerView bannerView;
	private InterstitialAd interstitial;
	string Qauilty;
	string admobid ;
	//-------------google -------//
	void Start ()
	{
		RequestInterstitial();
		// A missing volume setting means full volume, so the first run is not muted.
		MasterAudio.PlaylistMasterVolume = PlayerPrefs.GetFloat("VolumeLevel", 1);
		MasterAudio.MasterVolumeLevel = PlayerPrefs.GetFloat("SFXVolumeLevel", 1);
		GameStart = false;
		StartCoroutine(Initialize());
	}

	// Update is called once per frame
	void Update () {
		// Once every target is parked the index equals parkingArea.Length, so this guard stops the
		// arrow from reading past the array.
		if (totalParking - ParkingAreaLeft < parkingArea.Length)
		{
			arrow.transform.LookAt(parkingArea[totalParking - ParkingAreaLeft].transform);
		}
		
		// Latches true the first time the car's speed exceeds 1 and is not reset in this class.
		if(!vehicleInMotion)
		{
			if(Players[CarNumber-1].rigidbody.velocity.magnitude > 1)
			{
				vehicleInMotion = true;
			}
		}
	}

	IEnumerator Initialize ()
	{
		// loadCar must run before loadGameAssets, because CarNumber selects the camera row and the
		// timer row there.
		changeCamera();
		loadCar ();
		loadConfigure ();
		loadGameAssets ();
		// Names the next unlocked level, for example "Level5" when LevelCompleted is 4;
		// LeveComplete raises progress only when the loaded scene matches this name.
		levelname = "Level" + (PlayerPrefs.GetInt ("LevelCompleted") + 1);
		tempObj = new int[] { 6 };
		SetActiveItem (tempObj);
		// Each countdown step waits one second of scaled time, so the car stays kinematic for four
		// seconds.
		UI [6].transform.GetChild (0).GetComponent<Text> ().text = "3";
		yield return new WaitForSeconds (1f);
		UI [6].transform.GetChild (0).GetComponent<Text> ().text = "2";
		yield return new WaitForSeconds (1f);
		UI [6].transform.GetChild (0).GetComponent<Text> ().text = "1";
		yield return new WaitForSeconds (1f);
		UI [6].transform.GetChild (0).GetComponent<Text> ().text = "GO!";
		yield return new WaitForSeconds (1f);
		Players [CarNumber - 1].rigidbody.isKinematic = false;
		GameStart = true;
		ShowInterstitial();
		tempObj = new int[] { 5, 7 };
		SetActiveItem (tempObj);
		// GameObject.Find returns only active objects, so this lookup comes after panels 5 and 7
		// are turned on; enemyDown and CheckTarget write to TargetText and need it set first.
		TargetText = GameObject.Find ("Target_txt").GetComponent<Text> ();
		CheckTarget ();
		// Loads a fresh ad to replace the one ShowInterstitial may just have shown.
		RequestInterstitial();

	}
	public void loadCar()
	{
		this.player_name = PlayerPrefs.GetString ("Carname");
		string[] words = player_name.Split ('r');
		// The stored name is split on 'r', so "Car3" gives ["Ca", "3"] and CarNumber 3; Players is
		// then indexed from 1.
		this.CarNumber = System.Int32.Parse (words [1]);
		DeleteUnusedItem (Players);
		// The car takes this object's pose, then this object becomes its child, which is why
		// carReset moves transform.parent.
		Players [CarNumber - 1].transform.rotation = transform.rotation;
		Players [CarNumber - 1].transform.position = transform.position;
		// Kept kinematic so the car cannot move until Initialize ends the countdown.
		Players [CarNumber - 1].rigidbody.isKinematic = true;
		transform.parent = Players [CarNumber - 1].transform;
		GameStart = false;
		ParkingTrigger.PlayerCar = Players [CarNumber - 1];
		ParkingTrigger.parked = false;
	}

	public void loadGameAssets(){

		PlayerCameraATM._distance = this.cameraP [CarNumber - 1, 0];
		PlayerCameraATM._height = this.cameraP [CarNumber - 1, 1];
		PlayerCamera._distance = this.cameraP [CarNumber - 1, 0];
		PlayerCamera._height = this.cameraP [CarNumber - 1, 1];
		string[] words = Application.loadedLevelName.Split ('l');
		// The scene name is split on lowercase 'l', so "Level7" gives ["Leve", "7"] and
		// currentlevel 7.
		this.currentlevel = System.Int32.Parse (words [1]);
		timer.currentLevel = currentlevel;
		timer.timeLeft = levelTimer [CarNumber - 1, currentlevel - 1];
		GameObject g = GameObject.Find ("SP_Health_bttn");
		// Lives equal the number of health icons; playerHit greys them out starting from the last
		// child.
		life = g.transform.childCount;
		for (int i = 0; i < g.transform.childCount; i++) {
			Image childImage = g.transform.GetChild (i).GetComponent<Image> ();
			childImage.color = new Color32 (180, 36, 36, 255);
		}

		CollisionSprite = GameObject.Find ("CollisionSprite").GetComponent<Image> ();
		CollisionSprite.enabled = false;
		// Only the first target's child is tinted yellow here; enemyDown moves parkingBG on but
		// does not set its color.
		parkingBG = parkingArea[0].transform.GetChild(0).gameObject;
		parkingBG.renderer.material.color = Color.yellow;
		shadow.SetActive(true);
	}

	public void temp ()
	{}
	public void loadConfigure(){
		totalParking = parkingArea.Length;
		ParkingAreaLeft = totalParking; 
		onNewTarget ();

	}
	public void onNewTarget(){
		// Hides every target, then shows only the current one; it does nothing when none are left.
		if(ParkingAreaLeft == 0) return;
		for (int i = 0 ; i < totalParking ; i++) 
		{
			parkingArea[i].SetActive(false);
		}
		parkingArea[totalParking-ParkingAreaLeft].SetActive(true);
	}
	/// <summary>
	/// Called once per park: it shows the next target and clears ParkingTrigger.parked for it, but
	/// leaves earlier targets active. At zero it stops before indexing parkingArea, leaving the
	/// finish to LeveComplete.
	/// </summary>
	public void enemyDown(){
		ParkingAreaLeft--;
		TargetText.text = "P : " + ParkingAreaLeft ;
		if(ParkingAreaLeft == 0) return;
		parkingArea[totalParking-ParkingAreaLeft].SetActive(true);
		ParkingTrigger.parked = false;
		parkingBG = parkingArea[totalParking-ParkingAreaLeft].transform.GetChild(0).gameObject;
	}
	public void CheckTarget(){
		TargetText.text = "P : " + ParkingAreaLeft ;
	}
	public void SetActiveItem(int[] obj){
		// Turns off every panel except the listed indices; an index outside UI is never matched,
		// so it is ignored.
		for (int i = 0; i < UI.Length; i++) {
			UI [i].SetActive (false);
			for (int j = 0; j < obj.Length; j++) {
				if(obj[j] == i){
					Debug.Log(obj[j]);
					UI [i].SetActive (true);
				}
			}
		}
	}
	public void DeleteUnusedItem(GameObject[] obj){
		int i = 0;
		// The counter is 1-based to match CarNumber; each other car is destroyed, and afterwards
		// only Players[CarNumber - 1] is used.
		foreach (GameObject g in obj) {
			i++;
			if ( i == CarNumber){ 
				g.SetActive (true); 
			}
			else{
				Destroy (g);
			}
		}
	}

	public void carReset(){
		if (!GameStart)return;
		float tempAngle = 0;
		if (levelTarget [currentlevel - 1] == 0) {
			tempAngle = 0;
		} else {
			tempAngle = 180;
		}
		// Velocities are zeroed before the move so the car does not carry momentum out of the
		// reset; it is placed 2 units above the respawn point with pitch and roll cleared.
		transform.parent.rigidbody.velocity = Vector3.zero;
		transform.parent.rigidbody.angularVelocity = Vector3.zero;
		transform.parent.eulerAngles = new Vector3(0, respawnObject.transform.eulerAngles.y + tempAngle , 0);
		transform.parent.position = new Vector3(respawnObject.transform.position.x , respawnObject.transform.position.y + 2 , respawnObject.transform.position.z);
	}
	public void playerHit(){
		if (!GameStart)return;
		// Life is decremented before indexing, so with 3 icons the first hit greys child 2. At
		// zero levelFailed clears GameStart, and the guard above then ignores further hits.
		life --;
		Debug.Log (life);
		GameObject g = GameObject.Find ("SP_Health_bttn");
		Image childImage = g.transform.GetChild (life).GetComponent<Image> ();
		childImage.GetComponent<Animator>().enabled = false;
		childImage.color = new Color32 (32, 32, 32, 255);
		if (life <= 0) {
			levelFailed();
		}
	}
	/// <summary>
	/// Must be started with StartCoroutine; it shows the collision overlay for 1.5 seconds.
	/// </summary>
	public IEnumerator collisioneffect(){
		CollisionSprite.enabled = true;
		yield return new WaitForSeconds (1.5f);
		CollisionSprite.enabled = false;
	}
	public void Pause()
	{
		
		ShowInterstitial();
		Debug.Log ("Pause");
		// A time scale of 0 freezes physics and scaled waits; Resume, Retry, Level and Menu set it
		// back to 1.
		Time.timeScale = 0;
		tempObj = new int[] { 3 };
		SetActiveItem (tempObj);
	}
	public void Resume()
	{
		
		Debug.Log ("Resume");
		Time.timeScale = 1;
		tempObj = new int[] { 5 ,7};
		SetActiveItem (tempObj);
		RequestInterstitial();
	}
	public void Next()
	{
		
		Debug.Log ("Next");
		int sceneIndex = Application.loadedLevel;
		// Loads the scene that follows this one in build order.
		Application.LoadLevel(sceneIndex + 1);
	}
	public void Retry(){ 
		Time.timeScale = 1;
		Application.LoadLevel (Application.loadedLevelName);
		Debug.Log ("Retry");
	}
	public void Level()
	{
		Debug.Log ("Level");
		Time.timeScale = 1;
		Application.LoadLevel ("LevelSelection");
	}
	public void Menu()
	{
		Debug.Log ("Menu");
		Time.timeScale = 1;
		Application.LoadLevel ("MainMenu");
	}
	public void LeveComplete(){ // level complete
		// Both guards are needed because GameStart is cleared below, so the completion runs once
		// per level.
		if(ParkingAreaLeft != 0) return;
		if (!GameStart)return;
		GameStart = false;
		Players [CarNumber - 1].rigidbody.isKinematic = true;
		if (levelname == Application.loadedLevelName) {
			int tempLevel = PlayerPrefs.GetInt ("LevelCompleted"); 
			PlayerPrefs.SetInt ("LevelCompleted", tempLevel + 1);
		}
		// The final level shows panel 2 instead of the usual completion panel 0.
		if (Application.loadedLevelName == "Level20") {
			tempObj = new int[] { 2 };
			SetActiveItem (tempObj);
		} else {
			tempObj = new int[] { 0 };
			SetActiveItem (tempObj);
		}
		ShowInterstitial();
		// The cast binds before the multiply, so 37.8 seconds left gives 37 * 50 = 1850 points,
		// added to the saved total and shown.
		int total_score = PlayerPrefs.GetInt("TotalScore") + (int)timer.timeLeft * 50;
		PlayerPrefs.SetInt("TotalScore" , total_score);
		Text txt_levelcom= GameObject.Find ("score_txt").GetComponent<Text> ();
		txt_levelcom.text = "Score : " + (int)timer.timeLeft*50;
	}
	public void Timeup(){
		ShowInterstitial();
		GameStart = false;
		tempObj = new int[] { 4 };
		SetActiveItem (tempObj);
		Debug.Log ("Timeup");
		Text txt_levelcom= GameObject.Find ("score_txt").GetComponent<Text> ();
		txt_levelcom.text = "Score : 00";
	}
	public void levelFailed(){
		ShowInterstitial();
		GameStart = false;
		tempObj = new int[] { 1 };
		SetActiveItem (tempObj);
		Debug.Log ("levelFailed");
		// Raising the drag to 2 slows the car to a halt after failure.
		Players [CarNumber - 1].rigidbody.drag = 2;
		Text txt_levelcom= GameObject.Find ("score_txt").GetComponent<Text> ();
		// Integer division halves the whole seconds, so 37.8 seconds left gives 37 / 2 = 18, then
		// 18 * 5 = 90 points.
		txt_levelcom.text = "Score : " + ((int)timer.timeLeft/2)*5;
		int total_score = PlayerPrefs.GetInt("TotalScore") + ((int)timer.timeLeft/2)*5;
		PlayerPrefs.SetInt("TotalScore" , total_score);
	}
	public void changeCamera(){
		// camA flips on every call, so repeated calls alternate between the two cameras and update
		// the "CAM" label to match.
		if (camA) {
			// Only one camera and one AudioListener are enabled at a time. The first call, from
			// Initialize, selects cam_[0].
			cam_ [0].GetComponent<Camera> ().enabled = true;
			cam_ [1].GetComponent<Camera> ().enabled = false;
			cam_ [0].GetComponent<AudioListener> ().enabled = true;
			cam_ [1].GetComponent<AudioListener> ().enabled = false;
			camA = !camA;
			Text txt= GameObject.Find ("CAM").GetComponent<Text> ();
			txt.text = "Camera Automatic";
		} else  {
			cam_ [0].GetComponent<Camera> ().enabled = false;
			cam_ [1].GetComponent<Camera> ().enabled = true;
			cam_ [0].GetComponent<AudioListener> ().enabled = false;
			cam_ [1].GetComponent<AudioListener> ().enabled = true;
			camA = !camA;
			Text txt= GameObject.Find ("CAM").GetComponent<Text> ();
			txt.text = "Camera Manual";

		}
		Debug.Log ("chengeCamera");
	}
	//-------------------- Google ---------------------///
	void RequestBanner()
	{
		string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
		bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);
		bannerView.AdLoaded += HandleAdLoaded;
		bannerView.AdFailedToLoad += HandleAdFailedToLoad;
		bannerView.AdOpened += HandleAdOpened;
		bannerView.AdClosing += HandleAdClosing;
		bannerView.AdClosed += HandleAdClosed;
		bannerView.AdLeftApplication += HandleAdLeftApplication;
		bannerView.LoadAd (createAdRequest ());
	}
	void RequestInterstitial()
	{
		// The stored "Admob" value picks which of two ad unit ids is loaded next.
		admobid = PlayerPrefs.GetString("Admob");
			string adUnitId;
		if(admobid == "IC"){
					 adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID_IC";
		}else{
			 adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

		}
		// The previous ad is destroyed before a new one is created, so only one interstitial is
		// held at a time.
		if (interstitial != null) interstitial.Destroy ();
		interstitial = new InterstitialAd(adUnitId);
		// Register for ad events.
		interstitial.AdLoaded += HandleInterstitialLoaded;
		interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
		interstitial.AdOpened += HandleInterstitialOpened;
		interstitial.AdClosing += HandleInterstitialClosing;
		interstitial.AdClosed += HandleInterstitialClosed;
		interstitial.AdLeftApplication += HandleInterstitialLeftApplication;
		// Load an interstitial ad.
		interstitial.LoadAd (createAdRequest ());
	}
	/// <summary>
	/// Builds the request shared by banner and interstitial loads, with test devices, a keyword,
	/// targeting fields and a background color extra.
	/// </summary>
	private AdRequest createAdRequest()
	{
		return new AdRequest.Builder()
			.AddTestDevice(AdRequest.TestDeviceSimulator)
			.AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
			.AddKeyword("game")
			.SetGender(Gender.Male)
			.SetBirthday(new DateTime(1985, 1, 1))
			.TagForChildDirectedTreatment(false)
			.AddExtra("color_bg", "9B30FF")
			.Build();
	}
	private void ShowInterstitial()
	{
		
		// When no ad is loaded nothing is shown and the stored choice is left unchanged.
		if (interstitial.IsLoaded()) {
			// Flips the stored choice on each shown ad, so the next RequestInterstitial switches
			// ad units; admobid holds the value read at the last request.
			if(admobid == "IC"){
			PlayerPrefs.SetString("Admob", "Testing");
			}else{
				PlayerPrefs.SetString("Admob", "IC");
			}
			interstitial.Show();
		} else {
			MonoBehaviour.print("Interstitial is not ready yet.");
		}
	}
	/// <summary>
	/// The banner handlers only log; nothing here reacts to load failures.
	/// </summary>
	public void HandleAdLoaded(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdLoaded event received.");
	}
	
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
	}
	
	public void HandleAdOpened(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdOpened event received");
	}
	
	void HandleAdClosing(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdClosing event received");
	}
	
	public void HandleAdClosed(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdClosed event received");
	}
	public void HandleAdLeftApplication(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdLeftApplication event received");
	}
	/// <summary>
	/// The interstitial handlers only log as well; reloading is done by the RequestInterstitial
	/// calls in Start, Initialize and Resume.
	/// </summary>
	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialLoaded event received.");
	}
	
	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
	}
	
	public void HandleInterstitialOpened(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialOpened event received");
	}
	
	void HandleInterstitialClosing(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialClosing event received");
	}
	
	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialClosed event received");
	}
	
	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialLeftApplication event received");
	}
}
