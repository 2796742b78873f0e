/*
 * Copies particlesScale into oldScale at Start, also running in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ExplosionsParticleSystemScaler : MonoBehaviour {
    float oldScale;
    public float particlesScale = 1;

    void Start () {
        oldScale = particlesScale;
    }

    void Update () {
    }
}
