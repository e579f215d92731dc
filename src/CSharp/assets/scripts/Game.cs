using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

using UPDATE_TYPE = CoreManager.eNotificationRepeatInterval;

public class Game : MonoBehaviour
{
	public static Game Instance = null;
    public Transform carHeadlight;
    public Transform Arrow;

	[HideInInspector]
    public float dt;

	public static List<string> links = new List<string>() {
		"http://screenshots.example/shot1.png",
		"http://screenshots.example/shot2.png",
		"http://screenshots.example/shot3.png",
	};

    public static Action LastVideoAction;
    public static Action<eSocialAdapter> LastShareAction;
    public static Action<eSocialAdapter, string> LastShareFailedAction;

    public delegate IEnumerator dOnIEnumerator();

	bool WasDeviceSent {
		get { return PlayerPrefs.GetInt("WasDeviceSent", 0) == 1; }
		set { PlayerPrefs.SetInt("WasDeviceSent", value ? 1:0); }
	}

	// initalize
	void Awake()
	{
		Instance = this;

        Input.multiTouchEnabled = true;
		Physics.queriesHitTriggers = true;
		Physics2D.queriesHitTriggers = true;
        Application.targetFrameRate = 60;

        DateTime currDate = User.LastFacebookShareTime;
        if (currDate.Year != DateTime.Now.Year ||
            currDate.Month != DateTime.Now.Month ||
            currDate.Day != DateTime.Now.Day)
        {
            User.IsFacebookShared = false;
        }
        else
        {
            User.IsFacebookShared = true;
        }
    }

	void Start()
	{
        Init();

        //this needs to be here to get updated instance of ias etc.
        PluginManager.iap.OnPurchaseSuccess -= OnPurchaseSuccess;
        PluginManager.iap.OnPurchaseSuccess += OnPurchaseSuccess;

        PluginManager.ads.OnVideoFinished -= OnVideoCompleted;
        PluginManager.ads.OnVideoFinished += OnVideoCompleted;

        PluginManager.ads.OnVideoCancelled -= OnVideoCancelled;
        PluginManager.ads.OnVideoCancelled += OnVideoCancelled;

        PluginManager.social.OnShared += OnShareSuccess;
        PluginManager.social.OnShareFailed += OnShareFailed;

		if (!WasDeviceSent) {
			PluginManager.analytics.TrackEvent(eEvent.Device, new Dictionary<string, string>{ {"model", SystemInfo.deviceModel} });
			WasDeviceSent = true;
		}
		
		if (User.MissionLevel >= 8 && PlayerPrefs.GetInt("LVL8Reached", 0) == 0) {
			PlayerPrefs.SetInt("LVL8Reached", 1);
			PluginManager.analytics.TrackEvent(eEvent.UnlockPoliceChase, new Dictionary<string, string>());
		}
	}

	void OnDestroy()
	{
        PluginManager.iap.OnPurchaseSuccess -= OnPurchaseSuccess;
        PluginManager.ads.OnVideoFinished -= OnVideoCompleted;
        PluginManager.ads.OnVideoCancelled -= OnVideoCancelled;

        PluginManager.social.OnShared -= OnShareSuccess;
        PluginManager.social.OnShareFailed -= OnShareFailed;
        
        Instance = null;
    }

	public void Init()
    {
		Screen.sleepTimeout = -1;

		if (Application.loadedLevel == 1)		// Main menu scene
        {
            if (User.IsPlayerFromVersion1)
            {
                User.IsPlayerFromVersion1 = false;
                GUI2D.Instance.OpenGUI(GUI2D.eID.newversioninfo, GUI2D.eID.none, GUI2D.eID.none);
            }
            else if (User.IsBikeOwned(eBike.Scooter) == false && User.IsBikeOwned(eBike.Speedster) == false)	// select initial bike (as we don't have any)
                GUI2D.Instance.OpenGUI(GUI2D.eID.startBikeSelect, GUI2D.eID.none, GUI2D.eID.none);
            else
                GUI2D.Instance.OpenGUI(GUI2D.eID.garage, GUI2D.eID.none, GUI2D.eID.none);
        }
        else                                    // Level scene
        {
            GUI2D.Instance.OpenGUI(GUI2D.eID.hud, GUI2D.eID.none, GUI2D.eID.none);
        }
    }
    public static float DeltaTime
    {
        get { return Instance.dt; }
    }
	public static int GetScreenWidth()
	{
		return (int)(750f /  Screen.height * Screen.width);
	}
	public static int GetScreenHeight()
	{
		return 750;
	}

	public static float GetScreenAspectScale()
	{
		return (float)GetScreenWidth() / GetScreenHeight() / 1.7786666f;
	}
	public static float GetWidthAspectScale()
	{
		return GetScreenWidth() / 1334f;
	}

    void OnPurchaseSuccess(eIAP iap)
    {
        GUI2D.Instance.StartCoroutine(OnPurchaseSuccessIE(iap));
    }
    IEnumerator OnPurchaseSuccessIE(eIAP iap)
    {
		Dictionary<string, string> analPars = new Dictionary<string, string> (){
			{"IAP", iap.ToString()}
		};
		PluginManager.analytics.TrackEvent (eEvent.IAPBought, analPars);

        if(iap != eIAP.DoubleCash_NC && iap != eIAP.NoAds_NC && iap != eIAP.Premium_NC)
            PluginManager.iap.ConsumeProduct(iap);

        switch(iap)
        {
            case eIAP.DoubleCash_NC:
                User.HasDoubleCashIAP = true;
                if (PlayerPrefs.GetInt("IAPDC", 0) == 0)
                {
                    yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(0, Localization.Localize("SHOP_double_cash_earned")));
                }
                PlayerPrefs.SetInt("IAPDC", 1);
                break;
            case eIAP.NoAds_NC:
                User.HasNoAdsIAP = true;
                PluginManager.ads.AdsEnabled = false;
                if (PlayerPrefs.GetInt("IAPNA", 0) == 0)
                {
                    yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(0, Localization.Localize("SHOP_no_ads_earned")));
                }
                PlayerPrefs.SetInt("IAPNA", 1);
                break;
            case eIAP.IapPack0_C:
                User.EarnCash(ShopGUI.iapPackValues[1]);
                yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(0, string.Format(Localization.Localize("SHOP_money_earned"), Util.FormatCash(ShopGUI.iapPackValues[1]))));
                break;
            case eIAP.IapPack1_C:
                User.EarnCash(ShopGUI.iapPackValues[2]);
                yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(0, string.Format(Localization.Localize("SHOP_money_earned"), Util.FormatCash(ShopGUI.iapPackValues[2]))));
                break;
            case eIAP.IapPack2_C:
                User.EarnCash(ShopGUI.iapPackValues[3]);
                yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(0, string.Format(Localization.Localize("SHOP_money_earned"), Util.FormatCash(ShopGUI.iapPackValues[3]))));
                break;
			case eIAP.Premium_NC:
				User.HasPremiumIAP = true;
				User.HasDoubleCashIAP = true;
				User.HasNoAdsIAP = true;
				PluginManager.ads.AdsEnabled = false;
				if (PlayerPrefs.GetInt("IAPPR", 0) == 0)
                {
                    yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(0, Localization.Localize("SHOP_premium_earned")));

                    if (GUI2D.Instance.buyPremiumGUI != null)
                        GUI2D.Instance.HandleNavigationBack(GUI2D.Instance.buyPremiumGUI);
                }

				PlayerPrefs.SetInt ("IAPPR", 1);
                break;
            case eIAP.IapPack3_C:
                User.EarnCash(ShopGUI.iapPackValues[4]);
                yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(0, string.Format(Localization.Localize("SHOP_money_earned"), Util.FormatCash(ShopGUI.iapPackValues[4]))));
                break;
        }
    }

    void OnVideoCompleted()
    {
        if (LastVideoAction != null)
            LastVideoAction();

        LastVideoAction = null;
    }

    void OnVideoCancelled()
    {
        LastVideoAction = null;
    }

    public void OnShareSuccess (eSocialAdapter adapter)
    {
        if (LastShareAction != null)
            LastShareAction(adapter);

        LastShareAction = null;
        LastShareFailedAction = null;
    }

    public void OnShareFailed(eSocialAdapter adapter, string msg)
    {
        if (LastShareFailedAction != null)
            LastShareFailedAction(adapter, msg);

        LastShareAction = null;
        LastShareFailedAction = null;
    }
    
    // pausing
    void OnApplicationFocus(bool focus)
    {
        if (focus == false)
			if (GUI2D.Instance.GetHUD() != null && GUI2D.Instance.GetHUD().hudState == HUD.eState.play)
            {
                BikeController.Instance.Pause(true);
                GUI2D.Instance.CloseGUI(GUI2D.Instance.GetHUD());
                GUI2D.Instance.OpenGUI(GUI2D.eID.pause, GUI2D.eID.garage, GUI2D.eID.hud);
            }
    }

    public void OpenFacebookPage()
    {
        // check if the facebook app is installed
        if (Application.platform == RuntimePlatform.Android && IsAppInstalled("com.facebook.katana"))
            Application.OpenURL("fb://page/FACEBOOK_PAGE_ID");
        else
            Application.OpenURL("http://www.facebook.com/FACEBOOK_PAGE_ID");
    }

    private IEnumerator WaitForRequest(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            Debug.Log("Sucess!: " + www.text);              
        }
        else
        {
            Debug.Log("Facebook Error: " + www.error);     
            Application.OpenURL("http://www.facebook.com/FACEBOOK_PAGE_ID");
        }
    }

    //checks if the app is installed in android
    public static bool IsAppInstalled(string bundleId)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");

        AndroidJavaObject appList = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);

        int num = appList.Call<int>("size");

        for (int i = 0; i < num; i++)
        {
            AndroidJavaObject appInfo = appList.Call<AndroidJavaObject>("get", i);
            string packageNew = appInfo.Get<string>("packageName");
            appInfo.Dispose();
            if (packageNew.CompareTo(bundleId) == 0)
            {
                return true;
            }
        }
        return false;
    }

    void Update()
    {
        dt = Time.deltaTime;
        User.UpdateLives();
    }

#if !UNITY_EDITOR
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            User.SaveData();
            ScheduleLocalNotification();
        }
        else
        {
            if (PluginManager.Instance != null)
                PluginManager.core.ClearLocalNotifications();
        }
    }
    #endif

    private void ScheduleLocalNotification()
    {
        PluginManager.core.ClearLocalNotifications();

        float recharge = (float)User.GetRechargeCountdown();
        float livesToRecharge = User.USER_MAX_LIVES - User.Lives - 1;
        recharge = recharge + (livesToRecharge * User.LIVES_RECHARGE_TIME);

        if (User.Lives == User.USER_MAX_LIVES || User.HasPremiumIAP)
            recharge = 0;

        if (recharge > 0)
            PluginManager.core.SendLocalNotification(recharge, Localization.Localize("NOTI_Recharged"), UPDATE_TYPE.None);
        PluginManager.core.SendLocalNotification(60 * 60 * 24 * 1, Localization.Localize("NOTI_Day1"), UPDATE_TYPE.None);
        PluginManager.core.SendLocalNotification(60 * 60 * 24 * 3, Localization.Localize("NOTI_Day2"), UPDATE_TYPE.None);
        PluginManager.core.SendLocalNotification(604400, Localization.Localize("NOTI_Day3"), UPDATE_TYPE.None);
    }

    void OnIpodMusicChecked(bool isPlaying)
    {
        User.IsIpodMusicPlaying = isPlaying;

        if (isPlaying)
            AudioListener.volume = 0.5f;
        else
            AudioListener.volume = 1.0f;
    }
}
