/*
 * Acts as the GUI root on its camera: each frame new touches and left clicks become a 2D point
 * raycast whose hit Transform stays in tappedObject until LateUpdate clears it, so waiting
 * coroutines see a tap for one frame only. Screens are loaded from Resources, tracked in openGUIs
 * and linked by back and next IDs that the navigation handlers follow. The popup, yes/no and
 * new-bike coroutines show a prebuilt panel and poll tappedObject until their button is hit.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
public class GUI2D : MonoBehaviour 
{
	/// <summary>
	/// Apart from hud, results and mission_results, OpenGUI loads the prefab whose Resources path
	/// is the entry's name, so renaming an entry changes which prefab loads.
	/// </summary>
	public enum eID
	{
		none,
		hud,
		pause,
		garage,
		shop,
		results,
		mission_results,
		newversioninfo,
		startBikeSelect
	}

	public enum ePopup
	{
		Ok
	}

	public static GUI2D Instance = null;

	[Header("TOP BAR")]
	public TopBarGUI topBarGUI;

	[Header("POPUP")]
	public GameObject goPopup;
	public TextMesh txt_popup;
	public Transform btn_popupOk;

	[Header("YES NO")]
	public GameObject goYesNo;
	public TextMesh txt_yesNo;
	public TextMesh txt_yes;
	public TextMesh txt_no;
	public Transform btn_yes;
	public Transform btn_no;

	[Header("NEW BIKE")]
	public GameObject goNewBike;
	public TextMesh txt_newBikeName;
	public TextMesh txt_newBike;
	public Transform btn_newBikeOk;

	[Header("FX")]
	public ParticleSystem ps_yellowButtonShine;

	[NonSerialized]
	public Transform tappedObject;
	[NonSerialized]
	public GUI_Base buyPremiumGUI;

	List<GUI_Base> openGUIs = new List<GUI_Base>();
	Camera cam;

	void Awake()
	{
		Instance = this;
		cam = GetComponent<Camera>();

		goPopup.SetActive(false);
		goYesNo.SetActive(false);
		goNewBike.SetActive(false);
	}

	void OnDestroy()
	{
		Instance = null;
	}

	void Update()
	{
		// Several taps in one frame each raycast; the last one that hits wins, and the mouse is
		// checked after the touches.
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (Input.touches[i].phase == TouchPhase.Began)
				Tap(Input.touches[i].position);
		}

		if (Input.GetMouseButtonDown(0))
			Tap(Input.mousePosition);
	}

	void LateUpdate()
	{
		tappedObject = null;
	}

	void Tap(Vector3 screenPosition)
	{
		// A zero direction makes this a point query at the world position under the tap; a miss
		// leaves tappedObject as it was.
		RaycastHit2D hit = Physics2D.Raycast(cam.ScreenToWorldPoint(screenPosition), Vector2.zero);
		if (hit.transform != null)
			tappedObject = hit.transform;
	}

	public void OpenGUI(eID id, eID back, eID next)
	{
		if (id == eID.hud)
		{
			HUD hud = Instantiate(Resources.Load<HUD>("HUD"));
			AddGUI(hud, back, next);
			// StartCoroutine runs Show up to its first yield before Init is called.
			StartCoroutine(hud.Show());
			hud.Init();
		}
		else if (id == eID.results || id == eID.mission_results)
		{
			ResultsGUI results = Instantiate(Resources.Load<ResultsGUI>("ResultsGUI"));
			AddGUI(results, back, next);
			StartCoroutine(results.Show());
			results.Init();
		}
		else
		{
			GUI_Base gui = Instantiate(Resources.Load<GUI_Base>(id.ToString()));
			AddGUI(gui, back, next);
			StartCoroutine(gui.Show());
		}
	}

	void AddGUI(GUI_Base gui, eID back, eID next)
	{
		gui.transform.parent = transform;
		gui.backID = back;
		gui.nextID = next;
		openGUIs.Add(gui);
	}

	public void CloseGUI(GUI_Base gui)
	{
		openGUIs.Remove(gui);
		Destroy(gui.gameObject);
	}

	public IEnumerator CloseAll(bool withTopBar)
	{
		while (openGUIs.Count > 0)
		{
			CloseGUI(openGUIs[0]);
		}

		if (withTopBar)
			HideTopBarGUI();

		// The screens are already closed here; the yield only lets callers wait one frame.
		yield return 0;
	}

	public HUD GetHUD()
	{
		foreach (GUI_Base gui in openGUIs)
		{
			if (gui is HUD)
				return (HUD)gui;
		}
		return null;
	}

	public HUD Hud
	{
		get { return GetHUD(); }
	}

	public void HandleNavigationBack(GUI_Base gui)
	{
		CloseGUI(gui);

		// CloseGUI has already destroyed the screen, but its backID field is still read; the
		// screen opened gets no back or next target.
		if (gui.backID != eID.none)
			OpenGUI(gui.backID, eID.none, eID.none);
	}

	public void HandleNavigationNext(GUI_Base gui)
	{
		CloseGUI(gui);

		// With no next target the current scene is reloaded instead.
		if (gui.nextID == eID.none)
			Application.LoadLevel(Application.loadedLevel);
		else
			OpenGUI(gui.nextID, eID.none, eID.none);
	}

	public void HideTopBarGUI()
	{
		topBarGUI.gameObject.SetActive(false);
	}

	public void PlayFX_YellowButtonShine(Transform button)
	{
		ps_yellowButtonShine.transform.position = button.position;
		ps_yellowButtonShine.Play();
	}

	public IEnumerator ShowPopupGUI(ePopup type, string text)
	{
		goPopup.SetActive(true);
		txt_popup.SetText(text);

		// Coroutines resume after Update and before LateUpdate, so a tap set this frame is seen
		// here.
		while (tappedObject != btn_popupOk)
		{
			yield return 0;
		}

		goPopup.SetActive(false);
	}

	public IEnumerator ShowYesNoGUI(string text, string yes, string no, Action onYes, Action onNo)
	{
		goYesNo.SetActive(true);
		txt_yesNo.SetText(text);
		txt_yes.SetText(yes);
		txt_no.SetText(no);

		while (tappedObject != btn_yes && tappedObject != btn_no)
		{
			yield return 0;
		}

		// The choice is read before the panel is hidden and before either callback runs; a null
		// callback is skipped.
		bool isYes = tappedObject == btn_yes;
		goYesNo.SetActive(false);

		if (isYes)
		{
			if (onYes != null)
				onYes();
		}
		else if (onNo != null)
		{
			onNo();
		}
	}

	public IEnumerator ShowNewBikeGUI(eBike bike, string text)
	{
		goNewBike.SetActive(true);
		txt_newBikeName.SetText(BikeDatas.GetBikeDataByID(bike).Name);
		txt_newBike.SetText(text);

		while (tappedObject != btn_newBikeOk)
		{
			yield return 0;
		}

		goNewBike.SetActive(false);
	}
}
