// Stand-in for the Unity engine (see README.md): UI components.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
    }
}
