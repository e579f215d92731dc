/*
 * Runs the player bike in an endless road run. Each frame it reads steering, nitro and brake
 * flags, moves the bike along x and z, animates the bike and camera, sets engine pitch and mixer
 * snapshots, and reports distance to the road, barrier and car generators and to GameLogic. The
 * input flags can be set from outside or by tilt; UpdateControl uses them and then clears them
 * every frame. When z passes ResetDistance, the bike and all spawned content are shifted back
 * together, and PlusDistance adds up the offset. Traffic hits and leaving the road end the run
 * through GameLogic.OnDie, except for slow hits from behind.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;

public class BikeController : MonoBehaviour
{
		/// <summary>
		/// Assigned in Awake and cleared in OnDestroy, so it refers to the last controller that
		/// woke.
		/// </summary>
		public static BikeController Instance;
		/// <summary>
		/// Steering strength from 0 to 1, set by the control methods; it lowers the target speed
		/// and scales the lean in AnimateBike.
		/// </summary>
		public float turning = 1.0f;
		private CarGenerator[] carGenerators;
		bool isPaused, isDied;
		bool isNitro;
		public bool turnRight;
		public bool turnLeft;
		public bool nitro;
		public bool brake;
		public bool outoffuel;
		bool isDiedOnce;
		/// <summary>
		/// Lateral speed from the bike's Handling at its upgrade level; MoveBike multiplies it by
		/// the lean (animBlend).
		/// </summary>
		float steering = 1.0f;
		[HideInInspector]
		public float maxSpeed = 10;
		/// <summary>
		/// The run ends once |x| reaches half of this, 9.25.
		/// </summary>
		float roadWidth = 18.5f;
		private ICockPit cockPit;
		private Bike bike;
		public float currentSpeed;
		private float acceleration;
		private float braking;
		private Vector3 camCurrentPos, camCurrentRot;
		private Vector3 camStartPos, camStartRot;
		private float animBlend, wheelyBlend, camMaxX;
		private float animSpeed = 5f;
		private float startPoliceVal = 0.75f, snapshotTransTime = 0.3f;
		private float pitchDecreaseTransmission = 0.2f;

		public ParticleSystem speedFx;

		public AudioMixer audioMixer;
		private AudioSource audio_EngineLoop;
		private AudioMixerSnapshot audioState_Onload,audioState_Offload;
		/// <summary>
		/// One (min, max) pitch pair per gear; the array length is also the gear count used by Gear
		/// and RPM.
		/// </summary>
		private Vector2[] audio_Pitches;
		/// <summary>
		/// SoundUpdate restarts transmissionTime from transmissionDelay on every gear change; while
		/// it is positive, the mixer uses the offload snapshot and the pitch dips.
		/// </summary>
		private float transmissionDelay, transmissionTime;

		private float cameraSpeedX, cameraWheelyY, cameraWheelyZ;

		public GameObject audio_Helicopter,audio_PoliceRadio,audio_PoliceSiren;

		private float ResetDistance = 1000;

		[HideInInspector]
		public float PlusDistance;

		/// <summary>
		/// Start countdown in seconds; speed only changes once it is 1 or less, and lean is held at
		/// zero while it is above 0.
		/// </summary>
		public float counter = 4;

		/// <summary>
		/// Continuous distance across resets, e.g. after two shifts of 1000 with z at 250 this
		/// returns 2250.
		/// </summary>
		public float GetDistance ()
		{
				return this.transform.position.z + PlusDistance;
		}
		
		void Awake ()
		{
				Instance = this;
		}

		void Start ()
		{
				// InitBikeDatas must run first, because it spawns the bike whose settings
				// InitAnimation and InitSound read.
				carGenerators = GameObject.FindObjectsOfType (typeof(CarGenerator)) as CarGenerator[];

				InitBikeDatas ();

				InitAnimation ();

				InitSound ();

				RoadGenerator.Instance.OnDistanceTaken (0);

				// Pause called before Start only sets isPaused, because carGenerators is still
				// null then; the rest of the pause is applied here.
				if (isPaused) {
						Pause (true);
				}

				Helicopter.gameObject.SetActive (false);
		}

		/// <summary>
		/// Only the first generator's pool is used here, as in InitMissions and PutBack.
		/// </summary>
		public CarPool GetCarPool ()
		{
				return carGenerators [0].pool;
		}
	
		public void EnableHelicopter ()
		{
				Helicopter.gameObject.SetActive (User.GameMode == eGameMode.Ultimate);
		}

		public void InitMissions ()
		{
				carGenerators [0].pool.InitMission ();
		}

		public bool IsPaused ()
		{
				return isPaused;
		}

		void InitBikeDatas ()
		{
				Debug.Log (User.SelectedBike);
				var b = BikeDatas.GetBikeDataByID ((eBike)User.SelectedBike);
				// Upgrade levels index the per-level arrays of BikeData, which hold five entries
				// each in the catalogue.
				maxSpeed = b.MaxSpeed [User.GetBikeLevel ((eBike)User.SelectedBike, eUpgrade.speed)];
				// The run starts at 30% of top speed, with a base acceleration of 15% per second;
				// for maxSpeed 75 that is 22.5 and 11.25.
				currentSpeed = maxSpeed * 0.3f;
				acceleration = maxSpeed * 0.15f;
				steering = b.Handling [User.GetBikeLevel ((eBike)User.SelectedBike, eUpgrade.handling)];
				braking = 4 * b.Braking [User.GetBikeLevel ((eBike)User.SelectedBike, eUpgrade.brake)];

				// The bike prefab is loaded by PrefabName and placed at this object's origin, so
				// it follows the controller.
				bike = Instantiate (Resources.Load<Bike> (b.PrefabName));
				bike.transform.parent = transform;
				bike.transform.localPosition = Vector3.zero;
				transmissionDelay = bike.transmissionDelay;
				snapshotTransTime = bike.snapshotTransitionTime;
				pitchDecreaseTransmission = bike.transmissionPitchDecrease;
				startPoliceVal = b.PoliceLimit;
		}

		bool IsTransmission ()
		{
				return transmissionTime > 0;
		}

		void InitAnimation ()
		{
				camStartPos = bike.camStartPosition;
				camStartRot = bike.camStartRotation;
				camCurrentPos = camStartPos;
				camCurrentRot = camStartRot;
				// In camera mode 0 the camera rig is parented to the bike's camDummy.
				if (User.CameraMode == 0) {
						Camera.main.transform.parent.parent = bike.camDummy;
				}

				camMaxX = bike.cameraMaxX;
				cameraWheelyY = bike.cameraWheelyY;
				cameraWheelyZ = bike.cameraWheelyZ;
		}
	
		void InitSound ()
		{
				audio_EngineLoop = bike.engineSound;
				audio_Pitches = bike.Pitches;
				audioState_Offload = audioMixer.FindSnapshot ("Offload");
				audioState_Onload = audioMixer.FindSnapshot ("Onload");

				audio_Helicopter.gameObject.SetActive (User.SoundEnabled);
				audio_PoliceSiren.gameObject.SetActive (User.SoundEnabled);
				audio_PoliceRadio.gameObject.SetActive (User.SoundEnabled);
		}

		void OnDestroy ()
		{
				Instance = null;
		}

		void OnTriggerEnter (Collider other)
		{

				if (other.gameObject.layer == LayerMask.NameToLayer ("Traffic")) {
						Debug.Log ("Die");
						SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.Game_Crash_01, 1);
						// A Traffic hit below speed 40, more than 2 units behind the car and at
						// least 5 s after the last such hit, only drops the speed to 10 and shakes
						// the camera; any other Traffic hit starts the death coroutine.
						if (currentSpeed < 40) {
								if (transform.position.z < other.transform.position.z - 2 && Time.time - lastSmallCollisionTime > 5) {
										lastSmallCollisionTime = Time.time;
										currentSpeed = 10;
										turning = 0;
										Camera.main.GetComponent<BikeCamera> ().OnCollided ();
										EZCameraShake.CameraShaker.Instance.PlayShake (EZCameraShake.CameraShaker.eShakeType.SmallHit, 1);
										return;
								}
						}
						StartCoroutine (GameLogic.Instance.OnDie (other.gameObject.name));
						EZCameraShake.CameraShaker.Instance.PlayShake (EZCameraShake.CameraShaker.eShakeType.BigHit, 1);
				} else {
						// Any other trigger is a pass-by zone: it plays a whoosh, with a 10%
						// chance of a horn.
						SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.Game_whoosh, 1);
						if (Random.value < 0.1f) {
								SoundManager.Instance.PlayRandom2D (SoundManager.eSoundClip2D.fx_horn1, 2, 1);
						}
				}
		}

		void OnTriggerExit (Collider other)
		{

				// Leaving a non-Traffic trigger whose parent holds a Car counts as a near miss;
				// disabling the trigger stops the same car from counting twice.
				if (other.gameObject.layer != LayerMask.NameToLayer ("Traffic")) {
						//miss-pass happen on other one!

						Car c = other.transform.parent.GetComponent<Car> ();
		
						if (c == null) {
								return;
						}

						GameLogic.Instance.OnNearMiss (c.carType, c.carColor);
						other.gameObject.SetActive (false);
				}
		}

		void KeyboardControl ()
		{
				if (Input.GetKey (KeyCode.LeftArrow)) {
						turnLeft = true;
				}
		
				if (Input.GetKey (KeyCode.RightArrow)) {
						turnRight = true;
				}
		
				if (Input.GetKey (KeyCode.UpArrow)) {
						nitro = true;	
				}
		
				if (Input.GetKey (KeyCode.DownArrow)) {
						brake = true;
				}

				// Keyboard keys always steer at full strength.
				turning = 1;
		}

		float turning2;
		float lastTurning;
		float lastC;
		float lastTurning2;
	
		void TiltControl1 ()
		{


				float tiltValue = Input.acceleration.x;
				tiltValue *= 3; //для удобства

				// The squared gain is clamped to 0..1 and then given back the sign of the tilt;
				// e.g. x 0.05 becomes 0.15, and 0.0225 × 15 gives 0.3375.
				float final = Mathf.Clamp (tiltValue * tiltValue * 15, 0, 1);

				if (Mathf.Sign (tiltValue) != Mathf.Sign (final)) {
						final = -1 * final;
				}
				tiltValue = final;

				// Smoothing at rate 30 per second, followed by a Lerp whose rate grows when the
				// signed steering changed a lot since the last frame.
				turning2 = turning2 + (tiltValue - turning2) * Time.deltaTime * 30f;
				turning = Mathf.Abs (turning2);
				float sign = Mathf.Sign (turning2);

				turning = Mathf.Lerp (lastTurning, turning, Time.deltaTime * (2f + Mathf.Abs (turning2 - lastTurning2) * 3.5f));
				lastTurning = turning;
				lastTurning2 = sign * turning;

				if (turning >= 0) {
						if (tiltValue < 0) {
								turnLeft = true;
						} else {
								turnRight = true;
						}
				}

				lastC = tiltValue;
		}
	
		float lastSmallCollisionTime;

		void TiltControl ()
		{
				// Sensitivity 0..1 maps to a gain of 2..9; e.g. 0.5 gives 5.5, so a tilt of 0.1
				// steers at 0.55.
				float tiltSensetive = Mathf.Lerp (2f, 9f, User.TiltSensitivity);
				float tiltValue = Input.acceleration.x;
				tiltValue *= tiltSensetive;
				if (tiltValue < -1)
						tiltValue = -1;
				if (tiltValue > 1)
						tiltValue = 1;
				turning = tiltValue;
				// A tilt of exactly zero counts as a right turn with turning 0.
				if (tiltValue < 0) {
						turnLeft = true;
				} else {
						turnRight = true;
				}
			
				turning = Mathf.Abs (turning);
		
		}

		private float waitForNextHelicopter;

		private void UpdateHelicopterAnim ()
		{
				if (Helicopter.gameObject.activeSelf && !Helicopter.isPlaying && waitForNextHelicopter <= 0) {
						// Random.Range with int bounds excludes the maximum, so this picks clip 1
						// to 5; the next flight waits for the clip length plus 10 to 15 s.
						var s = "Helicopter_Fly_0" + Random.Range (1, 6).ToString ();
						Helicopter.Play (s);
						waitForNextHelicopter = Helicopter [s].length + Random.Range (10f, 15f);
				}

				if (waitForNextHelicopter > 0) {
						waitForNextHelicopter -= Time.deltaTime;
				}
		}

		private void UpdateRadioAnim ()
		{
				if (!PoliceRadio.isPlaying) {
						var s = "PoliceRadio_0" + Random.Range (1, 4).ToString ();
						PoliceRadio.Play (s);
				}
		}

		private void UpdateSirenAnim ()
		{
				if (!PoliceSiren.isPlaying) {
						var s = "PoliceSounds_0" + Random.Range (1, 4).ToString ();
						PoliceSiren.Play (s);
				}
		}

		void PutBack (float dist)
		{
				// The bike and all pooled road, car and barrier content move back by the same
				// amount, so their relative positions stay the same.
				transform.position = new Vector3 (transform.position.x, transform.position.y, transform.position.z - dist);

				carGenerators [0].pool.PutBack (dist);
				RoadGenerator.Instance.PutBack (dist);
				BarrierGenerator.Instance.barrierpool.PutBack (dist);
		}

		void Update ()
		{
				// BikeFollow tracks only z and stays centred on x.
				BikeFollow.position = new Vector3 (0, 0, transform.position.z);
		
				// Runs before the pause check, so the shift also happens while paused or dead.
				if (transform.position.z > ResetDistance) {
						PutBack (ResetDistance);
						PlusDistance += ResetDistance;
				}
		
				if (isPaused || isDied)
						return;

				if (counter >= 0) {
						counter -= Time.deltaTime;
				}

				UpdateControl ();
				SoundUpdate ();
		
				if (User.GameMode == eGameMode.Ultimate) {
						UpdateHelicopterAnim ();
						UpdateRadioAnim ();
						UpdateSirenAnim ();
						SirenParent.transform.localPosition = new Vector3 (0, 0, 5);
				}

				
				if (Mathf.Abs (transform.position.x) >= roadWidth / 2) {
						SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.Game_Crash_01, 1);
						StartCoroutine (GameLogic.Instance.OnDie ("OutOfRoad"));
						return;
				}
		
				Camera.main.GetComponent<BikeCamera> ().Set (camCurrentPos, camCurrentRot, currentSpeed);
				RoadGenerator.Instance.OnDistanceTaken (transform.position.z);
		
				BarrierGenerator.Instance.OnDistanceTake (transform.position.z + PlusDistance);
		
				foreach (CarGenerator gen in carGenerators) {
						gen.OnDistanceTaken (transform.position.z);
				}
		
				// GameLogic receives the total distance, a flag for x < -1 in Ultimate mode,
				// whether nitro was used this frame, and whether speed is above 75% of maxSpeed.
				GameLogic.Instance.OnDistanceTaken (transform.position.z + PlusDistance, transform.position.x < -1 && User.GameMode == eGameMode.Ultimate, isNitro, currentSpeed > maxSpeed * 0.75f);
		
				// Cleared so that the flag is true only in frames where UpdateControl copied
				// nitro.
				isNitro = false;
		}
	
		private void UpdateControl ()
		{
				// Tilt fills the flags first, MoveBike and AnimateBike then read them, and they
				// are cleared afterwards; buttons must therefore set them again every frame.
				if (counter < 1.0f && User.ControlType == eControlType.Tilt) {
						TiltControl ();
				}

				isNitro = nitro;
				MoveBike ();
				AnimateBike ();
				IsBrakingBike = brake;

				turnLeft = false;
				turnRight = false;
				nitro = false;
				brake = false;
		}

		bool lastBrake;
		int lastGear;

		int Gear {
				// Speed bands of maxSpeed / gearCount, capped at gearCount; e.g. maxSpeed 75 with
				// 5 gears gives bands of 15, so speed 40 is gear 3 and 75 is gear 5.
				get{ return Mathf.Min (bike.Pitches.Length, (int)(currentSpeed / (maxSpeed / bike.Pitches.Length)) + 1); }
		}

		float Acceleration {
				get { 
						// Acceleration drops 10% per gear (gear 3 gives 70%), and nitro multiplies
						// it by 1.75.
						var t = acceleration * (1 - Gear * 0.1f);
						if (nitro) {
								t *= 1.75f;		
						}
						return t;
				}
		}
		
		float RPM {
				// Fraction of the way through the current speed band, with a floor of gearCount ×
				// 0.05; e.g. MaxSpeed 75, 5 gears, speed 40: (40 - 30) / 15 ≈ 0.67.
				get{ return Mathf.Max ((currentSpeed - (Gear - 1) * (MaxSpeed / audio_Pitches.Length)) / (MaxSpeed / audio_Pitches.Length), audio_Pitches.Length * 0.05f); }
		}
		
		float MaxSpeed {
				get { 
						if (nitro) {
								return maxSpeed * 1.2f;	
						} else {
								return maxSpeed;	
						}
				}
		}

		private void MoveBike ()
		{
				Vector3 newPos = transform.position;

				// Lateral motion follows the lean, not the raw input, and is cut to 35% under
				// nitro.
				newPos.x = newPos.x + steering * Time.deltaTime * animBlend * (isNitro ? 0.35f : 1);

				if (counter <= 1) {
						if (!brake && !outoffuel) {
								if (turnLeft || turnRight) {
										// Turning lowers the target speed by turning/10 (67.5 for
										// MaxSpeed 75 at turning 1); above it the bike slows at
										// Acceleration × (1 - turning/2), below it speeds up at
										// Acceleration × (1 - turning/5).
										float c = (MaxSpeed * (1 - turning / 10)) - currentSpeed;
									
										if (c < 0) {
												c = -Acceleration * (1 - turning / 2) * Time.deltaTime;
										} else {
												c = Acceleration * (1 - turning / 5) * Time.deltaTime;
										}
										currentSpeed += c;
								} else {
										currentSpeed += Acceleration * Time.deltaTime;
										currentSpeed = Mathf.Min (currentSpeed, MaxSpeed);
								}
						} else {
								currentSpeed -= (outoffuel ? braking * 1.4f : braking) * Time.deltaTime;
								// Braking stops at 20; out of fuel it brakes 1.4 times harder,
								// down to 0.
								currentSpeed = Mathf.Max (outoffuel ? 0 : 20, currentSpeed);
						}
				
				}
		
				newPos.z += currentSpeed * Time.deltaTime;
		
				transform.position = newPos;

		}

		void AnimateBike ()
		{
		
				float f = 0;
				if (turnLeft || turnRight) {
						f = turnLeft ? -turning : turning;
				}

				if (outoffuel) {
						f = 0;
				}

				f *= isNitro ? 0.35f : 1;

				if (counter > 0) {
						f = 0;
				}
		
				// The lean follows its target faster at higher speed (the factor is never below
				// 0.5) and 2.3 times faster when steering is released.
				float speedBlend = Mathf.Max (currentSpeed, MaxSpeed * 0.5f) / MaxSpeed;
		
		
				if (turnLeft || turnRight) {
						animBlend = Mathf.Lerp (animBlend, f, Time.deltaTime * 3 * (outoffuel ? 1 : speedBlend));
				} else {
						animBlend = Mathf.Lerp (animBlend, f, Time.deltaTime * 3 * (outoffuel ? 1 : speedBlend * 2.3f));
				}
		
				if (nitro) {
						animSpeed = 5f;
						wheelyBlend = Mathf.Lerp (wheelyBlend, 1, animSpeed * Time.deltaTime);
				} else {
						// With nitro off, the wheelie falls at animSpeed per second; on the first
						// frame it goes below zero, a shake plays and animSpeed is set to 0, so
						// the shake does not repeat until nitro sets it to 5 again.
						wheelyBlend -= animSpeed * Time.deltaTime;
				}

				if (wheelyBlend < 0 && animSpeed > 0) {
						EZCameraShake.CameraShaker.Instance.PlayShake (EZCameraShake.CameraShaker.eShakeType.Wheelie, 1);

						animSpeed = 0;
				}
				
				wheelyBlend = Mathf.Clamp01 (wheelyBlend);
		
		
				bike.SetTurning (animBlend, wheelyBlend);
		
		
				cameraSpeedX = Mathf.Abs (f * camMaxX - camCurrentPos.x);
				// Camera x speed grows with the square of the distance to the target f × camMaxX;
				// e.g. a distance of 0.5 at full speed gives 0.25 × 20 = 5, capped at camMaxX × 14
				// × the speed ratio.
				cameraSpeedX *= cameraSpeedX * 20f * (currentSpeed / MaxSpeed);
				cameraSpeedX = Mathf.Min (camMaxX * 14f * (currentSpeed / MaxSpeed), cameraSpeedX);
												
				if (camCurrentPos.x < f * camMaxX) {
						camCurrentPos.x += cameraSpeedX * Time.deltaTime;
				}
				if (camCurrentPos.x > f * camMaxX) {
						camCurrentPos.x -= cameraSpeedX * Time.deltaTime;
				}	

				camCurrentPos.y = camStartPos.y + wheelyBlend * cameraWheelyY - Mathf.Abs (camCurrentPos.x) * 0.1f;
				camCurrentPos.z = camStartPos.z + wheelyBlend * cameraWheelyZ - Mathf.Abs (camCurrentPos.x) * 0.1f;

				bike.cockpit.UpdateCock (RPM, currentSpeed, Gear);

				if (GUI2D.Instance.GetHUD () != null ) {
					GUI2D.Instance.GetHUD ().UpdateSpeed (Mathf.RoundToInt (currentSpeed), Mathf.RoundToInt (maxSpeed));
				}




				// The snapshot changes only when the offload state (braking, out of fuel or
				// shifting) differs from the last frame.
				if ((brake || outoffuel || IsTransmission()) != lastBrake) {
				if (brake || outoffuel || IsTransmission()) {
						audioMixer.TransitionToSnapshots (new AudioMixerSnapshot[] {audioState_Offload},new float[] {1},snapshotTransTime);
				} else {
						audioMixer.TransitionToSnapshots (new AudioMixerSnapshot[] {audioState_Onload},new float[] {1},snapshotTransTime);
				}
				}
				lastBrake = brake || outoffuel || IsTransmission();
		}
		public bool IsBrakingBike;

		public void Pause (bool pause)
		{
				isPaused = pause;

				// Before Start has run, only the flag is stored.
				if (carGenerators == null)
						return;

				foreach (CarGenerator gen in carGenerators) {
						gen.Pause (pause);
				}
				
				SoundPause (pause);
				if (pause) {
						speedFx.Pause ();
						PoliceRadio.gameObject.SetActive (false);
						PoliceSiren.gameObject.SetActive (false);
				} else {
						speedFx.Play ();
						if (User.GameMode == eGameMode.Ultimate) {
								PoliceRadio.gameObject.SetActive (true);
								PoliceSiren.gameObject.SetActive (true);

						}
				}
		}

		

		/// <summary>
		/// With resetPos false, z is kept and only x is centred; isDiedOnce is reset only on a full
		/// reset, so a revive is offered once per run.
		/// </summary>
		public void Restart (bool resetPos = true)
		{

				isDied = false;
				isPaused = false;
				counter = 4;
				currentSpeed = maxSpeed * 0.3f;
		
				if (resetPos) {
						transform.position = Vector3.zero;
						isDiedOnce = false;
				} else {
						transform.position = new Vector3 (0, transform.position.y, transform.position.z);
				}

				isPaused = false;

				foreach (CarGenerator gen in carGenerators) {
						gen.Restart ();
				}

				BarrierGenerator.Instance.Restart ();

				Camera.main.GetComponent<BikeCamera> ().Restart ();
		
				SoundStart ();
				speedFx.Play ();
				outoffuel = false;


		
		}
		
		public IEnumerator Die (bool fuel = false)
		{
				SoundManager.Instance.Stop2D(SoundManager.eSoundClip2D.siren);
				speedFx.Stop ();
				SoundStop ();
				isDied = true;
				foreach (CarGenerator gen in carGenerators) {
						gen.Pause (true);
				}
		
				// The speed at impact is kept for the camera's death animation.
				float speed = currentSpeed;
				currentSpeed = 0;

				if (GUI2D.Instance.GetHUD () != null ) {
					GUI2D.Instance.GetHUD ().ShowHUD (HUD.eState.none);
				}



				// Out-of-fuel deaths skip the camera animation.
				if (!fuel) {
						yield return GameLogic.Instance.StartCoroutine (Camera.main.GetComponent<BikeCamera> ().OnDied (speed));
				}
		
				// The first death with MissionLevel above 0 waits for the HUD's revive prompt.
				if (!isDiedOnce && User.MissionLevel > 0) {
						isDiedOnce = true;
						if (GUI2D.Instance.GetHUD () != null ) {
							yield return GameLogic.Instance.StartCoroutine (GUI2D.Instance.GetHUD ().WaitForRevive ());
						}
				} 
	
				if (User.MissionLevel == 0 && MissionSystem.GetActualLevelProgress () < 1 && GUI2D.Instance.GetHUD() != null) {
						GUI2D.Instance.GetHUD ().OnVideoCompleted (0);
				}
		
				// The road is paused last, after any revive wait is over.
				RoadGenerator.Instance.Pause (true);
		
		}

		#region sound


		public void SoundUpdate ()
		{
				int g = Gear;

				// A gear change restarts the shift timer.
				if (lastGear != g) {
						transmissionTime = transmissionDelay;
				}
				lastGear = g;
		
				if (!User.SoundEnabled && audio_EngineLoop.isPlaying) {
						audio_EngineLoop.Stop ();
				}
				
				if (User.SoundEnabled && !audio_EngineLoop.isPlaying) {
						audio_EngineLoop.Play ();
				}
		
				// Pitch moves from the gear's x toward its y as RPM rises.
				float a = (audio_Pitches [Gear - 1].y - audio_Pitches [g - 1].x) * RPM + audio_Pitches [g - 1].x;
		if (IsTransmission()) {
			// b is 1 at the start and end of a shift and 0 at its middle, so the dip peaks
			// halfway; e.g. delay 0.4 and time 0.2 give b = 0 and the full decrease.
			float b = Mathf.Abs(transmissionTime - (transmissionDelay / 2)) / (transmissionDelay / 2);
			a -= pitchDecreaseTransmission * (1 - b);
		}
				audio_EngineLoop.pitch = a;
		
		transmissionTime -= Time.deltaTime;
		transmissionTime = Mathf.Clamp(transmissionTime , 0, 10);
		}

		public void SoundStop ()
		{
				audio_EngineLoop.Stop ();
		}

		public void SoundStart ()
		{
				if (User.SoundEnabled) {
						audio_EngineLoop.Play ();
				}
		}

		public void SoundPause (bool pause)
		{
				if (pause) {
						audio_EngineLoop.Pause ();
				} else {
						// Resuming plays the loop even with sound disabled; the next SoundUpdate
						// stops it again.
						audio_EngineLoop.Play ();
				}

		}
#endregion


public GameObject Lightning;
public Animation Helicopter,PoliceRadio,PoliceSiren;
public Transform BikeFollow;
public Transform SirenParent;


}
