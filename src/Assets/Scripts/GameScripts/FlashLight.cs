/*
 * Blinks a light by toggling either a lens flare or the renderer, staying on for onTime and off
 * for offTime seconds after an initial delay.
 */
using UnityEngine;

public class FlashLight : MonoBehaviour {

    public float startDelay;
    public bool NeedDisableAtDayTime = false;

    public float onTime = 1.0f;
    public float offTime = 1.0f;
    public bool isFlare = true;

    private bool isON = false;
    private float elapsed = 0.0f;

    public LensFlare flare;

    void Start() {
        // A negative start plus a random extra of up to 0.25 s delays the first switch and keeps
        // lights from blinking in step.
        elapsed = -startDelay;
        elapsed -= UnityEngine.Random.Range (0.0f, 0.25f);
        if (NeedDisableAtDayTime && !RoadGenerator.Instance.levelData.NeedFlashLight) {
            this.gameObject.SetActive (false);
        }
    }

	// Update is called once per frame
    void Update ()
    {
        elapsed += Time.deltaTime;
	
        if (isON && elapsed > onTime) { // turn off

            // Subtracting the phase length instead of resetting to zero keeps leftover time, so
            // the rhythm does not drift with frame time.
            elapsed -= onTime;
            isON = false;
            if (isFlare) {
                flare.enabled = false;
            } else {
                GetComponent<Renderer> ().enabled = false;
            }
        }

        if (!isON && elapsed > offTime) { // turn on

            elapsed -= offTime;
            isON = true;
            if (isFlare) {
                flare.enabled = true;
            } else {
                GetComponent<Renderer> ().enabled = true;
            }
        }
    }
}
