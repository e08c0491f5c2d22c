using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// GamePlay and the engine stand-in keep static state, so the tests are one class and run one at a time,
// each on a fresh level with fresh settings, built and run by the example.
public class GameTests {
	GamePlay level;

	GamePlay Open (string scene = "Level3") {
		PlayerPrefs.DeleteAll ();
		Time.timeScale = 1;
		Program.Open ("Car2", scene);
		return level = Program.gamePlay;
	}

	static string Text (string name) { return GameObject.Find (name).GetComponent<Text> ().text; }
	static int[] Panels (GamePlay level) { return Enumerable.Range (0, 8).Where (i => level.UI [i].activeSelf).ToArray (); }

	[Fact]
	public void StartingALevelCountsDownThenReleasesTheCar () {
		Open ();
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
		Assert.Equal (new [] { 5, 7 }, Panels (level));
		Assert.Equal ("P : 3", Text ("Target_txt"));
		Assert.Equal ("Camera Automatic", Text ("CAM"));
		Assert.False (GameObject.Find ("CollisionSprite").GetComponent<Image> ().enabled);
		Transform health = GameObject.Find ("SP_Health_bttn").transform;
		Assert.Equal (3, health.childCount);
		Assert.Equal ((Color)new Color32 (180, 36, 36, 255), health.GetChild (0).GetComponent<Image> ().color);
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
