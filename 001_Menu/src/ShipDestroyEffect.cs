/*
 * Plays a ship's destruction: an explosion at the ship, a camera shake for the local player, and a
 * gradual sinking. The sinking works by draining the Integrity of each BuoyancySensor under the
 * ship's BuoyancyController. The sensor nearest DestructionSource fails first at full speed, then
 * the rest fail in random order at random fractions of that speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ShipDestroyEffect : VisualEffect
{
    public ShipController Target { get; set; }
    public Vector3 DestructionSource { get; set; }

    public const float SinkDuration = 75.0f;
    public const float SensorSinkSpeed = 0.05f;

    private List<BuoyancySensor> _BuoyancySensors;

    protected override IEnumerator PlayTask()
    {
        var explosion = GetEffect<ParticleEffect>("ShipExplosion");
        explosion.transform.position = Target.transform.position;
        explosion.Play();

        if (Target.IsLocalPlayerShip)
        {
            StartCoroutine(ShakeCameraTask());
        }

        _BuoyancySensors = new List<BuoyancySensor>();
        Target.BuoyancyController.GetComponentsInChildren(_BuoyancySensors);

        // Each wait is a random share of this, so with 15 sensors each gap is at most 5 s and all
        // sensors have started failing within 70 s.
        var sensorSinkDelay = SinkDuration / _BuoyancySensors.Count;

        var first = true;

        while (_BuoyancySensors.Count > 0)
        {
            var sensor = first ? GetNearestSensor() : GetRandomSensor();
            StartCoroutine(FlodSensor(sensor, first ? SensorSinkSpeed : SensorSinkSpeed * UnityEngine.Random.value));

            _BuoyancySensors.Remove(sensor);

            first = false;
            yield return new WaitForSeconds(sensorSinkDelay * UnityEngine.Random.value);
        }
    }

    private IEnumerator ShakeCameraTask()
    {
        var cameraShake = CameraArm.Instance.CameraShake;
        // Amplitude is raised by half before the two shakes of strength 0.35 and 0.15.
        cameraShake.PositionAmplitude *= 1.5f;

        var delay = UnityEngine.Random.Range(SensorSinkSpeed, 0.2f);

        yield return new WaitForSeconds(delay);

        cameraShake.ShakeOnce(0.35f);

        delay = UnityEngine.Random.Range(0.35f, 0.5f);

        yield return new WaitForSeconds(delay);

        cameraShake.ShakeOnce(0.15f);
    }

    private IEnumerator FlodSensor(BuoyancySensor sensor, float speed)
    {
        while (sensor.Integrity > 0)
        {
            // Loss is proportional to the current value, so at speed 0.05 roughly 5% of what
            // remains drains per second.
            sensor.Integrity = Mathf.Clamp01(sensor.Integrity - Time.deltaTime * speed * sensor.Integrity);
            yield return null;
        }
    }

    private BuoyancySensor GetNearestSensor()
    {
        float closestDist = float.MaxValue;
        // Only called while the list has elements, so First() always finds one.
        BuoyancySensor result = _BuoyancySensors.First();

        foreach (var sensor in _BuoyancySensors)
        {
            var dist = (DestructionSource - sensor.transform.position).sqrMagnitude;

            if (dist < closestDist)
            {
                closestDist = dist;
                result = sensor;
            }
        }

        return result;
    }

    private BuoyancySensor GetRandomSensor()
    {
        return _BuoyancySensors.ElementAt(UnityEngine.Random.Range(0, _BuoyancySensors.Count));
    }
}
