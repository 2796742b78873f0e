/*
 * Local-player component that wires the ship to aiming, collision detection and battle statistics.
 * Awake grabs the ShipController and adds a FocusController. Start creates both detectors and
 * BattleStats, sets the tier from the selected ship's definition and subscribes to death, which
 * stops detection. Each frame Update passes an aim direction, distance and focused target to the
 * ship.
 */
using DraviBex.SharedLogic.Modules;
using UnityDI;

public class PlayerController : SingletonBehaviour<PlayerController>
{
	#region Statics

	public static PlayerController LocalPlayer	{ get { return Instance; } }

	#endregion

	public ShipController              ShipController              { get; private set; }
	public FocusController             FocusController             { get; private set; }
	public NavigationCollisionDetector NavigationCollisionDetector { get; private set; }
	public TorpedoCollisionDetector    TorpedoCollisionDetector    { get; private set; }
	public BattleStats                 BattleStats                 { get; private set; }

	#region Unity

	protected override void Awake()
	{
		base.Awake();

		// Only the instance that became the singleton is renamed.
		if (Instance == this)
			name += " Local";

		ShipController  = GetComponent<ShipController>();
		FocusController = gameObject.AddComponent<FocusController>();
	}

   void Start()
   {
      // Navigation checks every 0.35 s above speed 0.25 with a ray ten times speed; torpedo checks
      // every 0.25 s within 25 units.
      NavigationCollisionDetector = new NavigationCollisionDetector(ShipController, 0.35f, 0.25f, 10f);
      TorpedoCollisionDetector    = new TorpedoCollisionDetector(ShipController, 0.25f, 25f);
      // Built in Start, so AllShips and LocalPlayerShip must be populated by then.
      BattleStats                 = new BattleStats(ShipController.AllShips);
      var defsContainer = ContainerHolder.Container.Resolve<DefinitionsContainer>();
      ShipDef shipDef;
      // If the selected model has no definition, the tier keeps its default.
      if (defsContainer.Defs.ShipDefDict.TryGetValue(Backend.SelectedShip.ShipModelID, out shipDef))
      {
         BattleStats.SetTier(shipDef.Tier);   
      }
      ShipController.OnDeath += OnShipDeath;
   }

	void OnShipDeath(ShipController ship)
	{
		if (ship == ShipController)
			StopDetection();	
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

      ShipController.OnDeath -= OnShipDeath;
		StopDetection();

		Destroy(FocusController);
	}
   
	void Update()
	{
		// The aim vector is measured from LocalPlayerShip.
		var aim = GetAimPosition() - ShipController.LocalPlayerShip.transform.position;
		ShipController.SetAimDirection(aim.normalized);
		ShipController.SetAimDistance(aim.magnitude);
		ShipController.SetAimTarget(FocusController.FocusedShip);
	}

   UnityEngine.Vector3 GetAimPosition()
   {
      if (CameraArm.Instance == null)
         return UnityEngine.Vector3.zero;

      var aim = CameraArm.Instance.GetCenterPoint();

      if (FocusController.FocusedShip != null)
      {
         var targetShip = FocusController.FocusedShip;

         if (ShipController.WeaponType == WeaponType.Turret)
         {
            // Adding target velocity vector
            var direction        = transform.position - targetShip.transform.position;
            var distance         = direction.magnitude;
            var normalizedOffset = direction / distance;   // Normalized
            // Lead uses projectile flight time; example: distance 100 at speed 50 is 2 s, so a
            // target closing at 5 shifts aim 10 units toward this ship. Sideways target motion is
            // ignored.
            var elapsedTime      = distance / ShipController.TurretController.ProjectileSpeed;
            var added            = UnityEngine.Vector3.Dot(targetShip.Velocity, normalizedOffset) * elapsedTime;

            aim += normalizedOffset * added;
         }
      }

      return aim;
   }
	#endregion

	private void StopDetection()
	{
		NavigationCollisionDetector.StopDetection();
		TorpedoCollisionDetector.StopDetection();
	}
}
