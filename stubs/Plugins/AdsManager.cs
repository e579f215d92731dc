// Stands in for the ad networks plugin: a rewarded video is always ready and plays to its end; fullscreen ads are counted.
using System;

public enum eAdNetwork
{
	Chartboost
}

public class AdsManager
{
	public bool AdsEnabled = true;
	public bool isVideoAvailable = true;
	public int fullscreenAdsShown = 0;

	public Action OnVideoFinished;
	public Action OnVideoCancelled;

	public bool IsVideoAdAvailable()
	{
		return isVideoAvailable;
	}

	public void ShowVideoAd()
	{
		if (OnVideoFinished != null)
			OnVideoFinished();
	}

	public bool HasCachedFullscreenAd(eAdNetwork network)
	{
		return AdsEnabled;
	}

	public void ShowFullscreenAd()
	{
		if (AdsEnabled)
			fullscreenAdsShown++;
	}

	public void ShowFullscreenAd(eAdNetwork network)
	{
		ShowFullscreenAd();
	}
}
