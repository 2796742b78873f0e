/*
 * Drives the attached Light's intensity from LightCurve each time the object is enabled,
 * stretching the curve over GraphTimeMultiplier seconds and scaling it by
 * GraphIntensityMultiplier, then freezing.
 */
using UnityEngine;

public class ExplosionsLightCurves : MonoBehaviour {
    bool canUpdate;
    float startTime;
    private Light lightSource;
    public AnimationCurve LightCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public float GraphTimeMultiplier = 1;
    public float GraphIntensityMultiplier = 1;

    void Awake() {
        lightSource = GetComponent<Light>();
        lightSource.intensity = LightCurve.Evaluate(0);
    }

    void OnEnable () {
        startTime = Time.time;
        canUpdate = true;
    }

    void Update () {
        var currentTime = Time.time - startTime;
        if(canUpdate){
            // Example: with multipliers 2 and 3, at 1 second the curve is evaluated at 0.5 and the
            // result tripled.
            float curveTime = LightCurve.Evaluate(currentTime / GraphTimeMultiplier) * GraphIntensityMultiplier;
            lightSource.intensity = curveTime;
        }
        if(currentTime >= GraphTimeMultiplier) {
            canUpdate = false;
        }
    }
}
