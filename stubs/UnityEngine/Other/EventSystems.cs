// Stand-in for UnityEngine.EventSystems.EventSystem: no Unity UI events headless; current stays null unless the host sets it.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}
