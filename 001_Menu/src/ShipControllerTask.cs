/*
 * Base for ship tree tasks. Init caches the executing AIController, its ShipController and the
 * blackboard, so subclasses overriding Init must call base.Init before using them. Begin does
 * nothing.
 */
using Tools.BehaviourTree;

public abstract class ShipControllerTask : Task {
	#region Base methods

	public override void Init() {
		AIController = (AIController)BehaviourTree.Executor;
		ShipController = AIController.ShipController;
		ShipBlackboard = (ShipBlackboard)BehaviourTree.Blackboard;
	}

	public override void Begin() {
	}
	#endregion

	#region Properties

	protected AIController AIController { get; private set; }
	protected ShipController ShipController { get; private set; }
	protected ShipBlackboard ShipBlackboard { get; private set; }

	#endregion
}
