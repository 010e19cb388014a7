// Stand-in for the engine's UI event system: UIBehaviour, the base of the UI components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
