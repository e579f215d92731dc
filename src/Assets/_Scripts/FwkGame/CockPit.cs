/*
 * Shows speed, gear and an rpm needle on the bike's cockpit.
 */
using UnityEngine;
using System.Collections;

public interface ICockPit
{
	void UpdateCock(float rpm, float speed, int gear);
}

public class CockPit : MonoBehaviour, ICockPit
{
	public TextMesh txt_speed;
	public TextMesh txt_gear;
	public Transform needle;
	public float needleMinAngle = 120;
	public float needleMaxAngle = -120;

	public void UpdateCock(float rpm, float speed, int gear)
	{
		txt_speed.SetText(Mathf.RoundToInt(speed).ToString(), false);
		txt_gear.SetText(gear.ToString(), false);
		// Lerp clamps rpm to 0..1: 0 puts the needle at 120°, 0.5 at 0° and 1 at -120°.
		needle.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(needleMinAngle, needleMaxAngle, rpm));
	}
}
