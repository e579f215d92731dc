/*
 * Keeps a pool of Car instances under this object and reuses an inactive one of the same type and
 * color before loading a new one from Resources. Random spawns pick type and color independently
 * from weighted tables, which InitMission, run from Start, raises for the current level's
 * near-miss missions. The siren flag is stored so that police cars spawned later match it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CarPool : MonoBehaviour
{
	public float missionChance = 4;

	private List<Car> cars = new List<Car>();
	/// <summary>
	/// Weights are relative and indexed by the eCarType value: they sum to 7.5, so the 3 at index 4
	/// is picked 40% of the time.
	/// </summary>
	private float[] typeChances = { 0.5f, 1, 0.5f, 0.5f, 3, 2 };
	private float[] colorChances = { 1, 1, 1, 1 };
	private bool isSiren;

	void Start()
	{
		InitMission();
	}

	public Car Spawn()
	{
		return Spawn((eCarType)Pick(typeChances), (eCarColor)Pick(colorChances));
	}

	public Car Spawn(eCarType type, eCarColor color)
	{
		// Only an inactive car of the exact type and color is reused; cars are never removed, so
		// the list only grows.
		Car car = cars.Find(c => !c.gameObject.activeSelf && c.carType == type && c.carColor == color);
		if (car == null)
		{
			car = Instantiate(Resources.Load<Car>("Cars/" + type));
			car.transform.parent = transform;
			car.Init(type, color);
			cars.Add(car);
		}

		car.gameObject.SetActive(true);
		car.nearMiss.gameObject.SetActive(true);
		car.siren.SetActive(isSiren && type == eCarType.policecar);
		return car;
	}

	/// <summary>
	/// With four weights of 1 the sum is 4; Random.value 0.6 gives r 2.4, which goes 1.4, 0.4,
	/// -0.6, so index 2. Random.value can be exactly 1, leaving r at 0 after the loop, hence the
	/// last index.
	/// </summary>
	static int Pick(float[] chances)
	{
		float sum = 0;
		foreach (float c in chances)
			sum += c;

		float r = Random.value * sum;
		for (int i = 0; i < chances.Length; i++)
		{
			r -= chances[i];
			if (r < 0)
				return i;
		}
		return chances.Length - 1;
	}

	public void PutBack(float d)
	{
		// Moves every pooled car, inactive ones too, back along z by d.
		foreach (Car car in cars)
		{
			car.transform.position -= Vector3.forward * d;
		}
	}

	public void DeSpawnAll()
	{
		foreach (Car car in cars)
		{
			car.gameObject.SetActive(false);
		}
	}

	public void SetSiren(bool on)
	{
		isSiren = on;
		foreach (Car car in cars)
		{
			car.siren.SetActive(on && car.carType == eCarType.policecar);
		}

		if (on)
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.siren);
		else
			SoundManager.Instance.Stop2D(SoundManager.eSoundClip2D.siren);
	}

	public void InitMission()
	{
		// Weights are only ever raised to missionChance here; nothing restores the defaults while
		// this pool lives.
		foreach (MissionSystem.Mission m in MissionSystem.GetActualLevel().missions)
		{
			switch (m.type)
			{
			case MissionSystem.Mission.eType.nearMissAmbulance:
				typeChances[(int)eCarType.ambulance] = missionChance;
				break;
			case MissionSystem.Mission.eType.nearMissBus:
				typeChances[(int)eCarType.bus] = missionChance;
				break;
			case MissionSystem.Mission.eType.nearMissFireTruck:
				typeChances[(int)eCarType.firetruck] = missionChance;
				break;
			case MissionSystem.Mission.eType.nearMissPolice:
				typeChances[(int)eCarType.policecar] = missionChance;
				break;
			case MissionSystem.Mission.eType.nearMissSportcar:
				typeChances[(int)eCarType.sportcar] = missionChance;
				break;
			case MissionSystem.Mission.eType.nearMissTaxi:
				typeChances[(int)eCarType.taxi] = missionChance;
				break;
			case MissionSystem.Mission.eType.nearMissRedCars:
				colorChances[(int)eCarColor.red] = missionChance;
				break;
			case MissionSystem.Mission.eType.nearMissGreyCars:
				colorChances[(int)eCarColor.grey] = missionChance;
				break;
			case MissionSystem.Mission.eType.nearMissWhiteCars:
				colorChances[(int)eCarColor.green] = missionChance;
				break;
			case MissionSystem.Mission.eType.nearMissBlueCars:
				colorChances[(int)eCarColor.blue] = missionChance;
				break;
			}
		}
	}
}
