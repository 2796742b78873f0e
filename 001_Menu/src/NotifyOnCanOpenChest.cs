/*
 * Marks the chest openable in ChestSceneManager on entering this animator state.
 */
using UnityEngine;

public class NotifyOnCanOpenChest : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ChestSceneManager.Instance.MarkChestOpenable();
    }
}
