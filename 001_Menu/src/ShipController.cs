/*
 * Central ship component. It gathers the child controllers and keeps health, steering input, aim
 * and weapon choice. It also tracks ships in two static lists: all ships, and those not yet dead.
 * Health goes through a clamped setter that raises the static death event on the alive-to-dead
 * transition. Each ship's handler filters that event to itself, then reports the death and leaves
 * the active list. Damage is computed only on the client owning the instigator's view, and the
 * result and new health are sent to the others by RPC. Both paths share the effects and
 * accumulation step.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[SelectionBase]
public sealed class ShipController : MonoBehaviour, IDamagable
{
	#region Fields

	/// <summary>
	/// Multiplier for SafeLength and SafeWidth; for example, a length of 10 gives a safe length of
	/// 15.
	/// </summary>
	public const float SafeBounds = 1.5f;

	[ReadOnly]
	public int TeamIndex;
	[ReadOnly]
	public bool Destroyed;
	/// <summary>
	/// Set true by the health setter on the alive-to-dead transition and read by Update; nothing in
	/// this class clears it.
	/// </summary>
	[ReadOnly]
	public bool IsDead;

	public ShipType ShipType;

	private float _Health;

	#endregion

	#region Speed info

	[Header("Speed info")]
	public float MaxSpeed = 2.0f;
	public float MinSpeed = -1.0f;

	public static event System.Action<ShipController> OnDeath;

	public static ShipController LocalPlayerShip
	{
		get { return PlayerController.LocalPlayer == null ? null : PlayerController.LocalPlayer.ShipController; }
	}

	public bool Initialized
	{
		get { return WeaponsInitialized && AbilityController.AbilitiesInitialized && ShipStats != null; }
	}

	public bool WeaponsInitialized
	{
		get
		{
			// All() is true for an empty slot list, so in that case only the two weapon stats
			// decide the result.
			return WeaponSlots.All(a => a.WeaponInitialized) && MainWeaponStats != null && SecondWeaponStats != null;
		}
	}

	#endregion

	#region Static Methods

	/// <summary>
	/// Returns null if no ship matches, including ships whose PhotonView has not been added yet.
	/// </summary>
	public static ShipController GetShipByPhotonViewId(int viewId)
	{
		return AllShips.FirstOrDefault(a => a.PhotonView != null && a.PhotonView.viewID == viewId);
	}

	#endregion

	#region Proerties

	public static List<ShipController> ActiveShips
	{
		get { return _ActiveShips; }
	}

	public static List<ShipController> AllShips
	{
		get { return _AllShips; }
	}

	public bool IsLocalPlayerShip
	{
		get { return this == LocalPlayerShip; }
	}

	public bool Dead
	{
		// _Health starts at 0, so a ship counts as dead until SetShipStats fills its health, and
		// throttle, rudder and healing are ignored until then.
		get { return Health <= 0; }
	}

	public bool AliveAndVisible
	{
		get { return IsVisible && !Dead; }
	}

	public int InstanceId
	{
		get;
		private set;
	}

	public string ModelId
	{
		get;
		private set;
	}

	public Vector3 Velocity
	{
		get { return Rigidbody.velocity; }
	}

	public float Speed
	{
		// Signed forward speed, negative when the ship moves backwards.
		get { return Vector3.Dot(Rigidbody.velocity, transform.forward); }
	}

	public float ModularSpeed
	{
		get { return Rigidbody.velocity.magnitude; }
	}

	public float Rudder
	{
		get;
		private set;
	}

	public float Throttle
	{
		get;
		private set;
	}

	public bool IsVisible
	{
		get;
		private set;
	}

	public bool WasOptOut
	{
		get;
		private set;
	}

	public Vector3 Center
	{
		get;
		private set;
	}

	public float Length
	{
		get;
		private set;
	}

	public float SafeLength
	{
		get { return Length * SafeBounds; }
	}

	public float Width
	{
		get;
		private set;
	}

	public float SafeWidth
	{
		get { return Width * SafeBounds; }
	}

	public float Height
	{
		get;
		private set;
	}

	public float MaxHealth
	{
		get;
		private set;
	}

	public float NormalizedHealth
	{
		// Before SetShipStats both values are zero, which gives NaN.
		get { return Health / MaxHealth; }
	}

	public float Health
	{
		get { return _Health; }
		private set
		{
			// The old state is captured before clamping to [0, MaxHealth], so death fires only on
			// the crossing. With MaxHealth 100, setting 130 stores 100. Setting -20 from 30 stores
			// 0 and raises OnDeath.
			var isDead = Dead;

			_Health = Mathf.Max(Mathf.Min(value, MaxHealth), 0);

			if (!isDead && Dead)
			{
				IsDead = true;
				if (OnDeath != null)
					OnDeath(this);
			}
		}
	}

	[PunRPC]
	public void SetHealthRPC(float health)
	{
		// Only a positive value for a dead ship is rejected; zero or negative values still apply.
		if (health > 0 && Dead)
		{
			Debug.LogError("HP sync error: Ressurrection is forbidden");
			return;
		}
		Health = health;
	}

	public string NickName
	{
		get;
		private set;
	}

	public Vector3 AimPosition
	{
		get { return transform.position + AimDirection * AimDistance; }
	}

	public float AimDistance
	{
		get;
		private set;
	}

	public Vector3 AimDirection
	{
		get;
		private set;
	}

	public ShipController AimTarget
	{
		get;
		private set;
	}

	public WeaponType WeaponType
	{
		get;
		private set;
	}

	public HashSet<WeaponType> AvailableWeapons
	{
		get;
		private set;
	}

	public ShipStats ShipStats
	{
		get;
		private set;
	}

	public WeaponStats MainWeaponStats
	{
		get;
		private set;
	}

	public WeaponStats SecondWeaponStats
	{
		get;
		private set;
	}

	public Rigidbody Rigidbody
	{
		get;
		private set;
	}

	public MeshCollider MeshCollider
	{
		get;
		private set;
	}

	public MeshRenderer MeshRenderer
	{
		get;
		private set;
	}

	public MeshFilter MeshFilter
	{
		get;
		private set;
	}

	public PhotonView PhotonView
	{
		get;
		private set;
	}

	public ShipNetworkController NetworkController
	{
		get;
		private set;
	}

	#region Controllers

	public MovementController MovementController
	{
		get;
		private set;
	}

	public BuoyancyController BuoyancyController
	{
		get;
		private set;
	}

	public ShipVFXController ShipVFXController
	{
		get;
		private set;
	}

	public ShipView ShipView
	{
		get;
		private set;
	}

	public ViewRail ViewRail
	{
		get;
		private set;
	}

	public AimRail AimRail
	{
		get;
		private set;
	}

	public AbilityController AbilityController
	{
		get;
		private set;
	}

	public TurretController TurretController
	{
		get;
		private set;
	}

	public TorpedoController TorpedoController
	{
		get;
		private set;
	}

	public RocketController RocketController
	{
		get;
		private set;
	}

	public AviationController AviationController
	{
		get;
		private set;
	}

	public List<PrimaryWeaponSlot> WeaponSlots
	{
		get;
		private set;
	}
	#endregion

	public DamageAccumulator DamageAccumulator
	{
		get;
		private set;
	}

	#endregion

	#region MonoBehaviour calls

	private void Awake()
	{
		name = Utils.RemoveClonePostfix(name);

		InstanceId = GetInstanceID();
		NickName = string.Empty;

		Rigidbody = GetComponent<Rigidbody>();
		MeshCollider = GetComponentInChildren<MeshCollider>();
		MeshFilter = GetComponentInChildren<MeshFilter>();
		MeshRenderer = GetComponentInChildren<MeshRenderer>();
		MovementController = GetComponent<MovementController>();
		ShipVFXController = GetComponentInChildren<ShipVFXController>();
		AbilityController = GetComponentInChildren<AbilityController>();
		TurretController = GetComponentInChildren<TurretController>();
		TorpedoController = GetComponentInChildren<TorpedoController>();
		RocketController = GetComponentInChildren<RocketController>();
		AviationController = GetComponentInChildren<AviationController>();
		BuoyancyController = GetComponentInChildren<BuoyancyController>();
		// ShipView is taken from the first child only.
		ShipView = transform.GetChild(0).GetComponent<ShipView>();
		ViewRail = GetComponentInChildren<ViewRail>();
		AimRail = GetComponentInChildren<AimRail>();

		WeaponSlots = new List<PrimaryWeaponSlot>();
		AvailableWeapons = new HashSet<WeaponType>();

		GetComponentsInChildren(WeaponSlots);

		DamageAccumulator = new DamageAccumulator(10f);

		IsVisible = true;
		// These registrations are undone in OnDestroy. Every ship subscribes to the static death
		// event, so OnShipDeath must filter by sender.
		AllShips.Add(this);
		ActiveShips.Add(this);
		OnDeath += OnShipDeath;

		// Dimensions come from the collider mesh bounds in mesh space, so transform scale is not
		// applied.
		Center = MeshCollider.sharedMesh.bounds.center;
		Length = MeshCollider.sharedMesh.bounds.size.z;
		Width = MeshCollider.sharedMesh.bounds.size.x;
		Height = MeshCollider.sharedMesh.bounds.size.y;
	}

	private void OnDestroy()
	{
		AllShips.Remove(this);
		ActiveShips.Remove(this);
		OnDeath -= OnShipDeath;
	}

	private void Update()
	{
		if (IsDead)
		{
			// optimization for drowned ships
			var cachedPosition = transform.position;
			// A dead ship that has sunk below y -5 is opted out, and OptOutShip's flag makes
			// repeated calls do nothing.
			if (cachedPosition.y < -5.0f)
			{
				OptOutShip();
			}
		}
	}

	#endregion

	#region Core

	private void OnShipDeath(ShipController ship)
	{
		if (this != ship)
			return;

		// Only the client owning the view reports the death over the network, while every client
		// zeroes throttle and drops the ship from the active list.
		if (PhotonView.isMine)
		{
			NetworkManagerHelper.SendShipDeath(PhotonView.viewID);
		}

		Throttle = 0.0f;
		ActiveShips.Remove(this);
	}

	public bool Fire(bool oneShot = false)
	{
		if (Dead || !GameManager.Instance.GameInProgress || !PhotonNetwork.connectedAndReady)
			return false;

		if (GetWeaponController(WeaponType).Fire(oneShot))
		{
			// A successful shot with any weapon other than torpedoes aborts the ship's shield
			// abilities.
			if (WeaponType != WeaponType.Torpedo && !Utils.IsNullOrEmpty(AbilityController.Abilities))
			{
				AbilityController.Abilities.ForEach(x => { if (x.Type == AbilityType.Shield) x.AbortAbility(); });
			}
			return true;
		}

		return false;
	}

	public void SetWeaponType(WeaponType weaponType)
	{
		WeaponType = weaponType;
	}

	public void SetAimDirection(Vector3 direction)
	{
		AimDirection = direction;
	}

	public void SetAimDistance(float distance)
	{
		AimDistance = distance;
	}

	public void SetAimTarget(ShipController target)
	{
		AimTarget = target;
	}

	public void SetThrottle(float throttle)
	{
		if (Dead)
			return;

		Throttle = Mathf.Clamp(throttle, -1f, 1f);
	}

	public void SetVisible(bool isVisible)
	{
		IsVisible = isVisible;
	}

	public void Initialize(ShipType shipType, string modelId)
	{
		ShipType = shipType;
		ModelId = modelId;
	}

	public void SetShipStats(ShipConfiguration shipConfiguration)
	{
		ShipStats = shipConfiguration.ShipStats;
		MainWeaponStats = shipConfiguration.MainWeaponStats;
		SecondWeaponStats = shipConfiguration.SecondaryWeaponStats;
		// MaxHealth must be set before Health, because the setter clamps to MaxHealth.
		MaxHealth = ShipStats.GetBuffedFieldValue(ShipStatName.Health);
		Health = MaxHealth;
	}

	public void AddPhotonView(int viewId)
	{
		PhotonView = gameObject.AddComponent<PhotonView>();
		PhotonView.viewID = viewId;
		PhotonView.synchronization = ViewSynchronization.Unreliable;
		PhotonView.ownershipTransfer = OwnershipOption.Takeover;
		PhotonView.onSerializeRigidBodyOption = OnSerializeRigidBody.OnlyVelocity;
		PhotonView.OwnerShipWasTransfered = true;

		NetworkController = gameObject.AddComponent<ShipNetworkController>();
		PhotonView.ObservedComponents = new List<Component> { NetworkController };

		// Only the owner allocates views for abilities and weapons; SpawnAbilities passes
		// ShipStats along, so stats are needed first.
		if (PhotonView.isMine)
		{
			SpawnAbilities();
			InitializeWeapons();
		}
	}

	public void SetPhotonViewOwner(int ownerId)
	{
		PhotonView.ownerId = ownerId;
	}

	public void SetNickName(string nickname)
	{
		NickName = nickname;
	}

	public void SetRudder(float rudder)
	{
		if (Dead)
			return;

		Rudder = Mathf.Clamp(rudder, -1f, 1f);
	}

	public void ApplyHealing(float amount)
	{
		if (Dead)
			return;

		Health += amount;
	}

	public void ApplyDamage(Damage damage)
	{
		// Damage is resolved only where the instigator's view is local; other clients take the
		// outcome from ApplyDamageRPC.
		if (!damage.Instigator.PhotonView.isMine || !GameManager.Instance.GameInProgress || !PhotonNetwork.connectedAndReady)
			return;

		var isAlive = !Dead;
		// OnTargetHit is raised before health changes and only while the target is still alive.
		if (isAlive && OnTargetHit != null)
			OnTargetHit(damage.Instigator, this);

		var resultingDamage = CalcResultingDamage(damage);

        // Stats count only hits by the local player's ship on another team.
        var isHitByLocalPlayer = damage.Instigator.IsLocalPlayerShip && damage.Instigator.TeamIndex != TeamIndex;
        var battleStats = PlayerController.LocalPlayer.BattleStats;
		if (isHitByLocalPlayer && isAlive)
		{
			// Credited damage is capped at the remaining health: with health 30 and damage 50, 30
			// is added.
			battleStats.AddDamage(Health > resultingDamage ? resultingDamage : Health);
			switch (damage.WeaponType)
			{
				case WeaponType.MainWeapon:
					battleStats.AddAchievement(AchievementType.TurretHit);
					break;
				case WeaponType.Torpedo:
					battleStats.AddAchievement(AchievementType.TorpedoHit);
					break;
			}
		}

		Health -= resultingDamage;

		// True only for the hit that takes health from above zero to zero.
		var justDestroyed = isAlive && Dead;

		if (isHitByLocalPlayer && justDestroyed)
		{
			battleStats.AddAchievement(AchievementType.Kill);
		}

		ApplyDamageCommon(damage, resultingDamage, justDestroyed);

		var damageData = ServerProtocol.Serializer.Serialize(damage);
		// Other clients get the new health value and the destroyed flag directly, so they do not
		// recompute damage.
		Utils.RPC(PhotonView, new System.Action<byte[], float, float, bool>(ApplyDamageRPC), PhotonTargets.Others, damageData, resultingDamage, Health, justDestroyed);
	}

	[PunRPC]
	private void ApplyDamageRPC(byte[] damageData, float resultingDamage, float health, bool destroyed)
	{
		var damage = ServerProtocol.Serializer.Deserialize<Damage>(damageData);
		// Health is overwritten by the sender's value rather than reduced.
		Health = health;
		ApplyDamageCommon(damage, resultingDamage, destroyed);
	}

	private void ApplyDamageCommon(Damage damage, float resultingDamage, bool destroyed)
	{
		PlayDamageEffects(destroyed, damage.EffectType, damage.Position);

		// Torpedo damage and zero results are left out of the accumulator.
		if (resultingDamage > 0 && damage.WeaponType != WeaponType.Torpedo)
		{
			DamageAccumulator.AddDamage(Time.timeSinceLevelLoad, resultingDamage);
		}

		if (OnDamageRecieved != null)
			OnDamageRecieved(resultingDamage);

		if (destroyed && ActiveShips.Count == 11)
			Integrations.GameAnalyticsIntegrations.GAController.OnFirstBlood(Time.timeSinceLevelLoad);
	}

	private float CalcResultingDamage(Damage damage)
	{
		// Damage is zero when the target is already dead or on the instigator's team.
		return Dead || damage.Instigator.TeamIndex == TeamIndex ? 0 : damage.Ammount;
	}

	public void PlayDamageEffects(bool destroyed, EffectType effectType, Vector3 position)
	{
		if (effectType != EffectType.None)
		{
			string particleName = effectType == EffectType.Torpedo ? "TorpedoHit" : "ShipHit";
			var hitEffect = VisualEffect.GetEffect<ParticleEffect>(particleName);
			hitEffect.transform.position = position;
			hitEffect.Play();

            if (IsLocalPlayerShip)
                CameraArm.Instance.CameraShake.ShakeOnce(0.1f);
        }

		if (!destroyed)
			return;

		// The Destroyed flag and the destruction effect happen only on the destroying hit.
		Destroyed = true;

		ShipDestroyEffect destroyEffect = VisualEffect.GetEffect<ShipDestroyEffect>("ShipDestroy");
		destroyEffect.Target = this;
		destroyEffect.DestructionSource = position;
		destroyEffect.Play();
	}

	public PrimaryWeaponController GetCurrentWeaponController()
	{
		return GetWeaponController(WeaponType);
	}

	public PrimaryWeaponController GetWeaponController(WeaponType weaponType)
	{
		switch (weaponType)
		{
			case WeaponType.MainWeapon:
				return TurretController;
			case WeaponType.HomingRockets:
				return RocketController;
			case WeaponType.Torpedo:
				return TorpedoController;
			case WeaponType.PlaneSupport:
				return AviationController;
		}
		// Returns null for any weapon type not listed above.
		return null;
	}

	public bool CheckReachability(ShipController other, float maxDistance)
	{
		// A ship never counts as reachable from itself, and anything beyond maxDistance is
		// rejected before any raycast.
		if (other == this)
			return false;

		var direction = other.transform.position - transform.position;
		var distance = direction.magnitude;
		if (distance > maxDistance)
			return false;

		// Targets closer than 3 units count as reachable without any raycast.
		if (distance < 3.0f)
			return true;

		// The check follows an arc through a midpoint raised so each leg climbs 5 degrees. At a
		// distance of 20 the midpoint rises 10·tan5° ≈ 0.87 and each ray is 10/cos5° ≈ 10.04 long.
		// The first leg may hit nothing, but the second leg must hit the target.
		var center = (other.transform.position + transform.position) / 2.0f;
		var radius = (distance / 2.0f) / Mathf.Cos(Mathf.Deg2Rad * 5.0f);
		center.y += ((distance / 2.0f) * Mathf.Tan(Mathf.Deg2Rad * 5.0f));

		return CheckRayHit(transform.position, center, radius, other, true) && CheckRayHit(center, other.transform.position, radius, other, false);
	}

	private static bool CheckRayHit(Vector3 from, Vector3 to, float distance, ShipController target, bool allowNone)
	{
		var ray = new Ray(from, to - from);
		var hit = new RaycastHit();
		// A hit on any collider outside the target's hierarchy blocks the path, and hitting
		// nothing returns allowNone.
		if (Physics.Raycast(ray, out hit, distance, Layers.Masks.Damagable))
		{
			if (hit.collider != null && hit.collider.transform.IsChildOf(target.transform))
				return true;

			return false;
		}
		return allowNone;
	}

	#region Network client callbacks

	private void SpawnAbilities()
	{
		var firstAbilityName = Utils.GetFirstAbilityName(ShipStats);
		var secondAbilityName = Utils.GetSecondAbilityName(ShipStats);
		// The ability count is set from the number of non-empty names before spawning, and
		// SpawnAbility skips empty names.
		AbilityController.SetAbilitiesCount((Utils.IsNullOrEmpty(firstAbilityName) ? 0 : 1) + (Utils.IsNullOrEmpty(secondAbilityName) ? 0 : 1));
		SpawnAbility(firstAbilityName);
		SpawnAbility(secondAbilityName);
	}

	private void SpawnAbility(string abilityId)
	{
		if (string.IsNullOrEmpty(abilityId))
			return;

		// The view ID is allocated on the owner and sent AllViaServer, so every client, including
		// the sender, spawns the ability with the same ID.
		int viewId = PhotonNetwork.AllocateViewID();
		Utils.RPC(PhotonView, new System.Action<int, string>(SpawnAbilityRPC), PhotonTargets.AllViaServer, viewId, abilityId);
	}

	[PunRPC]
	private void SpawnAbilityRPC(int viewID, string abilityName)
	{
		AbilityController.SpawnAbility(viewID, abilityName);
	}

	private void InitializeWeapons()
	{
		for (int i = 0; i < WeaponSlots.Count; i++)
		{
			int viewId = PhotonNetwork.AllocateViewID();
			// Each weapon slot gets its own view ID; receivers find the slot by SlotID, and First
			// throws if none matches.
			Utils.RPC(PhotonView, new System.Action<int, int>(InitializeWeaponRPC), PhotonTargets.AllViaServer, viewId, WeaponSlots[i].SlotID);
		}
	}

	[PunRPC]
	private void InitializeWeaponRPC(int viewID, int slotID)
	{
		var slot = WeaponSlots.First(a => a.SlotID == slotID);
		slot.InitializeWeapon(viewID);
	}

	public void OptOutShip()
	{
		if (!WasOptOut)
		{
			// Turns off rendering, buoyancy, physics simulation, collisions and VFX renderers, and
			// the flag ensures this runs once per ship.
			WasOptOut = true;
			ShipView.RenderController.DisableShipRenderers();
			BuoyancyController.gameObject.SetActive(false);
			Rigidbody.isKinematic = true;
			Rigidbody.detectCollisions = false;
			ShipVFXController.DisableRenderers();
		}
	}

	#endregion

	#endregion

	public event System.Action<float> OnDamageRecieved;
	public static event System.Action<ShipController, ShipController> OnTargetHit;

	#region Private fields

	/// <summary>
	/// These static lists are shared by all instances; ships add themselves in Awake and remove
	/// themselves in OnDestroy.
	/// </summary>
	private static readonly List<ShipController> _ActiveShips = new List<ShipController>();
	private static readonly List<ShipController> _AllShips = new List<ShipController>();

	#endregion
}
