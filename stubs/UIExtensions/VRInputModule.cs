// Stand-in for the UI extensions library: VRInputModule, the input module a VR cursor drives: the cursor's position, and enter, exit and submit on the objects it touches.
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public class VRInputModule : BaseInputModule
    {
        public static Vector3 cursorPosition;

        public static void PointerEnter(GameObject obj)
        {
            var data = Data(obj);
            foreach (IPointerEnterHandler h in Handlers<IPointerEnterHandler>(obj)) h.OnPointerEnter(data);
        }

        public static void PointerExit(GameObject obj)
        {
            var data = Data(obj);
            foreach (IPointerExitHandler h in Handlers<IPointerExitHandler>(obj)) h.OnPointerExit(data);
        }

        public static void PointerSubmit(GameObject obj)
        {
            var data = Data(obj);
            foreach (ISubmitHandler h in Handlers<ISubmitHandler>(obj)) h.OnSubmit(data);
        }

        static PointerEventData Data(GameObject obj) =>
            new PointerEventData(EventSystem.current) { position = cursorPosition, pointerEnter = obj, pointerPress = obj };

        static T[] Handlers<T>(GameObject obj) where T : class
        {
            if (obj == null || !obj.activeInHierarchy) return new T[0];
            return System.Array.FindAll(obj.GetComponents<T>(), h => !(h is Behaviour b) || b.isActiveAndEnabled);
        }
    }
}
