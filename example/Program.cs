// The start: plays Unity's part for one level. Scenes are not written here, so Build makes a level's
// objects as its scene would; Main runs frames and turns typed commands into the player's drives and taps.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	const float frame = 1 / 64f;
	public static GamePlay gamePlay;
	static Dictionary<string, string> buttons = new Dictionary<string, string> {
		{ "reset", "carReset" }, { "camera", "changeCamera" }, { "pause", "Pause" }, { "resume", "Resume" },
		{ "next", "Next" }, { "retry", "Retry" }, { "level", "Level" }, { "menu", "Menu" } };

	static void Main (string[] args) {
		Open (args [0], args [1]);
		for (int i = 0; gamePlay != null && i < 4; i++) {
			Status ();
			Run ("wait 1");
		}
		string line;
		while (gamePlay != null) {
			Status ();
			if ((line = Console.ReadLine ()) == null) break;
			try {
				Run (line);
			} catch (Exception e) {
				Debug.LogException (e);
			}
		}
	}

	// Stores the car and loads the level, as the car and level screens before it would. The build order is
	// MainMenu, LevelSelection, then Level1 … Level20; the two menus are not part of this project.
	public static void Open (string car, string scene) {
		PlayerPrefs.SetString ("Carname", car);
		Application.levels = new [] { "MainMenu", "LevelSelection" }.Concat (Enumerable.Range (1, 20).Select (n => "Level" + n)).ToArray ();
		Application.onLoad = name => {
			gamePlay = Application.loadedLevel > 1 ? Build () : null;
			if (gamePlay == null) Console.WriteLine (name + " is asked for: it is not part of this project, so the run ends.");
			else Engine.Frame (frame);
		};
		Application.LoadLevel (scene);
	}

	// A level's objects, made the way GamePlay's fields and Find calls expect.
	public static GamePlay Build () {
		GamePlay level = Make ("GamePlay", null, typeof (GamePlay)).GetComponent<GamePlay> ();
		level.transform.position = new Vector3 (0, 0, -10);
		level.cam_ = new [] { Make ("Camera A", null, typeof (Camera), typeof (AudioListener)), Make ("Camera B", null, typeof (Camera), typeof (AudioListener)) };
		level.UI = Enumerable.Range (0, 8).Select (i => Make ("Panel " + i, null)).ToArray ();
		Make ("Countdown_txt", level.UI [6], typeof (Text));
		foreach (int i in new [] { 0, 1, 2, 4 }) Make ("score_txt", level.UI [i], typeof (Text));
		Make ("Target_txt", level.UI [5], typeof (Text));
		GameObject health = Make ("SP_Health_bttn", level.UI [5]);
		for (int i = 0; i < 3; i++) Make ("Life", health, typeof (Image), typeof (Animator));
		Make ("CAM", level.UI [7], typeof (Text));
		Make ("CollisionSprite", level.UI [7], typeof (Image));
		Vector3[] spots = { new Vector3 (10, 0, 20), new Vector3 (-15, 0, 35), new Vector3 (0, 0, 50) };
		level.parkingArea = spots.Select ((spot, i) => {
			GameObject area = Make ("Parking " + (i + 1), null, typeof (ParkingTrigger));
			area.transform.position = spot;
			area.GetComponent<ParkingTrigger> ().gamePlay = level;
			Make ("Background", area, typeof (Renderer));
			return area;
		}).ToArray ();
		level.Players = Enumerable.Range (1, 4).Select (i => Make ("Car" + i, null, typeof (Rigidbody), typeof (Collider))).ToArray ();
		level.arrow = Make ("Arrow", null);
		level.shadow = Make ("Shadow", null);
		level.shadow.SetActive (false);
		GamePlay.respawnObject = Make ("Respawn", null);
		GamePlay.respawnObject.transform.position = new Vector3 (5, 0, -5);
		GamePlay.respawnObject.transform.eulerAngles = new Vector3 (0, 90, 0);
		Make ("Timer", null, typeof (timer)).GetComponent<timer> ().gamePlay = level;
		return level;
	}

	static GameObject Make (string name, GameObject parent, params Type[] components) {
		GameObject g = new GameObject (name);
		if (parent != null) g.transform.parent = parent.transform;
		foreach (Type type in components) g.AddComponent (type);
		return g;
	}

	// One typed command: game time passing, the car's drive, contact with a spot or an obstacle, or a button.
	public static void Run (string line) {
		string[] words = line.Split (' ');
		GameObject car = gamePlay.transform.parent.gameObject;
		if (words [0] == "wait") for (int i = (int)(float.Parse (words [1]) / frame); i > 0; i--) Engine.Frame (frame);
		else if (words [0] == "drive") car.rigidbody.velocity = new Vector3 (0, 0, 10);
		else if (words [0] == "park") gamePlay.parkingArea [int.Parse (words [1]) - 1].SendMessage ("OnTriggerEnter", car.GetComponent<Collider> ());
		else if (words [0] == "hit") {
			gamePlay.gameObject.SendMessage ("playerHit");
			gamePlay.gameObject.SendMessage ("collisioneffect");
		}
		else if (buttons.ContainsKey (words [0])) gamePlay.gameObject.SendMessage (buttons [words [0]]);
		else Console.WriteLine ("Unknown command: " + line);
	}

	// What the screen shows ("-" for what is hidden), then the car, the arrow, the time scale, the settings and the volumes.
	static void Status () {
		Transform car = gamePlay.transform.parent;
		GameObject health = GameObject.Find ("SP_Health_bttn");
		GameObject flash = GameObject.Find ("CollisionSprite");
		Console.WriteLine (string.Join (" | ", Application.loadedLevelName, "time " + timer.timeLeft.ToString ("0.0"),
			"panels " + string.Join (",", Enumerable.Range (0, gamePlay.UI.Length).Where (i => gamePlay.UI [i].activeSelf)),
			Show ("Target_txt"), "countdown " + Show ("Countdown_txt"), Show ("score_txt"),
			"lives " + (health == null ? "-" : "" + Enumerable.Range (0, health.transform.childCount).Count (i => health.transform.GetChild (i).GetComponent<Animator> ().enabled)),
			Show ("CAM"), "flash " + (flash == null ? "-" : flash.GetComponent<Image> ().enabled ? "on" : "off"),
			string.Format ("car ({0}, {1}, {2}) yaw {3}", car.position.x, car.position.y, car.position.z, car.eulerAngles.y),
			"arrow yaw " + gamePlay.arrow.transform.eulerAngles.y.ToString ("0"), "time scale " + Time.timeScale,
			"LevelCompleted " + PlayerPrefs.GetInt ("LevelCompleted"), "TotalScore " + PlayerPrefs.GetInt ("TotalScore"),
			"Admob " + PlayerPrefs.GetString ("Admob"), "volumes " + MasterAudio.PlaylistMasterVolume + "/" + MasterAudio.MasterVolumeLevel));
	}

	static string Show (string name) {
		GameObject g = GameObject.Find (name);
		return g == null ? "-" : g.GetComponent<Text> ().text;
	}
}
