// Part of the plain Unity engine stand-in: UnityEngine.EventSystems (the base of the UI components).
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}
