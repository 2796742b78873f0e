/*
 * Draws a heal laser from LaserPosition along LaserDirection, stopping at the first ship hit
 * within 15 units. HealDroneEffect updates the two properties every frame. PlayTask reapplies them
 * until Stop has been called and every particle system under the object has died, then deactivates
 * the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class HealLaserEffect : VisualEffect
{
    public Vector3 LaserPosition { get; set; }
    public Vector3 LaserDirection { get; set; }

    public bool Active { get; private set; }
    public bool Visible { get; private set; }

    public const float MaxDistance = 15.0f;

    public Transform StartTransform;
    public Transform EndTransform;

    private LineRenderer _LineRenderer;
    private List<ParticleSystem> _ParticleSystems;

    /// <summary>
    /// Caches the renderer and particle systems once, on first use from either PlayTask or Stop.
    /// </summary>
    private void GatherEffects()
    {
        if (_LineRenderer == null)
        {
            _LineRenderer = GetComponent<LineRenderer>();
            _ParticleSystems = new List<ParticleSystem>();
            GetComponentsInChildren(_ParticleSystems);
        }
    }

    protected override IEnumerator PlayTask()
    {
        Active = true;
        Visible = true;
        SetEffectEnabled(true);

        while (Visible)
        {
            UpdatePositions();
            UpdateVisibility();
            yield return null;
        }

        gameObject.SetActive(false);
    }

    private void UpdatePositions()
    {
        var linePos = LaserPosition;
        var lineDir = LaserDirection.normalized;
        var lineEnd = linePos + lineDir * MaxDistance;

        Ray ray = new Ray(linePos, lineDir);
        RaycastHit hitInfo = new RaycastHit();

        if (Physics.Raycast(ray, out hitInfo, MaxDistance, Layers.Masks.Ship))
        {
            lineEnd = hitInfo.point;
        }

        transform.position = linePos;

        StartTransform.transform.position = linePos;
        // Both end markers point their up axis back toward the laser source.
        StartTransform.up = -lineDir;

        EndTransform.transform.position = lineEnd;
        EndTransform.up = -lineDir;

        _LineRenderer.SetPosition(0, linePos);
        _LineRenderer.SetPosition(1, lineEnd);
    }

    private void UpdateVisibility()
    {
        if (Active)
        {
            Visible = true;
        }
        else
        {
            // After Stop, particles already emitted are left to finish, so the object stays
            // visible until none is alive.
            if (_ParticleSystems.Any(a => a.IsAlive(withChildren: true)))
            {
                Visible = true;
            }
            else
            {
                Visible = false;
            }
        }
    }

    public void Stop()
    {
        Active = false;
        // Stop only switches off emission and the line; PlayTask ends the effect once the
        // particles are gone.
        SetEffectEnabled(false);
    }

    private void SetEffectEnabled(bool value)
    {
        GatherEffects();

        _LineRenderer.enabled = value;
        _ParticleSystems.ForEach(a =>
        {
            if (value)
                a.Play(false);
            else
                a.Stop(false, ParticleSystemStopBehavior.StopEmitting);
        });
    }
}
