using UnityEngine;

public class ParkingTrigger : MonoBehaviour {
	public static GameObject PlayerCar;
	public static bool parked;
	public GamePlay gamePlay;

	void OnTriggerEnter (Collider other) {
		// Only the current spot counts: its first child is GamePlay.parkingBG.
		if (other.gameObject == PlayerCar && !parked && transform.GetChild (0).gameObject == GamePlay.parkingBG) {
			parked = true;
			gamePlay.enemyDown ();
			gamePlay.LeveComplete ();
		}
	}
}
