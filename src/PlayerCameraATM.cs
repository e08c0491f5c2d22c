/*
 * A second shared static camera distance and height pair, with no behaviour.
 */
using UnityEngine;

public class PlayerCameraATM : MonoBehaviour {
	public static float _distance;
	public static float _height;
}
