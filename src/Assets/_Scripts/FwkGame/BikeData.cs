/*
 * Holds the fixed tuning for each bike model. A BikeData stores one model's unlock level, price,
 * score multiplier, police limit, prefab name and per-upgrade-level speed, handling and braking
 * arrays. BikeDatas builds the catalogue and a colour palette once in its static constructor.
 * BikeController looks up the selected model with GetBikeDataByID and indexes the arrays with the
 * player's upgrade levels.
 */
using UnityEngine;
using System.Collections.Generic;

#region basis

public class BikeData
{
	//BASIS------------------------
	public eBike BikeType;
	public eBikeCategory BikeCategory = eBikeCategory.superbike;
	public string Name = "Bike";

	public int UnlockLevel = 1;
	public int Price = 10;
	
	public float ScoreMultiplier = 1;
	
	/// <summary>
	/// Indexed by upgrade level; every catalogue entry has five values, so levels 0 to 4 are valid.
	/// </summary>
	public float[] MaxSpeed;

	public float[] Handling;
	public float[] Braking;
	public bool Premium;

	public string PrefabName;
	/// <summary>
	/// Picture location used for this bike's image.
	/// </summary>
	public string PicLink = string.Empty;
	
	/// <summary>
	/// Copied into BikeController's startPoliceVal; every catalogue entry uses 0.3.
	/// </summary>
	public float PoliceLimit;

	//-----------------------------

	public BikeData (eBike bikeType, eBikeCategory bikeCategory, string name, string prefabName, int level, int price, float scoreMul, float policeLimit, float[] maxSpeed, float[] handling, float[] braking,string picLink, bool premium = false)
	{
		Name = name;
		BikeCategory = bikeCategory;
		UnlockLevel = level;
		Price = price;
		ScoreMultiplier = scoreMul;
		BikeType = bikeType;
		MaxSpeed = maxSpeed;
		Handling = handling;
		Braking = braking;
		Premium = premium;
		PoliceLimit = policeLimit;
		// Resources path used by BikeController to spawn the bike's prefab.
		PrefabName = prefabName;
		PicLink = picLink;
	}
	
}

public static class BikeDatas
{
	/// <summary>
	/// Built once in the static constructor; lookups go through GetBikeDataByID.
	/// </summary>
	public static List<BikeData> datas;
	/// <summary>
	/// Nine entries: seven built-in Unity colours and two custom RGB ones.
	/// </summary>
	public static List<Color> bikeColors;

	static BikeDatas(){

		List<Color> cols = new List<Color>();

		cols.Add(Color.white);
		cols.Add(Color.black);
		cols.Add(Color.red);
		cols.Add(Color.green);
		cols.Add(Color.gray);
		cols.Add(new Color(0,0.5f,0.8f));
		cols.Add(new Color(1,0.39215687f,0));
		cols.Add(Color.yellow);
		cols.Add(Color.magenta);

		bikeColors = cols;

		List<BikeData> l = new List<BikeData>();
			// Arguments in order: type, category, display name, prefab name, unlock level, price,
			// score multiplier, police limit, then the speed, handling and braking arrays, the
			// picture link, and the premium flag.
			l.Add(	new BikeData(eBike.Scooter	,eBikeCategory.scooter	,"Mahaya Scooter"	,"Scooter"	,0	,1000	,1.0f	,0.3f,new float[] { 67f	,69f	,71f	,73f	,75.0f	},new float[] { 13.0f	,14.0f	,15.0f	,16.0f	,17.0f	},new float[] { 5.0f	,6.0f	,7.0f	,8.0f	,9.0f	},	"http://s20.postimg.org/a4df5fe59/htr_scooter.png",	false));
			l.Add(	new BikeData(eBike.Speedster	,eBikeCategory.scooter	,"Speedster S"		,"Speedster"	,0	,1000	,1.0f	,0.3f,new float[] { 67f	,69f	,71f	,73f	,75.0f	},new float[] { 13.0f	,14.0f	,15.0f	,16.0f	,17.0f	},new float[] { 5.0f	,6.0f	,7.0f	,8.0f	,9.0f	},	"http://s20.postimg.org/javpspjdp/htr_speedster.png",	false));
			l.Add(	new BikeData(eBike.Crusier	,eBikeCategory.harley	,"Crusier WL"		,"Crusier"	,2	,2500	,1.2f	,0.3f,new float[] { 70f	,72f	,74f	,76f	,78.0f	},new float[] { 11.0f	,13.0f	,15.0f	,17.0f	,19.0f	},new float[] { 7.0f	,8.0f	,9.0f	,10.0f	,11.0f	},	"http://s20.postimg.org/7qqw0oacd/htr_crusier.png",	false));
			l.Add(	new BikeData(eBike.Indian	,eBikeCategory.harley	,"Cherokee B2"		,"Indian"	,3	,6000	,1.25f	,0.3f,new float[] { 75f	,77f	,79f	,81f	,83.0f	},new float[] { 10.0f	,12.0f	,14.0f	,16.0f	,18.0f	},new float[] { 7.0f	,8.0f	,9.0f	,10.0f	,11.0f	},	"http://s20.postimg.org/7bfm7nof1/htr_indian.png",	false));
			l.Add(	new BikeData(eBike.Fighter	,eBikeCategory.harley	,"Sizuku Street Warrior"		,"Fighter"	,6	,15000	,1.3f	,0.3f,new float[] { 80f	,82f	,84f	,86f	,88.0f	},new float[] { 8.0f	,10.0f	,12.0f	,14.0f	,16.0f	},new float[] { 10.0f	,11.0f	,12.0f	,13.0f	,14.0f	},	"http://s20.postimg.org/5nggt0ajh/htr_fighter.png",	false));
			l.Add(	new BikeData(eBike.Adventurer	,eBikeCategory.harley	,"PMV Journey"		,"Adventurer"	,7	,30000	,1.35f	,0.3f,new float[] { 83f	,85f	,87f	,89f	,92.0f	},new float[] { 11.0f	,13.0f	,15.0f	,17.0f	,19.0f	},new float[] { 13.0f	,14.0f	,15.0f	,16.0f	,17.0f	},	"http://s20.postimg.org/ggnz1irtp/htr_adventurer.png",	false));
		
			// In the superbike entries, top speed rises unevenly between levels, e.g. 87, 90, 92,
			// 98, 99.
			l.Add(	new BikeData(eBike.KiwiNinja	,eBikeCategory.superbike,"Kiwi Ninja ZY",		"KiwiNinja"	,11	,80000	,1.5f	,0.3f,new float[] { 90f	,93f	,96f	,99f	,102.0f	},new float[] { 12.0f	,14.0f	,15.0f	,16.0f	,19.0f	},new float[] { 14.0f	,15.0f	,17.0f	,18.0f	,20.0f	},	"http://s20.postimg.org/9p25ces7x/htr_kiwininja.png",	false));
			l.Add(	new BikeData(eBike.SizukuX1000	,eBikeCategory.superbike,"Sizuku X1000",	"SizukuX1000"	,0	,40000	,1.4f	,0.3f,new float[] { 87f	,90f	,92f	,98f	,99.0f	},new float[] { 13.0f	,15.0f	,16.0f	,17.0f	,20.0f	},new float[] { 14.0f	,15.0f	,17.0f	,18.0f	,20.0f	},	"http://s20.postimg.org/7vz8o3719/htr_sizukux1000.png",	true));
			l.Add(	new BikeData(eBike.MondaTH11	,eBikeCategory.superbike,"Monda CBT60",		"MondaTH11"	,10	,35000	,1.5f	,0.3f,new float[] { 85f	,88f	,90f	,96f	,97.0f	},new float[] { 12.0f	,13.0f	,14.0f	,15.0f	,18.0f	},new float[] { 14.0f	,15.0f	,16.0f	,17.0f	,18.0f	},	"http://s20.postimg.org/qa9rs2jbx/htr_mondath.png",	false));

			l.Add(	new BikeData(eBike.CB600		,eBikeCategory.superbike,"Monda CT6000",		"CB600"		,13	,40000	,1.5f	,0.3f,new float[] { 86f	,89f	,91f	,97f	,98.0f	},new float[] { 10.0f	,12.0f	,14.0f	,16.0f	,18.0f	},new float[] { 15.0f	,16.0f	,17.0f	,18.0f	,19.0f	},	"http://s20.postimg.org/xxs2wmsm5/htr_cb600.png",	false));
			l.Add(	new BikeData(eBike.MondaCBR		,eBikeCategory.superbike,"Mahaya Fenzo-1",		"MondaCBR"	,17	,80000	,1.7f	,0.3f,new float[] { 100f	,102f	,103f	,105f	,106.0f	},new float[] { 15.0f	,16.0f	,17.0f	,18.0f	,19.0f	},new float[] { 15.0f	,16.0f	,17.0f	,18.0f	,19.0f	},	"http://s20.postimg.org/3kamz304d/htr_mondacbr.png",	false));
			// Both premium entries have unlock level 0.
			l.Add(	new BikeData(eBike.DemonK1		,eBikeCategory.superbike,"Dacuti Demon K1",		"DemonK1"	,0	,60000	,1.5f	,0.3f,new float[] { 90f	,91.5f	,93f	,94.5f	,96.0f	},new float[] { 16.0f	,17.0f	,19.0f	,21.0f	,22.0f	},new float[] { 13.0f	,14.5f	,16.0f	,17.5f	,19.0f	},	"http://s20.postimg.org/tm3h7mlp9/htr_demonk1.png",	true));

			datas = l;
	}

	public static BikeData GetBikeDataByID (eBike bId)
	{
		// A linear search that returns the first match, or null when no entry has that type.
		foreach (var b in datas) {
			if (b.BikeType == bId) {
				return b;
			}
		}
		return null;
	}

}

#endregion
