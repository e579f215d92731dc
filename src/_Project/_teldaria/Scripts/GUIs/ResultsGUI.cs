/*
 * Shows the end-of-run results screen. Init reads score, distance and cash from GameLogic's result
 * data and fills the text meshes. It then submits leaderboard scores and achievements, and picks
 * at most one follow-up: a rating prompt, a purchase prompt, a new-bike popup or a fullscreen ad.
 * Show parks the screen out of view and hands display to the base class, and Update then polls
 * GUI2D's tapped object each frame to start the matching button coroutine. A watched video credits
 * the run's cash once more through Game.LastVideoAction and sets the static isCashDoubled flag,
 * which Init reads when drawing cash.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultsGUI : GUI_Base 
{
	[Space(20)]
	public Transform btn_back;
	public Transform btn_play;
	public Transform btn_facebook;
	public Transform btn_doubleCashIAP;
	public Transform btn_doubleCash;

	[Space(10)]	
	public TextMesh txt_score;
	public TextMesh txt_distance;
	public TextMesh txt_cash;
	public TextMesh txt_doublcash;
	
	public TextMesh txt_score_best;
	public TextMesh txt_distance_best;
	public TextMesh txt_doublcash_price;
	
	[Space(10)]	
	public GameObject go_best_distance;
	public GameObject go_best_score;
	
	[Space(10)]	
	public BikeUpgradeGUI bikeUpgradeGUI;
	
	[Space(10)]	
	public GameObject bikeUpgradeTutorial;
	public Transform btnBikeUpgradeTutorial;
	public Transform[] upgradeTutorialIcons;

	
	//internal
	int score;
	int distance;
	int cash;
	/// <summary>
	/// Static, so it is shared by every instance of this screen. Its parity decides which
	/// fullscreen ad call Init makes.
	/// </summary>
	public static int adcount=0;
    /// <summary>
    /// Static, so it keeps its value across instances. While it is true, Init shows cash times two
    /// and hides the video double-cash button. Only OnVideoCompleted sets it in the code here.
    /// </summary>
    public static bool isCashDoubled = false;
	/// <summary>
	/// Set once the player dismisses the upgrade tutorial, so later restart taps on this instance
	/// navigate instead of reopening it.
	/// </summary>
	bool hadUpgradeTutorial;
	void Awake()
	{
		TopBarGUI.activeGUIID = GUI2D.eID.results;	
	}
	
	public void Init()
	{
		// Hidden on each Init. Only a restart tap on the first play turns it back on.
		bikeUpgradeTutorial.SetActive(false);
		
		score = GameLogic.Instance.resultData.score;
		distance = GameLogic.Instance.resultData.distance;
		cash = GameLogic.Instance.resultData.cash;

		// Lit only when the run's value equals the stored best, so a run that ties an earlier best
		// also shows the marker.
		go_best_distance.SetActive(distance == User.BestDistance);
		go_best_score.SetActive(score == User.BestScore);

		// Metres are divided by 1000 and shown with one decimal, e.g. 12345 becomes "12.3 km".
		txt_distance.SetText((distance/1000f).ToString("F1")+" km");
		txt_score.SetText(Util.FormatCash(score));
        // Only the displayed text is doubled here. The cash field keeps the value from the result
        // data.
        if (isCashDoubled)
        {
            txt_cash.SetText("$" + Util.FormatCash(cash * 2));
        }
        else {
		    txt_cash.SetText("$" + Util.FormatCash(cash));
        }
		
		txt_distance_best.SetText((User.BestDistance/1000f).ToString("F1")+" km");
		txt_score_best.SetText(Util.FormatCash(User.BestScore));

			// Offers the video double-cash button only while the flag is unset.
			btn_doubleCash.gameObject.SetActive(!isCashDoubled);
		
		// Reads the product price only when the product list exists, and otherwise shows N/A.
		if(PluginManager.iap.GetIAPProducts() != null)
			txt_doublcash_price.SetText(PluginManager.iap.GetIAPProduct(eIAP.DoubleCash_NC).formattedPrice);
		else 
			txt_doublcash_price.SetText("N/A");
		
		RefreshGUI();

		// Social Submits
		if(User.GameMode == eGameMode.Chase1Way)
		{
			// Each mode has its own score and distance boards. Any mode other than the two chase
			// modes goes to the police boards.
			PluginManager.social.SubmitScore(eLeaderboard.OneWayScore, score);
			PluginManager.social.SubmitScore(eLeaderboard.OneWayDistance, distance);
		}
		else if(User.GameMode == eGameMode.Chase2Way)
		{
			PluginManager.social.SubmitScore(eLeaderboard.TwoWayScore, score);
			PluginManager.social.SubmitScore(eLeaderboard.TwoWayDistance, distance);
		}
		else // police
		{
			PluginManager.social.SubmitScore(eLeaderboard.PoliceScore, score);
			PluginManager.social.SubmitScore(eLeaderboard.PoliceDistance, distance);
		}
		
		// Score
		if(score >= 5000)
		{
			// The thresholds are checked independently, so a score of 30000 reports both of the
			// first two achievements at 100 percent.
			PluginManager.social.ReportAchievement(eAchievement.Reach1000Score, 100.0f);
		}
		if(score >= 25000)
		{
			PluginManager.social.ReportAchievement(eAchievement.Reach3000Score, 100.0f);
		}
		if(score >= 100000)
		{
			PluginManager.social.ReportAchievement(eAchievement.Reach9000Score, 100.0f);
		}
		
		// Exactly one branch of this chain runs per Init. The rating prompt comes first and fires
		// on plays 7, 17, 27 and so on while unrated (17 % 10 == 7). Plays 11 and 15 never collide
		// with it, since their remainders are 1 and 5.
		if(!User.IsRated && User.PlayCount % 10 == 7)
		{
			Debug.Log("results0");
			StartCoroutine(GUI2D.Instance.ShowYesNoGUI(
				Localization.Localize("POPUP_rate"),
				Localization.Localize("BUTTON_yes"),
				Localization.Localize("BUTTON_no"),
				()=>	{
					// Marks the game as rated before opening the review, so the prompt does not
					// return on later plays.
					User.IsRated = true;
					PluginManager.core.ReviewNow();
				},
				null));
		}
		else if(User.PlayCount == 11)
		{
			Debug.Log("results1");
			StartCoroutine(GUI2D.Instance.ShowYesNoGUI(
				Localization.Localize("POPUP_remove_ads"),
				Localization.Localize("BUTTON_yes"),
				Localization.Localize("BUTTON_no"),
				()=>	{
					// Reachability is checked when Yes is tapped, not when the prompt is built.
					if(Application.internetReachability == NetworkReachability.NotReachable)
						StartCoroutine(GUI2D.Instance.ShowPopupGUI(
							GUI2D.ePopup.Ok,
							Localization.Localize("POPUP_checkinternet")));
					else{
						PluginManager.iap.PurchaseProduct(eIAP.NoAds_NC);
					}
				},
				null));
		}
		else if(User.PlayCount == 15)
		{
			Debug.Log("results2");
			StartCoroutine(GUI2D.Instance.ShowYesNoGUI(
				Localization.Localize("POPUP_double_cash"),
				Localization.Localize("BUTTON_yes"),
				Localization.Localize("BUTTON_no"),
				()=>	{
					if(Application.internetReachability == NetworkReachability.NotReachable)
						StartCoroutine(GUI2D.Instance.ShowPopupGUI(
							GUI2D.ePopup.Ok,
							Localization.Localize("POPUP_checkinternet")));
					else{
						PluginManager.iap.PurchaseProduct(eIAP.DoubleCash_NC);
					}
				},
				null));
		}
		else
		{
            // A new-bike popup, when one is shown, takes the place of the ad for this result.
            if (ShowNewBikeGUI())
				Debug.Log("results3");
			else
			{
				Debug.Log("results3");
				
				// The post-increment uses the old count: counts 0,1,2,3,4 give remainders
				// 0,1,2,0,1, so the ad is skipped on counts 1, 4, 7 and so on. The count rises on
				// every result even when PlayCount is 3 or less, and no ad shows on those plays.
				if((GameLogic.PossibleAdCount++)%3 != 1 && User.PlayCount > 3)
				{
					adcount++;
					// On even counts the named network is tried if it has a cached ad, with a
					// fallback to the default call. On odd counts the default call is always used.
					if(adcount%2 == 0) // chartboost
					{
						if (PluginManager.ads.HasCachedFullscreenAd(eAdNetwork.Chartboost))
						{
							Debug.Log("Show Chartboost");
							PluginManager.ads.ShowFullscreenAd(eAdNetwork.Chartboost);
						}
						else{
							Debug.Log("Show fullscreen 1");
							PluginManager.ads.ShowFullscreenAd();
						}
					} else {
						Debug.Log("Show fullscreen 2");
						PluginManager.ads.ShowFullscreenAd();
					}

				}
			}
		}
	}
	
	bool ShowNewBikeGUI()
	{
		Debug.Log("Show New Bike GUI");
		// These defaults are used when no entry qualifies: Scooter at price 0.
		eBike newBike = eBike.Scooter;
		int price = 0;
		// Keeps the last qualifying entry in BikeDatas order. An entry qualifies when its unlock
		// level is at or below the mission level and it is either not premium or the user has the
		// premium IAP.
		foreach (BikeData data in BikeDatas.datas)
		{
			//next bike unlock
			if (data.UnlockLevel <= User.MissionLevel)
			{	
				if(data.Premium == false || User.HasPremiumIAP)
				{
					newBike = data.BikeType;
					price = data.Price;
					Debug.Log("New Bike:"+newBike);
				}
			}				
		}		
		
		//good for upgrade
		if(PlayerPrefs.GetInt("CanBuyBike" + newBike.ToString(), 0) == 0 && 
			!User.IsBikeOwned(newBike) && price <= User.Cash)
		{
			// The CanBuyBike key is set before showing, so this buy popup appears at most once per
			// bike, and only when the bike is unowned and affordable.
			PlayerPrefs.SetInt("CanBuyBike" + newBike.ToString(), 1);
			StartCoroutine(GUI2D.Instance.ShowNewBikeGUI(
				newBike, Localization.Localize("MISSIONLEVEL_new_bike_buy"))
			);
			return true;
		}
		
		//good for bike owned
		if(PlayerPrefs.GetInt("UnlockedBike" + newBike.ToString(), 0) == 0 && !User.IsBikeOwned(newBike))
		{
			// A separate once-per-bike key. An unowned bike that is too expensive, or whose buy
			// popup already showed, gets this unlock popup once.
			PlayerPrefs.SetInt("UnlockedBike" + newBike.ToString(), 1);
			StartCoroutine(GUI2D.Instance.ShowNewBikeGUI(
				newBike, Localization.Localize("MISSIONLEVEL_new_bike"))
			);
			return true;
		}		

		// Returning false lets Init fall through to the ad logic.
		return false;
	}
	
	public void RefreshGUI()
	{
		// Both buttons are hidden on every refresh. The upgrade panel is then redrawn for the
		// currently selected bike.
		btn_doubleCashIAP.gameObject.SetActive(false);
		btn_facebook.gameObject.SetActive(false);
		
		BikeData data = BikeDatas.GetBikeDataByID((eBike)User.SelectedBike);
	
		bikeUpgradeGUI.RefreshGUI(data);
	}
	
	IEnumerator PlayBestDistanceDelayed()
	{
		// Waits three seconds before playing the marker's Animation component.
		yield return new WaitForSeconds(3);
		go_best_distance.GetComponent<Animation>().Play();
	}
	
	IEnumerator PlayBestScoreDelayed()
	{
		yield return new WaitForSeconds(3);
		go_best_score.GetComponent<Animation>().Play();
	}
	
	public IEnumerator Show()
	{
		// Initial State
		gameObject.SetActive(false);
		// Starts inactive and 10000 units below the origin before base.Show takes over.
		transform.position = Vector3.down * 10000.0f;
		
		// Escape behaves like the garage button.
		OnEscapePressed = OnButtonGarageIE;
		// Runs on GUI2D's coroutine host, so its lifetime is tied to GUI2D rather than to this
		// object.
		yield return GUI2D.Instance.StartCoroutine(base.Show());
	}
	
	protected override void Update()
	{
		base.Update();
		
		// Handles at most one button per frame. The button coroutines also run on GUI2D, so they
		// keep going after this screen closes.
		if (GUI2D.Instance.tappedObject != null)
		{
			if (GUI2D.Instance.tappedObject == btn_play)
			{
				GUI2D.Instance.StartCoroutine(OnButtonRestartIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_back)
			{
				GUI2D.Instance.StartCoroutine(OnButtonGarageIE());				
			}
			else if (GUI2D.Instance.tappedObject == btn_doubleCashIAP)
			{
				GUI2D.Instance.StartCoroutine(OnButtonDoubleCashIAPIE());				
			}
			else if (GUI2D.Instance.tappedObject == btn_doubleCash)
			{
				GUI2D.Instance.StartCoroutine(OnButtonDoubleCashIE());				
			}
			else if (GUI2D.Instance.tappedObject == btn_facebook)
			{				
				GUI2D.Instance.StartCoroutine(OnButtonFacebookIE());				
			}
			else if (GUI2D.Instance.tappedObject == bikeUpgradeGUI.btn_upgradeBike_Speed)
			{
				GUI2D.Instance.StartCoroutine(OnButtonBuyUpgradeSpeedIE());					
			}
			else if (GUI2D.Instance.tappedObject == bikeUpgradeGUI.btn_upgradeBike_Handling)
			{
				GUI2D.Instance.StartCoroutine(OnButtonBuyUpgradeHandlingIE());							
			}
			else if (GUI2D.Instance.tappedObject == bikeUpgradeGUI.btn_upgradeBike_Fuel)
			{	
				GUI2D.Instance.StartCoroutine(OnButtonBuyUpgradeFuelIE());							
			}
			else if (GUI2D.Instance.tappedObject == btnBikeUpgradeTutorial)
			{
				// Dismisses the tutorial and records that it was seen, which unlocks normal
				// navigation in OnButtonRestartIE.
				GUI2D.Instance.PlayFX_YellowButtonShine(btnBikeUpgradeTutorial);
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
				bikeUpgradeTutorial.SetActive(false);
				hadUpgradeTutorial = true;
			}
		}

		if (bikeUpgradeTutorial.activeSelf)
		{
			foreach (Transform icon in upgradeTutorialIcons)
			{
				Vector3 iconPosition = icon.position;
				// Icons bob around y = -150 with an amplitude of 20, so they swing between -170
				// and -130. Their x and z are kept.
				iconPosition.y = -150.0f + Mathf.Sin(Time.time * 3.0f) * 20.0f;
				icon.position = iconPosition;
			}
		}
	}
	
	IEnumerator OnButtonRestartIE()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		// On the first play, the first restart tap only opens the tutorial. A tap after dismissing
		// it moves on to the next screen.
		if (User.PlayCount == 1 && !hadUpgradeTutorial)
		{
			bikeUpgradeTutorial.SetActive(true);
		}
		else
		{
			GUI2D.Instance.HideTopBarGUI();
			GUI2D.Instance.HandleNavigationNext(this);
		}
		
		yield break;
	}
	
	IEnumerator OnButtonGarageIE()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);

		// Waits for every GUI to finish closing before loading scene index 1.
		yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.CloseAll(true));
		
		Application.LoadLevel(1);
	}
	
	IEnumerator OnButtonDoubleCashIAPIE()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		// With no network, only a popup is shown and no purchase is attempted.
		if(Application.internetReachability == NetworkReachability.NotReachable)
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(
				GUI2D.ePopup.Ok,
				Localization.Localize("POPUP_checkinternet")));
		else{
			PluginManager.iap.PurchaseProduct(eIAP.DoubleCash_NC);
		}
	}

	IEnumerator OnButtonDoubleCashIE()
	{
		// The button is hidden after the tap whether or not an ad was available.
		if (PluginManager.ads.IsVideoAdAvailable())
		{
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

            // show a video ad
            Game.LastVideoAction = () => OnVideoCompleted(0);
            PluginManager.ads.ShowVideoAd();
		}
		else 
		{
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(
				GUI2D.ePopup.Ok,
				Localization.Localize("POPUP_novideoad")));
		}
		btn_doubleCash.gameObject.SetActive(false);
	}
	
	IEnumerator OnButtonFacebookIE()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(
					GUI2D.ePopup.Ok,
					Localization.Localize("POPUP_checkinternet")));
		else{
			// The flag is set before paying, so the 3000 cash is granted once. Later taps with a
			// network only hide the button.
			if(User.IsFacebookLiked == false)
			{
				User.IsFacebookLiked = true;
				User.EarnCash(3*1000);
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			
				Game.Instance.OpenFacebookPage();
			}
			
			btn_facebook.gameObject.SetActive(false);
		}	
	}
	
	void SendUpgradeAnalytics()
	{
		//Analytics Send
		BikeData data = BikeDatas.GetBikeDataByID((eBike)User.SelectedBike);
		Dictionary<string, string> dicAnalytics = new Dictionary<string, string>();
		
		// The values go out as strings: the bike name plus the three upgrade levels, tagged with
		// this screen.
		dicAnalytics.Add("Bike", data.Name);
		dicAnalytics.Add("Speed", User.GetBikeLevel(data.BikeType, eUpgrade.speed).ToString());
		dicAnalytics.Add("Handling", User.GetBikeLevel(data.BikeType, eUpgrade.handling).ToString());
		dicAnalytics.Add("Brake", User.GetBikeLevel(data.BikeType, eUpgrade.brake).ToString());
		dicAnalytics.Add("Screen", "Results");
		
		PluginManager.analytics.TrackEvent(eEvent.UpgradeBike, dicAnalytics, false);
	}
	
	IEnumerator OnButtonBuyUpgradeSpeedIE()
	{
		GUI2D.Instance.PlayFX_YellowButtonShine(bikeUpgradeGUI.btn_upgradeBike_Speed);
		// Requests the next level (current plus one) for the selected bike. A false result leads
		// to the not-enough-money prompt instead.
		bool success = User.PurchaseUpgrade(
			(eBike)User.SelectedBike, 
			User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed)+1, 
			eUpgrade.speed);	
		
		if(success)
		{
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			PluginManager.social.ReportAchievement(eAchievement.UpgradeBike, 100);
			// The max achievement is reported only when speed, handling and brake are all at level
			// 4.
			if(User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed) == 4
			&& User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.handling) == 4
			&& User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.brake) == 4)
			{
				PluginManager.social.ReportAchievement(eAchievement.UpgradeBikeMax, 100);
			}
			
			// Analytics 
			SendUpgradeAnalytics();
			
			RefreshGUI();
		} else {
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowYesNoGUI(
				Localization.Localize("POPUP_not_enough_money"),
				Localization.Localize("BUTTON_yes"),
				Localization.Localize("BUTTON_no"),
			()=>	{GUI2D.Instance.CloseGUI(this); 
					GUI2D.Instance.OpenGUI(GUI2D.eID.shop, GUI2D.eID.garage, GUI2D.eID.none);}, 
			null));	
		}
	}
	
	IEnumerator OnButtonBuyUpgradeHandlingIE()
	{
		GUI2D.Instance.PlayFX_YellowButtonShine(bikeUpgradeGUI.btn_upgradeBike_Handling);
		// Same flow as the speed upgrade, applied to handling.
		bool success = User.PurchaseUpgrade(
			(eBike)User.SelectedBike, 
			User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.handling)+1, 
			eUpgrade.handling);	
		
		if(success)
		{
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			PluginManager.social.ReportAchievement(eAchievement.UpgradeBike, 100);
			if(User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed) == 4
			&& User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.handling) == 4
			&& User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.brake) == 4)
			{
				PluginManager.social.ReportAchievement(eAchievement.UpgradeBikeMax, 100);
			}
			
			// Analytics 
			SendUpgradeAnalytics();

			RefreshGUI();
		} else {
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowYesNoGUI(
				Localization.Localize("POPUP_not_enough_money"),
				Localization.Localize("BUTTON_yes"),
				Localization.Localize("BUTTON_no"),
			()=>	{GUI2D.Instance.CloseGUI(this); 
					GUI2D.Instance.OpenGUI(GUI2D.eID.shop, GUI2D.eID.garage, GUI2D.eID.none);},
			null));	
		}
	}
	
	IEnumerator OnButtonBuyUpgradeFuelIE()
	{
		GUI2D.Instance.PlayFX_YellowButtonShine(bikeUpgradeGUI.btn_upgradeBike_Fuel);
		// This button buys the brake level, the same stat that the analytics and the max check
		// report as Brake.
		bool success = User.PurchaseUpgrade(
			(eBike)User.SelectedBike, 
			User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.brake)+1, 
			eUpgrade.brake);
		
		if(success)
		{
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			PluginManager.social.ReportAchievement(eAchievement.UpgradeBike, 100);
			if(User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed) == 4
			&& User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.handling) == 4
			&& User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.brake) == 4)
			{
				PluginManager.social.ReportAchievement(eAchievement.UpgradeBikeMax, 100);
			}
			// Analytics 
			SendUpgradeAnalytics();
			RefreshGUI();
		} else {
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowYesNoGUI(
				Localization.Localize("POPUP_not_enough_money"),
				Localization.Localize("BUTTON_yes"),
				Localization.Localize("BUTTON_no"),
			()=>	{GUI2D.Instance.CloseGUI(this); 
					GUI2D.Instance.OpenGUI(GUI2D.eID.shop, GUI2D.eID.garage, GUI2D.eID.none);},
			null));	
		}
	}
	
	private void OnVideoCompleted(int i)
    {
        // track with analytics
        Dictionary<string, string> dicAnalytics = new Dictionary<string, string>();
        PluginManager.analytics.TrackEvent(eEvent.VideoWatched_DoubleCash, dicAnalytics, false);

        // reward with cash
        User.EarnCash(cash);

        cash *= 2;
        GameLogic.Instance.resultData.cash *= 2;
        txt_cash.SetText("$" + Util.FormatCash(cash));
        // Because the flag is static, later Init calls hide the video button and draw the cash
        // times two.
        isCashDoubled = true;
    }
		
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
