/*
 * Loops a fixed set of road pieces past the rider and provides the lane x positions. Instance is
 * set in Awake and cleared in OnDestroy, and CarGenerator.Start reads it.
 */
using UnityEngine;
using System.Collections;

public class RoadGenerator : MonoBehaviour
{
	public static RoadGenerator Instance;

	public eLevel level = eLevel.WildWest;
	public LevelData levelData
	{
		get { return LevelDatas.datas.Find(ld => ld.LevelType == level); }
	}

	public float[] lanes = { -6.75f, -2.25f, 2.25f, 6.75f };

	public Transform[] pieces;
	public float pieceLength = 200;

	public ParticleSystem rain;

	void Awake()
	{
		Instance = this;

		for (int i = 0; i < pieces.Length; i++)
		{
			// Lays the pieces end to end from z = 0, one pieceLength apart.
			pieces[i].position = new Vector3(0, 0, i * pieceLength);
		}
	}

	void Start()
	{
		rain.gameObject.SetActive(level == eLevel.TropicalStorm);
	}

	void OnDestroy()
	{
		Instance = null;
	}

	public void OnDistanceTaken(float z)
	{
		foreach (Transform piece in pieces)
		{
			// A piece wholly behind z jumps ahead by the length of the whole strip; with 3 pieces
			// of 200, the piece at 0 moves to 600 once z passes 200.
			if (piece.position.z + pieceLength < z)
				piece.position += Vector3.forward * pieceLength * pieces.Length;
		}
	}

	public void PutBack(float d)
	{
		foreach (Transform piece in pieces)
		{
			// Moves every piece toward -z by d.
			piece.position -= Vector3.forward * d;
		}
	}

	public void Pause(bool pause)
	{
		if (pause)
			rain.Pause();
		else
			rain.Play();
	}
}
