/*
 * Maps text keys to English strings and returns the key itself when none matches. Callers build
 * keys from a prefix plus an enum name, as MissionSystem does with MISSION_, MISSION_short_ and
 * MISSION_cond_. Each Mission.eType member therefore needs an entry under both MISSION_ and
 * MISSION_short_, or the raw key is shown. Entries that contain {0} or {1} are string.Format
 * templates, and the caller supplies their arguments.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class Localization
{
	/// <summary>
	/// Keys are matched case-sensitively. A duplicate key throws while the class initializes, and
	/// after that every call fails.
	/// </summary>
	static Dictionary<string, string> texts = new Dictionary<string, string>()
	{
		{ "SHOP_double_cash_earned", "Double cash activated! You earn twice the cash in every run." },
		{ "SHOP_no_ads_earned", "Ads removed! Thank you for your support." },
		{ "SHOP_premium_earned", "Premium activated! Double cash, no ads and unlimited lives." },
		{ "SHOP_money_earned", "You got ${0}!" },

		{ "NOTI_Recharged", "Your lives are recharged. Time to ride!" },
		{ "NOTI_Day1", "The highway is waiting for you!" },
		{ "NOTI_Day2", "Your bike misses you. Come back for a ride!" },
		{ "NOTI_Day3", "New missions are waiting. Hit the road!" },

		{ "POPUP_rate", "Do you enjoy the game? Please rate it!" },
		{ "POPUP_remove_ads", "Do you want to remove the ads?" },
		{ "POPUP_double_cash", "Do you want to earn double cash in every run?" },
		{ "POPUP_checkinternet", "Please check your internet connection." },
		{ "POPUP_not_enough_money", "You don't have enough cash. Do you want to go to the shop?" },
		{ "POPUP_novideoad", "No video is available right now. Please try again later." },

		{ "BUTTON_yes", "Yes" },
		{ "BUTTON_no", "No" },

		{ "MISSIONLEVEL_new_bike", "New bike unlocked!" },
		{ "MISSIONLEVEL_new_bike_buy", "You have enough cash for a new bike!" },

		{ "HUD_param_highspeed", "HIGH SPEED" },
		{ "HUD_param_wheelie", "WHEELIE" },
		{ "HUD_param_oncoming", "ONCOMING" },
		{ "HUD_param_startsin", "Starts in {0} km" },

		{ "MISSION_score", "Score {0} points" },
		{ "MISSION_driveDistance", "Drive {0} km" },
		{ "MISSION_oppositeLaneTime", "Ride {0} s in the opposite lane" },
		{ "MISSION_wheelieTime", "Wheelie for {0} s" },
		{ "MISSION_highSpeedTime", "Ride at high speed for {0} s" },
		{ "MISSION_combo", "Reach a x{0} combo" },
		{ "MISSION_nearMissCars", "Near miss {0} cars" },
		{ "MISSION_nearMissAmbulance", "Near miss {0} ambulances" },
		{ "MISSION_nearMissBus", "Near miss {0} buses" },
		{ "MISSION_nearMissFireTruck", "Near miss {0} fire trucks" },
		{ "MISSION_nearMissPolice", "Near miss {0} police cars" },
		{ "MISSION_nearMissSportcar", "Near miss {0} sport cars" },
		{ "MISSION_nearMissTaxi", "Near miss {0} taxis" },
		{ "MISSION_nearMissRedCars", "Near miss {0} red cars" },
		{ "MISSION_nearMissGreyCars", "Near miss {0} grey cars" },
		{ "MISSION_nearMissWhiteCars", "Near miss {0} white cars" },
		{ "MISSION_nearMissBlueCars", "Near miss {0} blue cars" },
		{ "MISSION_reachPoliceLevel", "Reach police level {0}" },

		{ "MISSION_cond_oncoming", "in the opposite lane" },
		{ "MISSION_cond_distance", "between {0} and {1} km" },
		{ "MISSION_cond_time", "in the first {0} s" },
		{ "MISSION_cond_police", "in police chase" },
		{ "MISSION_cond_onematch", "in one run" },

		{ "MISSION_short_score", "Score" },
		{ "MISSION_short_driveDistance", "Distance" },
		{ "MISSION_short_oppositeLaneTime", "Oncoming" },
		{ "MISSION_short_wheelieTime", "Wheelie" },
		{ "MISSION_short_highSpeedTime", "High speed" },
		{ "MISSION_short_combo", "Combo" },
		{ "MISSION_short_nearMissCars", "Near misses" },
		{ "MISSION_short_nearMissAmbulance", "Ambulances" },
		{ "MISSION_short_nearMissBus", "Buses" },
		{ "MISSION_short_nearMissFireTruck", "Fire trucks" },
		{ "MISSION_short_nearMissPolice", "Police cars" },
		{ "MISSION_short_nearMissSportcar", "Sport cars" },
		{ "MISSION_short_nearMissTaxi", "Taxis" },
		{ "MISSION_short_nearMissRedCars", "Red cars" },
		{ "MISSION_short_nearMissGreyCars", "Grey cars" },
		{ "MISSION_short_nearMissWhiteCars", "White cars" },
		{ "MISSION_short_nearMissBlueCars", "Blue cars" },
		{ "MISSION_short_reachPoliceLevel", "Police level" },
	};

	/// <summary>
	/// A missing key comes back unchanged, such as MISSION_short_combo, rather than failing; a null
	/// key throws from TryGetValue.
	/// </summary>
	public static string Localize(string key)
	{
		string text;
		if (texts.TryGetValue(key, out text))
			return text;
		return key;
	}
}
