using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HUD : GUI_Base 
{		
	public enum eState { none, play, reviveForVideo, reviveForCash, controlSelect, tutorialBrake, tutorialWheelie }

	[Header("HUD ELEMENTS")]
	[Space(20)]
	public Transform btnPause;
	public Transform btnTurnLeft;
	public Transform btnTurnRight;
	public Transform btnBrake;
	public Transform btnNitro;


	[Space(10)]
	public TextMesh txt_score;
	public TextMesh txt_distance;
	public TextMesh txt_scoreMul;
	public TextMesh txt_scoreParams;
	public TextMesh txt_comboMul;
	public TextMesh txt_counter;

	[Space(10)]
	public MeshRenderer[] rend_inputIcons;

	[Space(10)]
	public GameObject[] goLightsOff;
	public GameObject[] goLightsOn;

	[Space(10)]
	public Progressbar pb_comboTime;
	
	[Space(10)]
	public GameObject goScore;
	public GameObject goCombo;

	[Space(10)]
	public GameObject goHUD;

	[Header("VIDEO REVIVE ELEMENTS")]
	[Space(20)]
	public GameObject goReviveForVideo;
	public Transform btnReviveVideo;
	public MeshRenderer rend_reviveVideo;
	public Transform btnReviveBackgroundVideo;

	[Header("CASH REVIVE ELEMENTS")]
	public GameObject goReviveForCash;
	public Transform btnReviveCash;
	public MeshRenderer rend_reviveCash;
	public TextMesh txt_reviveCash;	
	public Transform btnReviveBackgroundCash;

	[Header("HELMET OVERLAY")]
	public MeshRenderer helmet;
	public MeshRenderer helmet_broken;

	[Header("MISSION COMPLETED")]
	public Transform trMissionCompleted;
	public TextMesh txtMissionCompletedTitle;

	[Header("CONTROL TYPES")]
	public Transform goControlTouchOneSide;
	public Transform goControlTouchTwoSides;
	public Transform goControlTilt;

	[Header("CONTROL SELECT")]
	public GameObject goControlSelect;
	public GameObject goControlSelected_Touch;
	public GameObject goControlSelected_Touch2;
	public GameObject goControlSelected_Tilt;
	public Transform btn_controlTouch;
	public Transform btn_controlTouch2;
	public Transform btn_controlTilt;
	public Transform btn_selectControl;

	[Header("MISSIONS")]
	public GameObject[] goMissionParams;
	public TextMesh[] txt_missionTitles;
	public TextMesh[] txt_missionValues;
	public GameObject[] goMissionCompleted;
	public GameObject[] goMissionFailed;
	public GameObject[] goMissionOncomingTraffic;
	public GameObject[] goMissionPoliceChase;
	public ParticleSystem[] psMissionCompleted;
	public Progressbar[] progressBars;

	[Header("TUTORIAL")]
	public GameObject goTutorialBrake;
	public GameObject goTutorialWheelie;
	public Transform btnTutorialBrakeOk;
	public Transform btnTutorialWheelieOk;
	public bool wasTutorial1, wasTutorial2;
	
	[Header("POLICE CHASE")]
	public GameObject goSiren;
	public Transform trPoliceRoadblockMessage;
	public MeshRenderer rendSirenLightRed;
	public MeshRenderer rendSirenLightBlue;
	public TextMesh txt_Star;
	public ParticleSystem ps_levelUp;
	private int c;

	/// <summary>
	/// Countdown seconds. Update shows 3, 2, 1, then "GO" as this runs down, and resets it to 4
	/// once it drops below zero.
	/// </summary>
	float counter = 4;
	string scoreParams = string.Empty;
	int lastComboMult = -1;
	float lastDistance = -1;
	float hideWheelieTime;
	float hideOnComingTrafficTime;
	float hideTopSpeedTime;
	float topSpeedTime = 0;
	bool isHighSpeed = false;
    int missionsInQueue = 0;
    float reviveT;
    int reviveBtnTappedState = 0;
	bool isCashRevive;

	string param_highSpeedStr = string.Empty;
	string param_wheelieStr = string.Empty;
	string param_onComingStr = string.Empty;
	string param_startsIn = string.Empty;
	bool isEscEnabled = true;
	/// <summary>
	/// Starts outside the enum's values until the first ShowHUD call.
	/// </summary>
	public eState hudState = (eState)(-1);

	public static bool needCounter = true;

	public void Init()
	{
		// A value of 0 makes the next Update hide the counter at once, so no countdown is shown.
		// The flag applies to this Init only and is re-armed straight away.
		if (needCounter == false)
			counter = 0;
		needCounter = true;

		txt_counter.gameObject.SetActive(false);

		RefreshControls();

		wasTutorial1 = PlayerPrefs.GetInt("TUT1", 0) == 1;
		wasTutorial2 = PlayerPrefs.GetInt("TUT2", 0) == 1;

		// On the very first play, time is frozen and the control picker is shown.
		// OnButtonControlSelect undoes the freeze.
		if (User.PlayCount == 0)
		{
			Time.timeScale = 0;
			BikeController.Instance.Pause(true);
			ShowHUD(eState.controlSelect);
			goControlSelected_Tilt.SetActive (User.ControlType == eControlType.Tilt);
			goControlSelected_Touch.SetActive(User.ControlType == eControlType.TouchOneSide);
			goControlSelected_Touch2.SetActive (User.ControlType == eControlType.TouchTwoSides);
		}
		else
		{
			ShowHUD(eState.play);
		}

		GUI2D.Instance.StartCoroutine(FlashInputButtons());

		// The overlay is hidden without a helmet, or when the camera is already in helmet mode.
		if (User.Helmet == false || User.CameraMode == (int)CameraController.eCameraMode.Helmet)
		{
			helmet.gameObject.SetActive(false);
			helmet_broken.gameObject.SetActive(false);
		}

		helmet.transform.localScale = new Vector3(Game.GetScreenWidth(), Game.GetScreenHeight(), 1);
		helmet_broken.transform.localScale = new Vector3(Game.GetScreenWidth(), Game.GetScreenHeight(), 1);

		goSiren.SetActive(false);
		trPoliceRoadblockMessage.gameObject.SetActive(false);
	}
	
	public IEnumerator Show()
	{
		gameObject.SetActive(false);
		transform.position = Vector3.down * 10000;

		OnEscapePressed = OnButtonPauseIE;

		param_highSpeedStr = Localization.Localize("HUD_param_highspeed");
		param_wheelieStr = Localization.Localize("HUD_param_wheelie");
		param_onComingStr = Localization.Localize("HUD_param_oncoming");
		param_startsIn = Localization.Localize("HUD_param_startsin");

		// Missions fill these slots by index, so a level must not have more missions than the slot
		// arrays hold.
		goMissionParams[0].SetActive(false);
		goMissionParams[1].SetActive(false);
		goMissionParams[2].SetActive(false);

		MissionSystem.Level level = MissionSystem.GetActualLevel();
		for (int i = 0; i < level.missions.Count; i++)
		{
			goMissionParams[i].gameObject.SetActive(true);
			txt_missionTitles[i].SetText(level.missions[i].ToStringShortName());
		}

		yield return GUI2D.Instance.StartCoroutine(base.Show());
	}

	protected override bool IsEscEnabled()
	{
		return isShown && isEscEnabled;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void Update()
	{
		base.Update();

		// Each tutorial fires once per install. The flag is saved in PlayerPrefs before play
		// resumes, so it never shows again.
		if (wasTutorial1 == false && User.MissionLevel <= 1)
		{
			if (BikeController.Instance.transform.position.z > 300)
			{
				ShowHUD(eState.tutorialBrake);
				BikeController.Instance.Pause(true);
				PlayerPrefs.SetInt("TUT1", 1);
				wasTutorial1 = true;
			}
		}

		if (wasTutorial2 == false && User.MissionLevel == 2)
		{
			if (BikeController.Instance.transform.position.z > 0)
			{
				ShowHUD(eState.tutorialWheelie);
				BikeController.Instance.Pause(true);
				PlayerPrefs.SetInt("TUT2", 1);
				wasTutorial2 = true;
			}
		}

		// Taps are handled once per tap. Drive buttons below are polled every frame while a finger
		// rests on them, which keeps their flags set.
		if (GUI2D.Instance.tappedObject != null)
		{
            if (GUI2D.Instance.tappedObject == btnPause)
            {
                GUI2D.Instance.StartCoroutine(OnButtonPauseIE());
            }
            else if (GUI2D.Instance.tappedObject == btnReviveVideo)
            {
                OnButtonRevive(true);
            }
            else if (GUI2D.Instance.tappedObject == btnReviveCash)
            {
                OnButtonRevive(false);
            }
			else if (GUI2D.Instance.tappedObject == btnReviveBackgroundVideo)
			{
                OnButtonReviveBackground();
            }
			else if (GUI2D.Instance.tappedObject == btnReviveBackgroundCash)
			{
				OnButtonReviveBackground();
			}
			else if (GUI2D.Instance.tappedObject == btn_controlTilt)
			{
				OnButtonControl(eControlType.Tilt);
			}
			else if (GUI2D.Instance.tappedObject == btn_controlTouch)
			{
				OnButtonControl(eControlType.TouchOneSide);
			}
			else if (GUI2D.Instance.tappedObject == btn_controlTouch2)
			{
				OnButtonControl(eControlType.TouchTwoSides);
			}
			else if (GUI2D.Instance.tappedObject == btn_selectControl)
			{
				OnButtonControlSelect();
			}
			else if (GUI2D.Instance.tappedObject == btnTutorialBrakeOk || GUI2D.Instance.tappedObject == btnTutorialWheelieOk)
			{
				OnButtonTutorial();
			}
		}

		for (int i = 0; i < Input.touchCount; i++)
		{
			// A zero direction turns the raycast into a point test at the touch position.
			RaycastHit2D hit = Physics2D.Raycast(GUI2D.Instance.GetComponent<Camera>().ScreenToWorldPoint(Input.touches[i].position), Vector2.zero);
			if (hit.transform != null)
			{
				if (hit.transform == btnTurnLeft)
				{
					OnButtonTurnLeft();
				}
				else if (hit.transform == btnTurnRight)
				{
					OnButtonTurnRight();
				}
				else if (hit.transform == btnBrake)
				{
					OnButtonBrake();
				}
				else if (hit.transform == btnNitro)
				{
					OnButtonNitro();
				}
			}
		}


		RefreshMissions();
		
		if (txt_counter.gameObject.activeSelf == true)
		{
			counter -= Time.deltaTime;
			if (counter < 0)
			{
				txt_counter.gameObject.SetActive(false);
				counter = 4;
			}

			float scale = 1;

			// Scale is 1 - 0.15 * digit: "3" shows at 0.55, "2" at 0.7 and "1" at 0.85.
			if (counter >= 1)
			{
				scale = 1 - (int)counter * 0.15f;
				Color color = txt_counter.color;
				color.a = 1;
				txt_counter.color = color;
				txt_counter.SetText(((int)counter).ToString());
			}
			else
			{
				// "GO" fades from alpha 1 at counter 1 to 0 at counter 0.5, while scale grows from
				// 1 to 2.1. Below 0.5 it is invisible until hidden.
				float a = Mathf.Clamp01((counter - 0.5f) / 0.5f);
				Color color = txt_counter.color;
				scale = 1 + (1 - a) * 1.1f;
				color.a = a;
				txt_counter.color = color;
				txt_counter.SetText(string.Empty);
				txt_counter.SetText("GO");
			}

			txt_counter.transform.localScale = new Vector3(scale, scale, scale);
		}
	}

	public void UpdateStar(int star)
	{
		// The star level is zero-based; the display is one-based.
		txt_Star.SetText((star + 1).ToString());
		ps_levelUp.Play();
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Pursuit_Level_01);
	}

	void OnButtonControl(eControlType type)
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		User.ControlType = type;
		Dictionary<string, string> d = new Dictionary<string, string>();
		d.Add("Mode", User.ControlType.ToString());
		PluginManager.analytics.TrackEvent(eEvent.ControlModeChanged, d);

		goControlSelected_Tilt.SetActive (User.ControlType == eControlType.Tilt);
		goControlSelected_Touch.SetActive(User.ControlType == eControlType.TouchOneSide);
		goControlSelected_Touch2.SetActive (User.ControlType == eControlType.TouchTwoSides);
	}

	void OnButtonControlSelect()
	{
		Time.timeScale = 1;
		BikeController.Instance.Pause(false);
		ShowHUD(eState.play);

		RefreshControls();
	}

	void OnButtonTutorial()
	{
		Time.timeScale = 1;
		BikeController.Instance.Pause(false);
		ShowHUD(eState.play);
		// ShowHUD(play) just re-enabled the counter. A negative value makes the next Update hide
		// it, so no countdown follows a tutorial.
		counter = -1;
	}

	void RefreshMissions()
	{
		MissionSystem.Level level = MissionSystem.GetActualLevel();

		for (int i = 0; i < level.missions.Count; i++)
		{
			bool failedMission = false;
			// A mission fails when its time limit is passed, or when a one-match mission goes
			// beyond its max distance unfinished.
			if (MissionSystem.IsMissionFinished(i) == false && level.missions[i].timeLimit > 0 && MissionSystem.ingameParams.time > level.missions[i].timeLimit)
			{
				failedMission = true;
			}

			if (MissionSystem.IsMissionFinished(i) == false && level.missions[i].maxDistance > 0 && MissionSystem.ingameParams.distance > level.missions[i].maxDistance && level.missions[i].isOneMatch)
			{
				failedMission = true;
			}

			if (MissionSystem.IsMissionFinished(i) || failedMission)
			{
				goMissionCompleted[i].SetActive(failedMission == false);
				goMissionFailed[i].SetActive(failedMission);
				goMissionOncomingTraffic[i].SetActive(false);
				goMissionPoliceChase[i].SetActive(false);
				txt_missionTitles[i].gameObject.SetActive(false);
				txt_missionValues[i].gameObject.SetActive(false);
				progressBars[i].gameObject.SetActive(false);
			}
			else
			{
				goMissionCompleted[i].SetActive(false);
				goMissionFailed[i].SetActive(false);
				goMissionOncomingTraffic[i].SetActive(level.missions[i].isOnlyOpposingLane);
				goMissionPoliceChase[i].SetActive(level.missions[i].isPoliceChase || level.missions[i].type == MissionSystem.Mission.eType.reachPoliceLevel);
				txt_missionTitles[i].gameObject.SetActive(true);
				txt_missionValues[i].gameObject.SetActive(true);

				// Before a distance window opens, the remaining distance is shown in km, e.g. min
				// 2500 at distance 1000 gives 1.5.
				if (level.missions[i].maxDistance > 0 && level.missions[i].minDistance > MissionSystem.ingameParams.distance)
				{
					txt_missionValues[i].SetText(string.Format(param_startsIn, Util.FormatFloat((level.missions[i].minDistance - MissionSystem.ingameParams.distance) / 1000)));
				}
				else
				{
					txt_missionValues[i].SetText(MissionSystem.ToStringParamProgress(i));
				}

				if (level.missions[i].maxDistance > 0)
				{
					progressBars[i].gameObject.SetActive(MissionSystem.ingameParams.distance > level.missions[i].minDistance);
				}

				// A time limit of -1 with no distance window means no bar. A time bar shows the
				// time left, e.g. 30 s of 60 gives 0.5. A distance bar shows the distance left in
				// the window, e.g. min 1000, max 3000 at 2000 gives 0.5.
				if (level.missions[i].timeLimit == -1 && level.missions[i].maxDistance <= 0)
				{
					progressBars[i].gameObject.SetActive(false);
				}
				else if (level.missions[i].timeLimit > 0)
				{
					progressBars[i].SetProgress(1 - Mathf.Clamp01(MissionSystem.ingameParams.time / level.missions[i].timeLimit));
				}
				else
				{
					progressBars[i].SetProgress(1 - Mathf.Clamp01((MissionSystem.ingameParams.distance - level.missions[i].minDistance) / (level.missions[i].maxDistance - level.missions[i].minDistance)));
				}
			}
		}
	}

	void RefreshControls()
	{
		// The two-side layout is the fallback when the control type matches no case.
		Transform controlGo = goControlTouchTwoSides;
		
		switch (User.ControlType)
		{
			case eControlType.TouchOneSide:
				controlGo = goControlTouchOneSide;
				break;
			case eControlType.TouchTwoSides:
				controlGo = goControlTouchTwoSides;
				break;
			case eControlType.Tilt:
				controlGo = goControlTilt;
				break;
		}

		btnTurnLeft.gameObject.SetActive(false);
		// A button is shown only if the chosen layout has a child of that name, and it takes that
		// child's position. The "Wheelie" child places the nitro button.
		if (controlGo.FindChild("TurnLeft") != null)
		{
			btnTurnLeft.gameObject.SetActive(true);
			btnTurnLeft.transform.position = controlGo.FindChild("TurnLeft").transform.position;
		}

		btnTurnRight.gameObject.SetActive(false);
		if (controlGo.FindChild("TurnRight") != null)
		{
			btnTurnRight.gameObject.SetActive(true);
			btnTurnRight.transform.position = controlGo.FindChild("TurnRight").transform.position;
		}

		btnBrake.gameObject.SetActive(false);
		if (controlGo.FindChild("Brake") != null)
		{
			btnBrake.gameObject.SetActive(true);
			btnBrake.transform.position = controlGo.FindChild("Brake").transform.position;
		}

		btnNitro.gameObject.SetActive(false);
		if (controlGo.FindChild("Wheelie") != null)
		{
			btnNitro.gameObject.SetActive(true);
			btnNitro.transform.position = controlGo.FindChild("Wheelie").transform.position;
		}
	}

	public void UpdateScores(int _score, int _distance, int _combo, int _comboMult, float _scoreMult, float _comboTimeT, float wheelieTime, float onComingTrafficTime, bool isPoliceChase)
	{
		txt_score.SetText(Util.FormatCash(_score), false);

		// The distance text is rebuilt only when the km value changes.
		if (lastDistance != _distance / 1000.0f)
		{
			lastDistance = _distance / 1000.0f;
			txt_distance.SetText(Util.FormatFloat(lastDistance) + " km", false);
		}

		txt_scoreMul.SetText("x" + Mathf.RoundToInt(_scoreMult), false);
		txt_comboMul.SetText("x" + _comboMult, false);
		pb_comboTime.SetProgress(_comboTimeT);

		scoreParams = string.Empty;
		if (isHighSpeed)
		{
			scoreParams += param_highSpeedStr + "\n";
		}
		if (wheelieTime > 0)
			scoreParams += param_wheelieStr + "\n";
		if (onComingTrafficTime > 0)
			scoreParams += param_onComingStr + "\n";
		txt_scoreParams.SetText(scoreParams, false);
		
		// The combo group is toggled only when the multiplier changes.
		if (lastComboMult != _comboMult)
		{
			lastComboMult = _comboMult;
			goCombo.SetActive(_comboMult > 0);
		}        

		if (goSiren.activeSelf != isPoliceChase)
		{
			goSiren.SetActive(isPoliceChase);			
		}

		if (isPoliceChase == true)
		{
			Color c = rendSirenLightRed.material.color;
			// Red alpha swings between 0 and 2 with a period of about 0.31 s (2π / 20). Blue takes
			// 1 minus that value, so the two lights run in opposite phase.
			c.a = Mathf.Max(Mathf.Sin(Time.time * 20) + 1, 0);
			rendSirenLightRed.material.color = c;
			Color c2 = rendSirenLightBlue.material.color;
			c2.a = 1 - c.a;
			rendSirenLightBlue.material.color = c2;
		}
	}

	public void UpdateSpeed(int _speed, int _maxspeed)
	{
		// "High speed" starts at 80 % of max, e.g. 160 for a max of 200. topSpeedTime counts only
		// while within 5 of max and resets otherwise.
		isHighSpeed = _speed >= _maxspeed * 0.8f;

		if (_speed >= _maxspeed - 5)
			topSpeedTime += Time.deltaTime;
		else
			topSpeedTime = 0;
	}

    public IEnumerator ShowMissionCompleted(MissionSystem.Mission mission)
    {
        // Only one banner plays at a time. No yield falls between this check and the increment, so
        // a second coroutine resumed in the same frame sees the count and waits.
        while (missionsInQueue > 0)
        {
            yield return 0;
        }

        missionsInQueue++;

        List<MissionSystem.Mission> missions = MissionSystem.GetActualLevel().missions;
        // The particle effect plays at the first mission slot with the same type.
        for (int i = 0; i < missions.Count; i++)
        {
            if (missions[i].type == mission.type)
            {
                psMissionCompleted[i].Play(true);
                break;
            }
        }

        txtMissionCompletedTitle.SetText(mission.ToString());
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Mission_Complete_01);

        float t = 0;
        Vector3 pos = trMissionCompleted.localPosition;
        // The banner slides from y 150 to 0 in about 0.5 s, holds for 5 s, then slides back out.
        while (t < 1)
        {
            t += Time.deltaTime * 2;
            pos.y = Mathf.Lerp(150, 0, t);
            trMissionCompleted.localPosition = pos;
            yield return 0;
        }

        yield return new WaitForSeconds(5);

        t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * 2;
            pos.y = Mathf.Lerp(0, 150, t);
            trMissionCompleted.localPosition = pos;
            yield return 0;
        }

        missionsInQueue--;
    }

	public IEnumerator ShowPoliceRoadblockMessage()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		float tt = 0;
		// The message blinks for 2 s and is visible while cos(tt * 10) is positive, about half of
		// each 0.63 s cycle.
		while (tt < 2)
		{
			tt += Time.deltaTime;
			trPoliceRoadblockMessage.gameObject.SetActive(Mathf.Cos(tt * 10) > 0);
			yield return 0;
		}
		trPoliceRoadblockMessage.gameObject.SetActive(false);
	}

	public void ShowHUD(eState n)
	{
		hudState = n;

		// Escape opens pause only during normal play.
		isEscEnabled = n == eState.play;

		if (goHUD != null)
		{
			goHUD.SetActive(n == eState.play);
		}

		if (goReviveForVideo != null)
		{
            goReviveForVideo.SetActive(n == eState.reviveForVideo);
        }

		if (goReviveForCash != null)
		{
            goReviveForCash.SetActive(n == eState.reviveForCash);
        }

		if (goControlSelect != null)
		{
			goControlSelect.SetActive(n == eState.controlSelect);
		}

		if (goTutorialBrake != null)
		{
			goTutorialBrake.SetActive(n == eState.tutorialBrake);
		}

		if (goTutorialWheelie != null)
		{
			goTutorialWheelie.SetActive(n == eState.tutorialWheelie);
		}

		txt_counter.gameObject.SetActive(n == eState.play);
		Debug.Log("---------------------- SHOW HUD - " + n);

		// This runs after every state change, so nitro stays hidden before mission level 2 even
		// when the layout places it.
		if (User.MissionLevel < 2)
		{
			btnNitro.gameObject.SetActive(false);
		}
    }

    public IEnumerator WaitForRevive()
    {
        // Revive is offered only from the fifth play on. Video is preferred, and cash is offered
        // only when the user can afford it.
        if (User.PlayCount < 5)
        {
            yield break;
        }

        if (PluginManager.ads.IsVideoAdAvailable())
        {
            ShowHUD(eState.reviveForVideo);
        }
        else if (User.Cash >= GameLogic.REVIVE_CASH_COST)
        {
            ShowHUD(eState.reviveForCash);
			txt_reviveCash.SetText("$" + Util.FormatCash(GameLogic.REVIVE_CASH_COST));
		}
        else
        {
            yield break;
        }

        // The offer lasts 4 s while _Alpha rises from 0 to 1. Each background tap takes 2 s off.
        reviveT = 4;

        while (reviveT > 0)
        {
            reviveT -= Time.deltaTime;
            if (rend_reviveVideo != null)
            {
                rend_reviveVideo.material.SetFloat("_Alpha", 1 - reviveT / 4);
            }
			if (rend_reviveCash != null)
			{
				rend_reviveCash.material.SetFloat("_Alpha", 1 - reviveT / 4);
			}
            yield return 0;
        }

        // With no revive, all panels are hidden when the window runs out.
        if (GameLogic.wasRevived == false)
        {
            ShowHUD(eState.none);
        }

        yield return new WaitForSeconds(0.2f);

        // This holds the caller while a revive tap is pending. OnVideoCompleted clears the flag.
        while (reviveBtnTappedState > 0)
        {
            yield return 0;
        }
    }

	IEnumerator FlashInputButtons()
	{
		Color color = Color.white;
		color.a = 0.75f;
		// Icons fade from 0.75 to 0.45 alpha at 0.05 per second, which takes about 6 s. The fade
		// stops early if any renderer or material is missing.
		while (color.a > 0.45f)
		{
			color.a -= Time.deltaTime * 0.05f;

			foreach (MeshRenderer rend in rend_inputIcons)
			{
                if (rend == null || rend.material == null)
                {
                    yield break;
                }
				rend.material.color = color;
			}

			yield return 0;
		}
	}

	IEnumerator OnButtonPauseIE()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		BikeController.Instance.Pause(true);

		GUI2D.Instance.CloseGUI(this);
		GUI2D.Instance.OpenGUI(GUI2D.eID.pause, GUI2D.eID.garage, GUI2D.eID.hud);

		yield break;       
	}

	void OnButtonTurnLeft()
	{
		BikeController.Instance.turnLeft = true;
		BikeController.Instance.turning = 1;
	}

	void OnButtonTurnRight()
	{
		BikeController.Instance.turnRight = true;
		BikeController.Instance.turning = 1;
	}

	void OnButtonBrake()
	{
		// Input is ignored while BikeController.Instance.counter is 1 or more.
		if (BikeController.Instance.counter < 1)
			BikeController.Instance.brake = true;
	}

	void OnButtonNitro()
	{
		if (BikeController.Instance.counter < 1)
			BikeController.Instance.nitro = true;
	}

    void OnButtonRevive(bool forVideo)
    {        
        // A state of 1 keeps WaitForRevive waiting, and a zero reviveT ends its countdown on the
        // next frame.
        reviveBtnTappedState = 1;
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
        reviveT = 0;
        ShowHUD(eState.play);

        if (forVideo && PluginManager.ads.IsVideoAdAvailable())
        {   
            // For video, OnVideoCompleted runs through Game.LastVideoAction instead of directly.
            Game.LastVideoAction = () =>
                {
                    OnVideoCompleted(0);
                };
            isCashRevive = false;
			PluginManager.ads.ShowVideoAd();
		}
		else
		{
			User.ReviveForCash();

			isCashRevive = true;
            OnVideoCompleted(0);
        }
    }

    void OnButtonReviveBackground()
    {        
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
        reviveT -= 2;
    }

    public void OnVideoCompleted(int i)
    {
		Dictionary<string, string> d = new Dictionary<string, string>();
		d.Add("Type", isCashRevive ? "Cash" : "Video");
		PluginManager.analytics.TrackEvent(eEvent.Revive, d);

		// Clearing this state releases WaitForRevive. wasRevived keeps it from hiding the HUD
		// after the countdown.
		reviveBtnTappedState = 0;
        GameLogic.Instance.Revive();

        GameLogic.wasRevived = true;
        BikeController.Instance.Restart(false);

        SoundManager.Instance.PlayMusic(false);
        SoundManager.Instance.PlayAmbient((RoadGenerator.Instance.levelData.LevelType == eLevel.TropicalStorm) ?
            SoundManager.eAmbientType.Rainstorm : SoundManager.eAmbientType.EngineLoop);

        ShowHUD(eState.play);
    }
}
