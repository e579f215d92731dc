/*
 * Sets up a traffic car: its color and collider size come from tables indexed by its enum values,
 * and a wider trigger box marks the near-miss zone.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BoxCollider))]
public class Car : MonoBehaviour
{
	public eCarType carType;
	public eCarColor carColor;

	public BoxCollider nearMiss;
	public GameObject siren;
	public MeshRenderer body;

	public float nearMissWidth = 3;

	static Vector3[] sizes = {
		new Vector3(2.2f, 2.6f, 5.5f),
		new Vector3(2.5f, 3.2f, 11f),
		new Vector3(2.5f, 3.2f, 9f),
		new Vector3(2.2f, 1.5f, 4.8f),
		new Vector3(2.2f, 1.2f, 4.5f),
		new Vector3(2.2f, 1.5f, 4.6f)
	};

	static Color[] colors = { Color.red, Color.gray, Color.green, Color.blue };

	public void Init(eCarType type, eCarColor color)
	{
		carType = type;
		carColor = color;
		body.material.color = colors[(int)color];

		BoxCollider box = GetComponent<BoxCollider>();
		gameObject.layer = LayerMask.NameToLayer("Traffic");
		box.size = sizes[(int)type];
		// Raises the box by half its height so its base sits at the car's origin; a bus, 3.2 high,
		// gets its center at 1.6.
		box.center = Vector3.up * box.size.y / 2;

		nearMiss.gameObject.layer = LayerMask.NameToLayer("NearMiss");
		nearMiss.isTrigger = true;
		// The near-miss box is nearMissWidth wider and otherwise the same, so a 2.2-wide taxi gets
		// a 5.2-wide trigger.
		nearMiss.size = box.size + Vector3.right * nearMissWidth;
		nearMiss.center = box.center;
	}
}
