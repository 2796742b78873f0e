/*
 * Empty serializable base for data shared between the tasks of a tree.
 */
using System;
using UnityEngine;

namespace Tools.BehaviourTree {
	[Serializable]
	public class Blackboard 
    {

    }
}
