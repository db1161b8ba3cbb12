using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Host-only parts of the example scenes: what a player would see on screen (a value the
    /// example keeps, written into a Text each frame) and where the mouse is put.
    /// </summary>
    public class ExampleReadout : MonoBehaviour
    {
        public Func<string> read;

        // Last in the frame (the menus set their status while drawing), so the text shows this frame's value.
        void OnGUI()
        {
            if (read != null) GetComponent<Text>().text = read();
        }
    }

    /// <summary>A spot on the screen: pressing it puts the mouse there.</summary>
    public class ExampleMousePad : MonoBehaviour, IPointerDownHandler
    {
        public Vector3 point;

        public void OnPointerDown(PointerEventData eventData) => EngineHost.MousePosition = point;
    }

    /// <summary>An object a VR cursor points at: it says whether the cursor is over it and counts the cursor's presses (submits).</summary>
    public class ExampleVRTarget : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISubmitHandler
    {
        public Text label;
        int presses;

        void Start() => label.text = "cursor away";
        public void OnPointerEnter(PointerEventData eventData) => label.text = "cursor over";
        public void OnPointerExit(PointerEventData eventData) => label.text = "cursor away";
        public void OnSubmit(BaseEventData eventData) => label.text = "pressed " + (++presses);
    }
}
