/*
 * Produces smooth random position and rotation offsets from Perlin noise, scaled by an intensity
 * that rises toward 1 while a shake is active and eases back to 0. The owner calls Update once per
 * frame, then reads PositionOffset and RotationOffset; ShakeOnce starts or extends a shake.
 */
using UnityEngine;
//--------------------------------------------------------------------------------------------
public class CameraShake
{
    //----------------------------------------------------------------------------------------
    //PROPERTIES:
    public float CurrentIntensity { get; private set; }
    public Vector3 PositionOffset { get; private set; }
    public Quaternion RotationOffset { get; private set; }

    public float Dampening = 1.0f;
    public float Roughness = 10.0f;

    public Vector3 PositionAmplitude = Vector3.one * 1.0f;
    public Vector3 RotationAmplitude = Vector3.one * 1.0f;
    
    //PRIVATE FIELDS:
    float _NoiseOffset;

    const float Sqrt2 = 1.41421356237f;

    float _ShakeDurationTimeLeft;
    float _TargetIntensity;
    //----------------------------------------------------------------------------------------
    public void Update()
    {
        RefreshIntensity();

        RefreshNoiseOffset();

        RefreshPositionOffset();

        RefreshRotationOffset();
    }
    //----------------------------------------------------------------------------------------
    public void ShakeOnce(float duration)
    {
        _TargetIntensity = 1.0f;

        // Overlapping shakes do not add up: with 0.3 seconds left, ShakeOnce(0.2) keeps 0.3 and
        // ShakeOnce(0.5) sets 0.5.
        _ShakeDurationTimeLeft = Mathf.Max(_ShakeDurationTimeLeft, duration);
    }
    //----------------------------------------------------------------------------------------
    void RefreshIntensity()
    {
        if (_ShakeDurationTimeLeft > 0)
        {
            _ShakeDurationTimeLeft -= Time.deltaTime;
            if (_ShakeDurationTimeLeft <= 0)
            {
                _ShakeDurationTimeLeft = 0;

                _TargetIntensity = 0.0f;
            }
        }

        // Eases by deltaTime times Dampening each frame, then snaps once within 0.001 so intensity
        // settles at exactly 0 or 1.
        float newIntensity = Mathf.Lerp(CurrentIntensity, _TargetIntensity, Time.deltaTime * Dampening);
        if (Mathf.Abs(newIntensity - _TargetIntensity) < 0.001f)
        {
            newIntensity = _TargetIntensity;
        }

        CurrentIntensity = newIntensity;
    }
    //----------------------------------------------------------------------------------------
    void RefreshNoiseOffset()
    {
        // Roughness is how fast the noise is traversed per second, so higher values shake faster.
        _NoiseOffset += Time.deltaTime * Roughness;
    }
    //----------------------------------------------------------------------------------------
    void RefreshPositionOffset()
    {        
        PositionOffset = Vector3.Scale(GetNoiseVector(_NoiseOffset), PositionAmplitude) * CurrentIntensity;
    }
    //----------------------------------------------------------------------------------------
    void RefreshRotationOffset()
    {
        // Sampling at the negated offset keeps rotation from moving in step with position; the
        // result is Euler angles in degrees.
        RotationOffset = Quaternion.Euler(Vector3.Scale(GetNoiseVector(-_NoiseOffset), RotationAmplitude) * CurrentIntensity);
    }
    //----------------------------------------------------------------------------------------
    Vector3 GetNoiseVector(float offset)
    {
        Vector3 result = Vector3.zero;
        // Perlin output lies mostly between 0 and 1, so subtracting 0.5 centers each axis near
        // zero. The z axis walks the diagonal divided by the square root of 2, so it covers the
        // same distance per unit of offset as x and y.
        result.x = Mathf.PerlinNoise(offset, 0.0f) - 0.5f;
        result.y = Mathf.PerlinNoise(0.0f, offset) - 0.5f;
        result.z = Mathf.PerlinNoise(offset / Sqrt2, offset / Sqrt2) - 0.5f;

        return result;
    }
}
