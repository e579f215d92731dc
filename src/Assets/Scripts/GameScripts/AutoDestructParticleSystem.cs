/*
 * Destroys its game object once the attached particle system's configured duration has elapsed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AutoDestructParticleSystem : MonoBehaviour {

    public IEnumerator Start() {
        yield return new WaitForSeconds (GetComponent<ParticleSystem> ().duration);
        Destroy (gameObject);
    }
}
