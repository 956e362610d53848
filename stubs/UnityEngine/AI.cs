// Stand-in for the Unity engine (no renderer, physics, sound or scene files): UnityEngine.AI. There is no navigation
// mesh: an agent is only a component that scripts switch on and off.
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour { }
}
