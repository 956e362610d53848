// Stand-in for the Behavior Designer plug-in (written from its callers in src): the tree component;
// src only finds it and switches it off (Behaviour.enabled).
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class BehaviorTree : Behaviour
    {
    }
}
