/*
 * Adds to GUI_Base only a GUI2D id shared by every instance, starting as none.
 */
using UnityEngine;
using System.Collections;

public class TopBarGUI : GUI_Base 
{
	public static GUI2D.eID activeGUIID = GUI2D.eID.none;
}
