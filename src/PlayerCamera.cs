/*
 * Shared static distance and height for the player camera, with no behaviour.
 */
using UnityEngine;

public class PlayerCamera : MonoBehaviour {
	public static float _distance;
	public static float _height;
}
