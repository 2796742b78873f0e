/*
 * Flies one heal drone around the ship that owns a HealAbility and fires heal lasers at it.
 * PlayTask runs two coroutines. HealTask picks a ship-local offset, waits for the drone to arrive,
 * then fires a HealLaserEffect for one to two seconds. FollowTargetTask converts the current
 * offsets to world space every frame so the drone keeps up with the moving ship. When the ability
 * ends, the drone parks above the ship and deactivates itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HealDroneEffect : VisualEffect
{
    public Transform LaserSource;
    private VFXDroneController _VFXDrone;

    public HealAbility Target { get; set; }

    private Coroutine _HealTask;
    private Coroutine _FollowTargetTask;

    /// <summary>
    /// Offsets in the owner's local space; SetDronePositions turns them into world targets for
    /// VFXDroneController.
    /// </summary>
    private Vector3 _TargetMovePos = new Vector3();
    private Vector3 _TargetViewPos = new Vector3();

    private HealLaserEffect _CurrentLaser;

    private void Awake()
    {
        _VFXDrone = GetComponent<VFXDroneController>();
    }

    protected override IEnumerator PlayTask()
    {
        _HealTask = StartCoroutine(HealTask());
        _FollowTargetTask = StartCoroutine(FollowTargetTask());

        // The follow loop is left running so the drone keeps tracking the ship while it flies to
        // the parking offset; deactivating the GameObject at the end stops it.
        yield return new WaitUntil(() => !Target.Active);

        StopCoroutine(_HealTask);

        if (_CurrentLaser != null)
            _CurrentLaser.Stop();

        // Parking spot one ship-local unit above the ship origin, looking toward the ship's
        // forward.
        _TargetMovePos = Vector3.up;
        _TargetViewPos = Vector3.forward;
        SetDronePositions();

        yield return new WaitUntil(() => CheckDroneInPosition());
        yield return new WaitForSeconds(1.0f);

        gameObject.SetActive(false);
    }

    private IEnumerator HealTask()
    {
        while (true)
        {
            _TargetMovePos = GetRandomOffset();
            _TargetViewPos = GetLookPos(_TargetMovePos);
            SetDronePositions();

            yield return new WaitUntil(() => CheckDroneInPosition());

            _CurrentLaser = VisualEffect.GetEffect<HealLaserEffect>("HealLaserEffect");

            float healTime = UnityEngine.Random.Range(1.0f, 2.0f);
            UpdateLaser(_CurrentLaser);
            _CurrentLaser.Play();

            while (healTime > 0.0f)
            {
                UpdateLaser(_CurrentLaser);

                healTime -= Time.deltaTime;
                yield return null;
            }

            _CurrentLaser.Stop();
        }
    }

    private IEnumerator FollowTargetTask()
    {
        while (true)
        {
            yield return null;
            SetDronePositions();
        }
    }

    private void SetDronePositions()
    {
        _VFXDrone.TargetMovePosition = Target.Owner.transform.TransformPoint(_TargetMovePos);
        _VFXDrone.TargetViewPosition = Target.Owner.transform.TransformPoint(_TargetViewPos);
    }

    private Vector3 GetRandomOffset()
    {
        var offset = UnityEngine.Random.onUnitSphere;
        // Example: Length 20, Width 4 and a sphere point (0.6, 0.8, 0) give (6, 0, 0) after
        // scaling, then (10, 0, 4) after the width shift; y is then replaced by an integer height.
        offset = Vector3.Scale(offset, new Vector3(Target.Owner.Length * 0.5f, 0.0f, Target.Owner.Length * 0.5f));
        offset += Target.Owner.Width * new Vector3(1, 0, 1);

        offset.y = UnityEngine.Random.Range(3, 4);

        return offset;
    }

    private Vector3 GetLookPos(Vector3 offset)
    {
        return Target.Owner.transform.InverseTransformPoint(Target.Owner.AimRail.Project(-offset.normalized));
    }

    private bool CheckDroneInPosition()
    {
        var delta = transform.position - _VFXDrone.TargetMovePosition;
        var deltaY = Mathf.Abs(delta.y);
        delta.y = 0;
        // Arrival means within 2 units horizontally (squared distance under 4) and within 1 unit
        // vertically.
        return delta.sqrMagnitude < 4.0f && deltaY < 1.0f;
    }

    private void UpdateLaser(HealLaserEffect healLaserEffect)
    {
        var targetDir = Target.Owner.transform.position - LaserSource.position;

        var shipIntersection = Target.Owner.AimRail.Project(targetDir.normalized);
        healLaserEffect.LaserPosition = LaserSource.position;
        healLaserEffect.LaserDirection = shipIntersection - LaserSource.position;
    }
}
