// Stands in for EZ Camera Shake (the asset store camera shaker): a decaying random offset of its transform's local position.
using UnityEngine;
using System.Collections;

namespace EZCameraShake
{
	public class CameraShaker : MonoBehaviour
	{
		public static CameraShaker Instance = null;

		public enum eShakeType
		{
			SmallHit,
			BigHit,
			Wheelie
		}

		public float smallHitMagnitude = 0.2f;
		public float bigHitMagnitude = 0.6f;
		public float wheelieMagnitude = 0.05f;
		public float shakeTime = 0.5f;

		Vector3 restPosition;
		float magnitude = 0;
		float fadeSpeed = 0;

		void Awake()
		{
			Instance = this;
		}

		public void PlayShake(eShakeType type, float intensity)
		{
			float m = intensity * (type == eShakeType.BigHit ? bigHitMagnitude : type == eShakeType.Wheelie ? wheelieMagnitude : smallHitMagnitude);
			if (m <= magnitude)
				return;

			if (magnitude <= 0)
				restPosition = transform.localPosition;
			magnitude = m;
			fadeSpeed = m / shakeTime;
		}

		void Update()
		{
			if (magnitude <= 0)
				return;

			magnitude = Mathf.Max(0, magnitude - fadeSpeed * Time.deltaTime);
			transform.localPosition = restPosition + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * magnitude;
		}
	}
}
