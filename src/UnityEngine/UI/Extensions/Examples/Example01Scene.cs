/*
 * On start, builds twenty cells with messages "Cell 0" through "Cell 19" and hands them to the
 * scroll view.
 */
using System;
using System.Linq;

namespace UnityEngine.UI.Extensions.Examples
{
    public class Example01Scene : MonoBehaviour
    {
        [SerializeField] Example01ScrollView scrollView = default;

        // Use this for initialization
        void Start()
        {
            var cellDataList = Enumerable.Range(0, 20).Select(i => new Example01CellDto { Message = "Cell " + i }).ToList();
            scrollView.UpdateData(cellDataList);
        }
    }
}
