using UnityEngine;

public class timer : MonoBehaviour {
	public static int currentLevel;
	public static float timeLeft;
	public GamePlay gamePlay;

	// Update is called once per frame
	void Update () {
		if (!GamePlay.GameStart) return;
		timeLeft -= Time.deltaTime;
		// Timeup clears GameStart, so it is called once.
		if (timeLeft <= 0) {
			timeLeft = 0;
			gamePlay.Timeup ();
		}
	}
}
