// Stands in for the native plugin bridge (ads, store, social, analytics, device services) that the game's PluginManager prefab holds.
using UnityEngine;
using System.Collections;

public class PluginManager : MonoBehaviour
{
	public static PluginManager Instance = null;

	public static AdsManager ads = new AdsManager();
	public static IAPManager iap = new IAPManager();
	public static SocialManager social = new SocialManager();
	public static AnalyticsManager analytics = new AnalyticsManager();
	public static CoreManager core = new CoreManager();

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		Instance = null;
	}
}
