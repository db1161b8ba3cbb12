/*
 * An example scroll view: Awake runs the base setup and follows the position controller, and
 * UpdateData swaps in new cells.
 */
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions.Examples
{
    public class Example01ScrollView : FancyScrollView<Example01CellDto>
    {
        [SerializeField] ScrollPositionController scrollPositionController = default;

        new void Awake()
        {
            base.Awake();

            this.scrollPositionController.OnUpdatePosition.AddListener(UpdatePosition);
        }

        public void UpdateData(List<Example01CellDto> data)
        {
            cellData = data;
            // The controller learns the new count before the cells are redrawn.
            scrollPositionController.SetDataCount(cellData.Count);
            UpdateContents();
        }
    }
}
