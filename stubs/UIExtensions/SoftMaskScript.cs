// Stand-in for the UI extensions library: SoftMaskScript, a soft mask; nothing is drawn, it keeps its cut-off.
namespace UnityEngine.UI.Extensions
{
    public class SoftMaskScript : MonoBehaviour
    {
        // How much of the masked image shows, 0 to 1.
        public float CutOff;
    }
}
