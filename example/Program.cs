// The host's part that Unity plays for these scripts: the scenes as Unity would load them, the frame loop,
// the physics' trigger messages and what a player taps and tilts. Everything else is the game's own code.
using System;
using System.Collections.Generic;
using System.Globalization;
using EZCameraShake;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds each scene by instantiating prefabs loaded by name, and runs a frame by first turning box
/// overlaps with the bike into trigger messages and then stepping the host.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Scene 1 is the main menu and scene 2 the riding level, which Program.Main loads.
	/// </summary>
	public static void Register()
	{
		UnityHost.RegisterScene(1, MainMenu);
		UnityHost.RegisterScene(2, Level);
	}

	static void MainMenu()
	{
		Spawn<Game>("Game");
		Spawn<PluginManager>("PluginManager");
		Spawn<SoundManager>("SoundManager");
		Spawn<GUI2D>("GUI2D");
	}

	static void Level()
	{
		MainMenu();
		Transform rig = new GameObject("CameraRig").transform;
		Spawn<CameraShaker>("CameraShaker").transform.parent = rig;
		BikeCamera cam = Spawn<BikeCamera>("MainCamera");
		cam.tag = "MainCamera";
		cam.transform.parent = CameraShaker.Instance.transform;
		Spawn<GameLogic>("GameLogic");
		Spawn<RoadGenerator>("RoadGenerator");
		Spawn<CarGenerator>("CarGenerator");
		// The flag is set after Instantiate but before the first frame, when CarGenerator.Start
		// reads it to choose its lanes.
		Spawn<CarGenerator>("CarGeneratorOncoming").isOncoming = true;
		Spawn<BarrierGenerator>("BarrierGenerator");
		// The box is 0.8 wide, 1.5 high and 2 long, with its center raised by half its height so
		// its base sits at the bike's origin.
		BoxCollider body = Spawn<BikeController>("BikeController").gameObject.AddComponent<BoxCollider>();
		body.size = new Vector3(0.8f, 1.5f, 2);
		body.center = new Vector3(0, 0.75f, 0);
	}

	/// <summary>
	/// Loads the prefab component by resource name and returns the component of the new copy.
	/// </summary>
	static T Spawn<T>(string name) where T : MonoBehaviour
	{
		return Object.Instantiate(Resources.Load<T>(name));
	}

	/// <summary>
	/// Holds the colliders that overlapped the bike on the previous frame, so each overlap yields
	/// one Enter when it starts and one Exit when it ends.
	/// </summary>
	static HashSet<Collider> touching = new HashSet<Collider>();

	public static void Frame(float dt = 1f / 60f)
	{
		if (BikeController.Instance != null)
		{
			Collider bike = BikeController.Instance.GetComponent<Collider>();
			// Destroyed or inactive colliders are dropped without an Exit, so a reactivated car
			// gets a fresh Enter.
			touching.RemoveWhere(c => c == null || !c.gameObject.activeInHierarchy);
			foreach (Collider other in Object.FindObjectsOfType(typeof(Collider)))
			{
				if (other == bike)
					continue;
				// This is a plain box test, so isTrigger plays no part: a car body and a near-miss
				// box both reach the bike as OnTriggerEnter.
				bool meets = other.bounds.Intersects(bike.bounds);
				// Add and Remove return false when nothing changes, which keeps repeat messages
				// out.
				if (meets && touching.Add(other))
					bike.SendMessage("OnTriggerEnter", other);
				else if (!meets && touching.Remove(other))
					bike.SendMessage("OnTriggerExit", other);
			}
		}
		UnityHost.Step(dt);
	}
}

public static class Program
{
	public static void Main(string[] args)
	{
		// An argument that does not parse throws a FormatException, and the default ride is 30 s.
		float ride = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 30;
		Scenes.Register();
		Application.LoadLevel(2);

		int second = -1;
		// The loop stops at the results screen or after ride + 120 s of real time, which is 150 s
		// by default.
		while (Time.realtimeSinceStartup < ride + 120)
		{
			HUD hud = GUI2D.Instance.GetHUD();
			if (hud != null)
			{
				// When Tilt is not chosen the tilt option is tapped first, and on a later pass the
				// confirm button is tapped.
				if (hud.hudState == HUD.eState.controlSelect)
					GUI2D.Instance.tappedObject = User.ControlType == eControlType.Tilt ? hud.btn_selectControl : hud.btn_controlTilt;
				else if (hud.hudState == HUD.eState.tutorialBrake)
					GUI2D.Instance.tappedObject = hud.btnTutorialBrakeOk;
				else if (hud.hudState == HUD.eState.tutorialWheelie)
					GUI2D.Instance.tappedObject = hud.btnTutorialWheelieOk;

				// Prints one line per whole second of play. Starting at -1 lets second 0 print.
				if (hud.hudState == HUD.eState.play && (int)Time.time != second)
				{
					second = (int)Time.time;
					Console.WriteLine("{0,3}s  {1,-4} distance {2,-8} score {3,-8} combo {4,-4} multiplier {5,-4} {6}", second, hud.txt_counter.gameObject.activeSelf ? hud.txt_counter.text : "",
						hud.txt_distance.text, hud.txt_score.text, hud.txt_comboMul.text, hud.txt_scoreMul.text, hud.txt_scoreParams.text.Replace("\n", " "));
				}
			}

			ResultsGUI results = Object.FindObjectOfType<ResultsGUI>();
			if (results != null && results.isShown)
			{
				Console.WriteLine("Results: score {0}, distance {1}, cash {2}{3}{4}; player's cash ${5}", results.txt_score.text, results.txt_distance.text, results.txt_cash.text,
					results.go_best_score.activeSelf ? ", best score" : "", results.go_best_distance.activeSelf ? ", best distance" : "", Util.FormatCash(User.Cash));
				return;
			}

			// The tilt stays neutral until ride seconds have passed, then holds a steady sideways
			// x of 0.2.
			Input.acceleration = new Vector3(Time.time < ride ? 0 : 0.2f, 0, 0);
			Scenes.Frame();
		}
		// Reached only when no results screen appeared in time.
		Console.WriteLine("No results screen after {0} s", ride + 120);
	}
}
