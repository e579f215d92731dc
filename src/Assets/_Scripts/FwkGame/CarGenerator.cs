/*
 * Runs traffic in one direction. Update moves every car along z at its lane's speed, blending
 * toward jamSpeed during a jam. OnDistanceTaken, given the rider's z, removes cars left behind and
 * spawns cars ahead from a CarPool shared by all generators. Start must run before both, because
 * it builds the per-lane arrays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CarGenerator : MonoBehaviour
{
	public bool isOncoming;

	[System.NonSerialized]
	public CarPool pool;

	public float spawnDistance = 300;
	public float firstDistance = 60;
	public float despawnDistance = 20;
	public Vector2 speedRange = new Vector2(20, 35);
	public float jamSpeed = 8;
	public Vector2 gapRange = new Vector2(40, 110);
	public Vector2 jamGapRange = new Vector2(14, 25);

	private List<float> lanes = new List<float>();
	private List<Car>[] cars;
	private float[] speeds;
	private float[] gaps;
	private float jamBlend;
	private bool isPaused;

	void Awake()
	{
		// A generator that wakes later reuses a pool already made by another one; only the first
		// creates it.
		foreach (CarGenerator gen in FindObjectsOfType(typeof(CarGenerator)) as CarGenerator[])
		{
			if (gen.pool != null)
				pool = gen.pool;
		}

		if (pool == null)
			pool = new GameObject("CarPool").AddComponent<CarPool>();
	}

	void Start()
	{
		foreach (float x in RoadGenerator.Instance.lanes)
		{
			// In OneWay the forward generator takes every lane and the oncoming one takes none.
			// Otherwise lanes with x < 0, such as -6.75 and -2.25, go to the oncoming generator.
			if (User.GameMode == eGameMode.OneWay ? !isOncoming : (x < 0) == isOncoming)
				lanes.Add(x);
		}

		cars = new List<Car>[lanes.Count];
		speeds = new float[lanes.Count];
		gaps = new float[lanes.Count];
		for (int i = 0; i < lanes.Count; i++)
		{
			cars[i] = new List<Car>();
		}

		Restart();
	}

	bool IsJam()
	{
		return isOncoming ? GameLogic.Instance.isTrafficJamBackward : GameLogic.Instance.isTrafficJam;
	}

	void Update()
	{
		if (isPaused)
			return;

		// Moves at 1/3 per second, so a jam needs 3 s to fully set in or to clear.
		jamBlend = Mathf.MoveTowards(jamBlend, IsJam() ? 1 : 0, Time.deltaTime / 3);

		for (int i = 0; i < lanes.Count; i++)
		{
			// All cars in a lane share one speed, so gaps stay fixed. At speed 30, half jammed,
			// they move at 19 m/s, and oncoming cars move toward -z.
			float step = (isOncoming ? -1 : 1) * Mathf.Lerp(speeds[i], jamSpeed, jamBlend) * Time.deltaTime;
			foreach (Car car in cars[i])
			{
				car.transform.position += Vector3.forward * step;
			}
		}
	}

	public void OnDistanceTaken(float z)
	{
		for (int i = 0; i < lanes.Count; i++)
		{
			List<Car> lane = cars[i];

			// Cars are appended in increasing z and keep their order, so only the front of the
			// list can fall behind.
			while (lane.Count > 0 && lane[0].transform.position.z < z - despawnDistance)
			{
				lane[0].gameObject.SetActive(false);
				lane.RemoveAt(0);
			}

			// At z = 0 an empty lane starts at 60, and cars are added until the next one would
			// land at 300 or beyond.
			while (lane.Count == 0 || lane[lane.Count - 1].transform.position.z + gaps[i] < z + spawnDistance)
			{
				float pz = lane.Count == 0 ? z + firstDistance : lane[lane.Count - 1].transform.position.z + gaps[i];

				Car car = pool.Spawn();
				car.transform.position = new Vector3(lanes[i], 0, pz);
				car.transform.rotation = Quaternion.Euler(0, isOncoming ? 180 : 0, 0);
				lane.Add(car);

				// The gap drawn here spaces the next car, so a change of jam state shows one car
				// later.
				gaps[i] = IsJam() ? Random.Range(jamGapRange.x, jamGapRange.y) : Random.Range(gapRange.x, gapRange.y);
			}
		}
	}

	public void Pause(bool pause)
	{
		isPaused = pause;
	}

	/// <summary>
	/// Deactivates every car and draws a new speed for each lane, but keeps the gaps.
	/// </summary>
	public void Restart()
	{
		isPaused = false;

		for (int i = 0; i < lanes.Count; i++)
		{
			foreach (Car car in cars[i])
			{
				car.gameObject.SetActive(false);
			}
			cars[i].Clear();
			speeds[i] = Random.Range(speedRange.x, speedRange.y);
		}
	}
}
