/*
 * Moves the main camera in local space. Set eases it toward a target pose and widens the field of
 * view with speed, OnCollided jolts it, and the coroutine OnDied drifts and rolls it for crashTime
 * seconds. Restart returns it to the pose saved in Awake or at the last crash.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Camera))]
public class BikeCamera : MonoBehaviour
{
	public float followSpeed = 10;
	public float minFov = 60;
	public float maxFov = 75;
	public float maxFovSpeed = 100;
	public float collideJolt = 0.5f;
	public float crashTime = 1;

	private Camera cam;
	private Vector3 restartPos;
	private Quaternion restartRot;

	void Awake()
	{
		cam = GetComponent<Camera>();
		restartPos = transform.localPosition;
		restartRot = transform.localRotation;
	}

	public void Set(Vector3 pos, Vector3 rot, float speed)
	{
		// With followSpeed 10 at 60 fps, each call closes about 17% of the remaining gap.
		transform.localPosition = Vector3.Lerp(transform.localPosition, pos, Time.deltaTime * followSpeed);
		transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(rot), Time.deltaTime * followSpeed);
		// Lerp clamps its fraction: speed 50 gives 67.5° and speed 100 or more gives 75°.
		cam.fieldOfView = Mathf.Lerp(minFov, maxFov, speed / maxFovSpeed);
	}

	public void OnCollided()
	{
		transform.localPosition += Vector3.forward * collideJolt;
	}

	public void Restart()
	{
		transform.localPosition = restartPos;
		transform.localRotation = restartRot;
	}

	public IEnumerator OnDied(float speed)
	{
		// The pose at the crash becomes the restart pose, so Restart returns here rather than to
		// the Awake pose.
		restartPos = transform.localPosition;
		restartRot = transform.localRotation;

		float t = 0;
		while (t < crashTime)
		{
			t += Time.deltaTime;
			// The forward drift slows linearly and reaches zero at crashTime.
			transform.Translate(Vector3.forward * speed * 0.05f * (1 - t / crashTime) * Time.deltaTime);
			transform.localRotation = Quaternion.Slerp(restartRot, restartRot * Quaternion.Euler(20, 0, 40), t / crashTime);
			yield return 0;
		}
	}
}
