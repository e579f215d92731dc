/*
 * Per-bike settings for transmission, engine pitch, camera placement and lean limits, plus a
 * method that sets the model's tilt.
 */
using UnityEngine;
using System.Collections;

public class Bike : MonoBehaviour
{
	public float transmissionDelay = 0.3f;
	public float snapshotTransitionTime = 0.3f;
	public float transmissionPitchDecrease = 0.2f;

	public Vector3 camStartPosition = new Vector3(0, 1.5f, -0.4f);
	public Vector3 camStartRotation = new Vector3(5, 0, 0);
	public Transform camDummy;
	public float cameraMaxX = 0.4f;
	public float cameraWheelyY = 0.5f;
	public float cameraWheelyZ = -0.4f;

	public AudioSource engineSound;
	public Vector2[] Pitches = { new Vector2(0.6f, 1.4f), new Vector2(0.8f, 1.5f), new Vector2(0.9f, 1.6f), new Vector2(1.0f, 1.7f), new Vector2(1.1f, 1.8f) };

	public CockPit cockpit;

	public float maxLeanAngle = 35;
	public float maxWheelieAngle = 25;

	/// <summary>
	/// Scales the limits by the inputs: lean 1 gives -35° about z and wheelie 1 gives -25° about x.
	/// The whole local rotation is replaced on every call.
	/// </summary>
	public void SetTurning(float lean, float wheelie)
	{
		transform.localRotation = Quaternion.Euler(-wheelie * maxWheelieAngle, 0, -lean * maxLeanAngle);
	}
}
