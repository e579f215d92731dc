/*
 * In police chase mode, once the distance passed to OnDistanceTake reaches nextDistance, clears
 * the barrier pool and spawns two blue police cars per lane, carOffset either side of its centre
 * and distanceAhead in front of the bike, leaving one random lane open; then sirens go on, the HUD
 * message shows if a HUD is open and the police level rises.
 */
using UnityEngine;
using System.Collections;

public class BarrierGenerator : MonoBehaviour
{
	public static BarrierGenerator Instance;

	public CarPool barrierpool;

	public float distanceAhead = 250;
	public float carOffset = 1.125f;

	private float nextDistance = BalanceTheGame.RoadblockDistance;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		Instance = null;
	}

	public void OnDistanceTake(float total)
	{
		if (User.GameMode != eGameMode.PoliceChase || total < nextDistance)
			return;

		// Moves forward by one step only, so a distance that jumps past several thresholds still
		// gives one roadblock per call.
		nextDistance += BalanceTheGame.RoadblockDistance;

		barrierpool.DeSpawnAll();

		float[] lanes = RoadGenerator.Instance.lanes;
		int open = Random.Range(0, lanes.Length);
		float z = BikeController.Instance.transform.position.z + distanceAhead;
		for (int i = 0; i < lanes.Length; i++)
		{
			if (i == open)
				continue;

			barrierpool.Spawn(eCarType.policecar, eCarColor.blue).transform.position = new Vector3(lanes[i] - carOffset, 0, z);
			barrierpool.Spawn(eCarType.policecar, eCarColor.blue).transform.position = new Vector3(lanes[i] + carOffset, 0, z);
		}
		barrierpool.SetSiren(true);

		if (GUI2D.Instance.GetHUD() != null)
			GUI2D.Instance.StartCoroutine(GUI2D.Instance.GetHUD().ShowPoliceRoadblockMessage());

		GameLogic.Instance.IncreasePoliceLevel();
	}

	public void Restart()
	{
		barrierpool.DeSpawnAll();
		// Next multiple of RoadblockDistance strictly above the current distance: with a step of
		// 1000, both 2500 and 2000 give 3000.
		nextDistance = ((int)(BikeController.Instance.GetDistance() / BalanceTheGame.RoadblockDistance) + 1) * BalanceTheGame.RoadblockDistance;
	}
}
