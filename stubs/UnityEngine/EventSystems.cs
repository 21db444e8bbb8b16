// Stand-in for the Unity engine: the event system answers whether the pointer is over the UI, as
// the host set it.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        public bool pointerOverGameObject;

        public EventSystem()
        {
            current = this;
        }

        public bool IsPointerOverGameObject()
        {
            return pointerOverGameObject;
        }
    }

    public class PointerEventData
    {
    }
}
