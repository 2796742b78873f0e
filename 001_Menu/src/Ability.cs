/*
 * Runs a timed ability through four states, Ready, Activated, Applied and Recharging, all driven
 * by one countdown. Apply checks readiness locally and sends an RPC through the server to every
 * client. Each receiver checks readiness again, starts the countdown and fast-forwards it by the
 * network delay. Each frame, Simulate advances the state as the countdown crosses each phase
 * boundary and calls the subclass effect hooks.
 */
using UnityEngine;

public abstract class Ability : MonoBehaviour
{
    public abstract AbilityType Type { get; }

    [Header("Ability")]
    public float ActivatedDelayTime;
    public float ActiveTime;
    public float RechargeTime;

    /// <summary>
    /// Counts down through the delay, active and recharge phases in that order; zero or less means
    /// the ability can be applied again.
    /// </summary>
    private float _CurrentTimeout;

    public ShipController Owner { get; private set; }
    public AbilityState State { get; private set; }
    public int AbilityLevel { get; set; }

    public bool Active
    {
        get { return State == AbilityState.Activated || State == AbilityState.Applied; }
    }

    public float NormalizedRechargeTime
    {
        get { return State == AbilityState.Recharging ? _CurrentTimeout / RechargeTime : 0; }
    }

    public float NormalizedActivatedDelayTime
    {
        // Each normalized value runs from 1 down to 0 within its own phase and is 0 outside it.
        // With delay 1, active 5 and recharge 10 the countdown starts at 16, so at 15.5 this gives
        // 0.5.
        get { return State == AbilityState.Activated ? (_CurrentTimeout - ActiveTime - RechargeTime) / ActivatedDelayTime : 0; }
    }

    public float NormalizedActiveTime
    {
        get { return State == AbilityState.Applied ? (_CurrentTimeout - RechargeTime) / ActiveTime : 0; }
    }

    public PhotonView PhotonView { get; private set; }

    public void AddPhotonView(int viewId)
    {
        PhotonView = gameObject.AddComponent<PhotonView>();
        PhotonView.viewID = viewId;
        PhotonView.ownershipTransfer = OwnershipOption.Takeover;
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        Owner = GetComponentInParent<ShipController>();
        SetWeaponStats();
    }

    protected virtual void Update()
    {
        // While the owner is dead the countdown is frozen, and an applied ability is aborted
        // instead.
        if (!Owner.Dead)
            Simulate(Time.deltaTime);
        else if (State == AbilityState.Applied)
            AbortAbility();
    }

    public bool Apply()
    {
        if (!ReadyToApply())
            return false;

        RequestApply();
        return true;
    }

    public virtual void AbortAbility()
    {
        if (Active)
           Utils.RPC(PhotonView, new System.Action<int>(AbortAbilityRPC), PhotonTargets.AllViaServer, new object[] { PhotonNetwork.ServerTimestamp });
    }

    protected virtual void RequestApply()
    {
        Utils.RPC(PhotonView, new System.Action<int>(ApplyAbilityRPC), PhotonTargets.AllViaServer, new object[] { PhotonNetwork.ServerTimestamp });
    }

    [PunRPC]
    protected void ApplyAbilityRPC(int requestTimeStamp)
    {
        // Checked again on each receiver, since its local state may differ from what the sender
        // saw.
        if (!ReadyToApply())
            return;

        State = AbilityState.Activated;
        StartAbility();
        _CurrentTimeout = ActivatedDelayTime + ActiveTime + RechargeTime;
        // Catches up on the time the RPC spent in transit, measured in server milliseconds.
        var extraSimulationTime = (PhotonNetwork.ServerTimestamp - requestTimeStamp)/Constants.MillisecondsInSecond;
        Simulate(extraSimulationTime);
    }

    [PunRPC]
    protected void AbortAbilityRPC(int requestTimeStamp)
    {
        // Jumps straight to the start of the recharge phase.
        _CurrentTimeout = RechargeTime;
        Deactivate();
    }

    protected void Activate()
    {
        State = AbilityState.Applied;
        ActivateEffect();
    }

    protected void Deactivate()
    {
        State = AbilityState.Recharging;
        DeactivateEffect();
    }
    
    protected virtual void SetWeaponStats()
    {
        // Buffs are added onto the inspector values, so this must run only once per instance.
        ActiveTime += Owner.ShipStats.GetBuffedFieldValue(ShipStatName.AbilityActiveTime);
        RechargeTime += Owner.ShipStats.GetBuffedFieldValue(ShipStatName.AbilityRechargeTime);
    }

    protected abstract void StartAbility();
    protected abstract void ActivateEffect();
    protected abstract void DeactivateEffect();

    protected virtual bool CanApply() { return true; }

    private bool ReadyToApply()
    {
        if(_CurrentTimeout>0 || !GameManager.Instance.GameInProgress || !PhotonNetwork.connectedAndReady)
           return false;

        return CanApply();
    }

    protected virtual void Simulate(float time)
    {
        if (_CurrentTimeout > 0)
            _CurrentTimeout -= time;

        // The checks run in order, so one large step, such as the catch-up after an RPC, can pass
        // through several phases in a single call.
        if (_CurrentTimeout <= ActiveTime + RechargeTime && State == AbilityState.Activated)
            Activate();
        if (_CurrentTimeout <= RechargeTime && State == AbilityState.Applied)
            Deactivate();
        if (_CurrentTimeout <= 0 && State == AbilityState.Recharging)
        {
            State = AbilityState.Ready;
            _CurrentTimeout = 0;
        }
    }
}
