// Stand-in for the Unity engine (see README.md): event delegates.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
