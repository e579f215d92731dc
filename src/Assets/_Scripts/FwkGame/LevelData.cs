/*
 * Pairs each eLevel with a price and a flashlight flag. LevelDatas builds the list of both levels
 * once, in its static constructor.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelData
{
	public eLevel LevelType;
	public int Price;
	public bool NeedFlashLight;

	public LevelData (eLevel levelType, int price, bool needFlashLight)
	{
		LevelType = levelType;
		Price = price;
		NeedFlashLight = needFlashLight;
	}
}

public static class LevelDatas
{
	public static List<LevelData> datas;

	static LevelDatas(){
		List<LevelData> l = new List<LevelData>();
			l.Add(	new LevelData(eLevel.WildWest		,0		,false));
			// TropicalStorm costs 20000 and needs the flashlight; WildWest is free.
			l.Add(	new LevelData(eLevel.TropicalStorm	,20000	,true));
		datas = l;
	}
}
