/*
 * Builds the tree each AI ship runs. An ExecuteAllTask holds three branches: ability use, attack
 * (find target, then attack), and movement. The movement branch first selects a destination in
 * order: combat position, capturing the current or a newly chosen control point, the existing
 * destination, or a random one. It then runs MoveToTask.
 */
using Tools.BehaviourTree;
using UnityEngine;

public class ShipBTBuilder : BehaviourTreeBuilder<ShipBTBuilder> {
	public override BehaviourTree Build() {
		BehaviourTree tree = new BehaviourTree();
		ExecuteAllTask executor = tree.AddChild<ExecuteAllTask>();

		UseAbilityTask abilityTask = executor.AddChild<UseAbilityTask>();

		SequenceTask attackBranch = executor.AddChild<SequenceTask>();
		attackBranch.AddChild<FindTargetTask>();
		attackBranch.AddChild<AttackTargetTask>();

		SequenceTask combatBranch = executor.AddChild<SequenceTask>();
		SelectorTask targetSelector = combatBranch.AddChild<SelectorTask>();
		CombatDestinationTask combatDestinationTask = targetSelector.AddChild<CombatDestinationTask>();

		SelectorTask captureDestinationSelector = targetSelector.AddChild<SelectorTask>();
		captureDestinationSelector.AddChild<CaptureCPTask>();
		captureDestinationSelector.AddChild<SelectCaptureCPTask>();

		SelectorTask noTargetSelector = targetSelector.AddChild<SelectorTask>();
		noTargetSelector.AddChild<CheckDestinationTask>();
		noTargetSelector.AddChild<SetRandomDestinationTask>();

		combatBranch.AddChild<MoveToTask>();
		return tree;
	}
}
