// Stand-in for Unity's engine: UnityEngine.EventSystems input modules and EventSystem settings (the host sends pointer events itself).
namespace UnityEngine.EventSystems
{
    public partial class EventSystem
    {
        [SerializeField] int m_DragThreshold = 10;

        public int pixelDragThreshold { get => m_DragThreshold; set => m_DragThreshold = value; }
    }

    // Input modules turn device input into events; here the host sends pointer events directly, so a module
    // only keeps whether it is enabled.
    [RequireComponent(typeof(EventSystem))]
    public abstract partial class BaseInputModule : UIBehaviour { }

    public abstract partial class PointerInputModule : BaseInputModule { }

    public partial class StandaloneInputModule : PointerInputModule { }
}
