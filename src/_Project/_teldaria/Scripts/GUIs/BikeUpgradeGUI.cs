/*
 * Refreshes three upgrade buttons for a bike: each shows the price of the next level, or shows MAX
 * and hides its button once the level reaches 4.
 */
using UnityEngine;
using System.Collections;

public class BikeUpgradeGUI : MonoBehaviour 
{
	public Transform btn_upgradeBike_Speed;
	public Transform btn_upgradeBike_Handling;
	public Transform btn_upgradeBike_Fuel;

	[Space(10)]
	public TextMesh txt_upgradeBike_Speed;
	public TextMesh txt_upgradeBike_Handling;
	public TextMesh txt_upgradeBike_Fuel;

	public void RefreshGUI(BikeData data)
	{
		RefreshButton(btn_upgradeBike_Speed, txt_upgradeBike_Speed, data, eUpgrade.speed);
		RefreshButton(btn_upgradeBike_Handling, txt_upgradeBike_Handling, data, eUpgrade.handling);
		// The Fuel button and label show the brake upgrade.
		RefreshButton(btn_upgradeBike_Fuel, txt_upgradeBike_Fuel, data, eUpgrade.brake);
	}

	void RefreshButton(Transform button, TextMesh txt, BikeData data, eUpgrade upgrade)
	{
		int level = User.GetBikeLevel(data.BikeType, upgrade);
		// At level 2 the button shows the price of level 3.
		button.gameObject.SetActive(level < 4);

		if (level >= 4)
			txt.SetText("MAX");
		else
			txt.SetText("$" + Util.FormatCash(User.GetUpgradePrice(data.BikeType, level + 1)));
	}
}
