/*
 * Shows a fuel HUD. Refresh stores the latest fuel value and sets the fuel bar's shader alpha, and
 * Update reads that stored value every frame to pick the empty, blinking low or normal warning
 * state. The OnFuelAdded coroutine shows a popup that holds, then rises and fades, waiting behind
 * any popup already showing.
 */
using UnityEngine;
using System.Collections;

public class HUD_Fuel : MonoBehaviour 
{
	public MeshRenderer rend_pb_fuel;
	public GameObject fuel_icon;
	public GameObject fuel_low_warning;
	public GameObject fuel_out_warning;
	public GameObject fuel_added;
	public Transform fuel_added_obj;

	private float fuel;

	
	void Awake()
	{
		fuel_low_warning.SetActive(false);
		fuel_out_warning.SetActive(false);
		fuel_added.SetActive(false);
	}

	public void Refresh(float fuel)
	{
        this.fuel = fuel;

        // Alpha falls as fuel rises: fuel 90 gives 0.5, and 180 or more clamps to 0.
        rend_pb_fuel.material.SetFloat("_Alpha", Mathf.Clamp01(1 - fuel / 180f));        
    }

	public IEnumerator OnFuelAdded(float amount)
	{
		// Popups play one after another instead of restarting a running one.
		while (fuel_added.activeSelf)
		{
			yield return 0;
		}

		fuel_added.SetActive(true);

		fuel_added_obj.transform.localPosition = Vector3.zero;
		fuel_added_obj.GetComponent<MeshRenderer>().material.color = Color.white;
		yield return new WaitForSeconds(0.5f);

		float t = 0;
		while (t < 1)
		{
			// Doubling deltaTime makes the fade last about half a second.
			t += Time.deltaTime * 2;
			fuel_added_obj.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 1 - t);
			fuel_added_obj.Translate(Vector3.up * 200 * Time.deltaTime);
			yield return 0;
		}

		fuel_added.SetActive(false);
	}

	void Update()
	{
        if (fuel <= 0)
        {
			fuel_out_warning.SetActive(true);
			fuel_low_warning.SetActive(false);
			fuel_icon.SetActive(true);
        }
        else if (fuel < 10)
		{
            // The sine stays positive for about 0.63 seconds, then negative for the same time, so
            // the warning and icon blink together.
            bool b = Mathf.Sin(Time.time * 5) > 0;
            fuel_low_warning.SetActive(b);
			fuel_icon.SetActive(b);
			fuel_out_warning.SetActive(false);
        }
		else
		{
            fuel_low_warning.SetActive(false);
			fuel_icon.SetActive(true);
			fuel_out_warning.SetActive(false);
		}   
	}
}
