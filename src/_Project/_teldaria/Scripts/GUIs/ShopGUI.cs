/*
 * Holds a static table of five pack values, the first being zero.
 */
using UnityEngine;
using System.Collections;

public class ShopGUI : GUI_Base 
{
	public static int[] iapPackValues = new int[] { 0, 10000, 30000, 75000, 200000 };
}
