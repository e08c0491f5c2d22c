using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// GamePlay and the engine stand-in keep static state, so the tests are one class and run one at a time,
// each on a fresh level with fresh settings, built and run by the example.
public class GameTests {
	GamePlay level;

	/// <summary>
	/// xUnit makes a new instance for each test, so this runs before every test; a pause left over
	/// from an earlier test would keep timeScale at 0, and then no frame would advance time.
	/// </summary>
	public GameTests () {
		PlayerPrefs.DeleteAll ();
		Time.timeScale = 1;
	}

	void Open (string scene = "Level3") {
		Program.Open ("Car2", scene);
		level = Program.gamePlay;
	}

	void Play (string scene = "Level3") {
		Open (scene);
		Program.Run ("wait 4");
	}

	/// <summary>
	/// Enters spots 1 up to the given count in order, so each entry hits the spot that is current
	/// at that moment.
	/// </summary>
	static void Park (int spots) {
		for (int i = 1; i <= spots; i++) Program.Run ("park " + i);
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so this can read only a text whose panel is
	/// showing.
	/// </summary>
	static string Text (string name) { return GameObject.Find (name).GetComponent<Text> ().text; }
	int[] Panels () { return Enumerable.Range (0, 8).Where (i => level.UI [i].activeSelf).ToArray (); }

	[Fact]
	public void StartingALevelCountsDownThenReleasesTheCar () {
		Open ();
		// Open picks Car2, which is index 1 of the four cars that Build makes; Car1 is expected to
		// end up hidden.
		GameObject car = level.Players [1];
		Assert.Equal ("3", Text ("Countdown_txt"));
		Assert.True (level.cam_ [0].GetComponent<Camera> ().enabled && !level.cam_ [1].GetComponent<Camera> ().enabled);
		Assert.Null (GameObject.Find ("Car1"));
		Assert.Same (car, ParkingTrigger.PlayerCar);
		Assert.Same (car.transform, level.transform.parent);
		Assert.True (car.rigidbody.isKinematic);
		Assert.Equal (-10, car.transform.position.z);
		Assert.Equal (new [] { true, false, false }, level.parkingArea.Select (a => a.activeSelf));
		Assert.Equal (Color.yellow, GamePlay.parkingBG.renderer.material.color);
		Assert.Equal (12, PlayerCamera._distance);
		Assert.Equal (70, timer.timeLeft, 1);
		Assert.True (level.shadow.activeSelf);
		Program.Run ("wait 3");
		Assert.Equal ("GO!", Text ("Countdown_txt"));
		Program.Run ("wait 1");
		Assert.False (car.rigidbody.isKinematic);
		Assert.Equal (new [] { 5, 7 }, Panels ());
		Assert.Equal ("P : 3", Text ("Target_txt"));
		Assert.Equal ("Camera Automatic", Text ("CAM"));
		Assert.False (GameObject.Find ("CollisionSprite").GetComponent<Image> ().enabled);
		Transform health = GameObject.Find ("SP_Health_bttn").transform;
		Assert.Equal (3, health.childCount);
		// The Color32 converts by dividing each byte by 255, so the expected red is about (0.706,
		// 0.141, 0.141, 1).
		Assert.Equal ((Color)new Color32 (180, 36, 36, 255), health.GetChild (0).GetComponent<Image> ().color);
	}

	[Fact]
	public void TheArrowTurnsToTheCurrentSpot () {
		Play ();
		// The expected yaws are what LookAt gives from the origin: Atan2(10, 20) is 26.6° toward
		// spot 1, and spot 2's Atan2(-15, 35) is -23.2°, which Degrees wraps to 336.8. Precision 0
		// rounds both values.
		Assert.Equal (27, level.arrow.transform.eulerAngles.y, 0);
		Park (1);
		Program.Run ("wait 0.1");
		Assert.Equal (337, level.arrow.transform.eulerAngles.y, 0);
	}

	[Fact]
	public void ParkingInTheCurrentSpotBringsOutTheNext () {
		Play ();
		Park (1);
		Assert.Equal ("P : 2", Text ("Target_txt"));
		Assert.True (level.parkingArea [1].activeSelf);
		Assert.Same (level.parkingArea [1].transform.GetChild (0).gameObject, GamePlay.parkingBG);
		Assert.False (ParkingTrigger.parked);
	}

	[Fact]
	public void AnOldOrRepeatedSpotCountsNothing () {
		Play ();
		Park (1);
		Park (1);
		Assert.Equal (2, GamePlay.ParkingAreaLeft);
		Park (3);
		Program.Run ("park 3");
		Assert.Equal (0, GamePlay.ParkingAreaLeft);
	}

	[Fact]
	public void ParkingEverySpotCompletesTheLevel () {
		PlayerPrefs.SetInt ("LevelCompleted", 2);
		Play ();
		Park (3);
		// The cast binds before the multiply, so 66.7 seconds left gives 66 * 50 = 3300.
		int score = (int)timer.timeLeft * 50;
		Assert.Equal (new [] { 0 }, Panels ());
		Assert.True (level.Players [1].rigidbody.isKinematic);
		// LevelCompleted was preset to 2, so winning Level3, the next unbeaten level, is expected
		// to raise it to 3.
		Assert.Equal (3, PlayerPrefs.GetInt ("LevelCompleted"));
		Assert.Equal ("Score : " + score, Text ("score_txt"));
		Assert.Equal (score, PlayerPrefs.GetInt ("TotalScore"));
	}

	[Fact]
	public void ProgressAdvancesOnlyOnTheNextUnbeatenLevelAndLevel20ShowsPanel2 () {
		Play ("Level20");
		Park (3);
		Assert.Equal (0, PlayerPrefs.GetInt ("LevelCompleted"));
		Assert.Equal (new [] { 2 }, Panels ());
	}

	[Fact]
	public void RunningOutOfTimeEndsTheLevelWithoutScore () {
		Play ();
		// 71 seconds outlast the 70 the timer starts with, and timer.Update clamps timeLeft at 0
		// rather than letting it go negative.
		Program.Run ("wait 71");
		Assert.Equal (0, timer.timeLeft);
		Assert.Equal (new [] { 4 }, Panels ());
		Assert.Equal ("Score : 00", Text ("score_txt"));
		Assert.Equal (0, PlayerPrefs.GetInt ("TotalScore"));
	}

	[Fact]
	public void EachHitGreysALifeAndTheLastFailsTheLevel () {
		Play ();
		Program.Run ("hit");
		Transform life = GameObject.Find ("SP_Health_bttn").transform.GetChild (2);
		Assert.False (life.GetComponent<Animator> ().enabled);
		Assert.Equal ((Color)new Color32 (32, 32, 32, 255), life.GetComponent<Image> ().color);
		Program.Run ("hit");
		Program.Run ("hit");
		// Integer division floors before the multiply: 65.3 seconds left gives 65 / 2 = 32, then
		// 32 * 5 = 160.
		int score = (int)timer.timeLeft / 2 * 5;
		Assert.Equal (new [] { 1 }, Panels ());
		Assert.Equal (2, level.Players [1].rigidbody.drag);
		Assert.Equal ("Score : " + score, Text ("score_txt"));
		Assert.Equal (score, PlayerPrefs.GetInt ("TotalScore"));
	}

	[Fact]
	public void HitsAndResetsAfterAFailureAreIgnored () {
		Play ();
		for (int i = 0; i < 3; i++) Program.Run ("hit");
		StringWriter log = new StringWriter ();
		// Debug.Log writes to Console, and LogException prefixes the exception's type name, so any
		// exception logged from here on puts "Exception" into this writer.
		Console.SetOut (log);
		Program.Run ("hit");
		Program.Run ("reset");
		Assert.DoesNotContain ("Exception", log.ToString ());
		Assert.Equal (-10, level.Players [1].transform.position.z);
	}

	[Fact]
	public void AHitFlashesTheCollisionSpriteForOneAndAHalfSeconds () {
		Play ();
		Program.Run ("hit");
		Image flash = GameObject.Find ("CollisionSprite").GetComponent<Image> ();
		Assert.True (flash.enabled);
		// 1.4 s is (int)89.6 = 89 frames, or 1.390625 s, still inside the flash; the next 0.2 s
		// adds 12 frames and reaches 1.578 s, which is past 1.5.
		Program.Run ("wait 1.4");
		Assert.True (flash.enabled);
		Program.Run ("wait 0.2");
		Assert.False (flash.enabled);
	}

	[Theory]
	[InlineData ("Level3", 270)]
	[InlineData ("Level1", 90)]
	public void ResetPutsTheCarAboveTheRespawnPointTurnedWhereTheLevelSays (string scene, float yaw) {
		Play (scene);
		Program.Run ("drive");
		Program.Run ("reset");
		Transform car = level.Players [1].transform;
		// The respawn point is at (5, 0, -5), so the car is expected 2 units above it, with the
		// velocity from the drive cleared.
		Assert.Equal (new Vector3 (5, 2, -5), car.position);
		Assert.Equal (yaw, car.eulerAngles.y);
		Assert.Equal (Vector3.zero, car.rigidbody.velocity);
	}

	[Fact]
	public void PauseStopsTheTimerAndCountdownUntilResume () {
		Open ();
		Program.Run ("pause");
		float left = timer.timeLeft;
		Program.Run ("wait 2");
		// This reads the text through the panel rather than through Find, because the paused
		// screen hides panel 6 and Find skips inactive objects.
		Text countdown = level.UI [6].transform.GetChild (0).GetComponent<Text> ();
		// With timeScale at 0, each frame adds no time, so neither the timer nor the countdown
		// moves.
		Assert.Equal (new object [] { 0f, left, "3" }, new object [] { Time.timeScale, timer.timeLeft, countdown.text });
		Assert.Equal (new [] { 3 }, Panels ());
		Program.Run ("resume");
		Assert.Equal (new [] { 5, 7 }, Panels ());
		Program.Run ("wait 1");
		Assert.Equal ("2", countdown.text);
	}

	[Fact]
	public void SceneButtonsLoadTheirScenes () {
		Play ();
		Park (3);
		Program.Run ("next");
		Assert.Equal ("Level4", Application.loadedLevelName);
		Program.Run ("wait 4");
		Park (1);
		Assert.Equal (2, GamePlay.ParkingAreaLeft);
		Program.Run ("pause");
		Program.Run ("retry");
		Assert.Equal (new object [] { "Level4", 1f, 3 }, new object [] { Application.loadedLevelName, Time.timeScale, GamePlay.ParkingAreaLeft });
		Program.Run ("level");
		// LevelSelection is at index 1, so Open's load handler sets gamePlay to null; the Play
		// below opens a level again.
		Assert.Equal ("LevelSelection", Application.loadedLevelName);
		Play ();
		Program.Run ("pause");
		Program.Run ("menu");
		Assert.Equal (new object [] { "MainMenu", 1f }, new object [] { Application.loadedLevelName, Time.timeScale });
	}

	[Fact]
	public void TheCameraButtonSwitchesCameraAndListener () {
		Play ();
		Program.Run ("camera");
		// Switching is expected to move both the Camera and the AudioListener, so only one
		// listener stays active.
		Assert.True (level.cam_ [1].GetComponent<Camera> ().enabled && level.cam_ [1].GetComponent<AudioListener> ().enabled);
		Assert.False (level.cam_ [0].GetComponent<Camera> ().enabled || level.cam_ [0].GetComponent<AudioListener> ().enabled);
		Assert.Equal ("Camera Manual", Text ("CAM"));
		Program.Run ("camera");
		Assert.Equal ("Camera Automatic", Text ("CAM"));
	}

	[Fact]
	public void EachShownAdFlipsTheAdUnitOfTheNextRequest () {
		Play ();
		Assert.Equal (new [] { "YOUR_INTERSTITIAL_AD_UNIT_ID", "IC" }, new [] { Ad.lastShown, PlayerPrefs.GetString ("Admob") });
		Program.Run ("pause");
		Assert.Equal (new [] { "YOUR_INTERSTITIAL_AD_UNIT_ID_IC", "Testing" }, new [] { Ad.lastShown, PlayerPrefs.GetString ("Admob") });
		Program.Run ("pause");
		Assert.Equal ("Testing", PlayerPrefs.GetString ("Admob"));
	}

	[Fact]
	public void VolumesComeFromSettingsAndAreFullWhenUnset () {
		Open ();
		Assert.Equal (new [] { 1f, 1f }, new [] { MasterAudio.PlaylistMasterVolume, MasterAudio.MasterVolumeLevel });
		PlayerPrefs.SetFloat ("VolumeLevel", 0.25f);
		PlayerPrefs.SetFloat ("SFXVolumeLevel", 0.5f);
		Program.Run ("retry");
		Assert.Equal (new [] { 0.25f, 0.5f }, new [] { MasterAudio.PlaylistMasterVolume, MasterAudio.MasterVolumeLevel });
	}
}
