using System.Collections.Generic;

namespace UnityEngine.UI.Extensions.Examples
{
    public class Example03ScrollView : FancyScrollView<Example03CellDto, Example03ScrollViewContext>
    {
        [SerializeField] ScrollPositionController scrollPositionController = default;

        Example03ScrollViewContext context = new Example03ScrollViewContext();

        /// <summary>
        /// new hides the base Awake, so base.Awake has to be called explicitly.
        /// </summary>
        new void Awake()
        {
            base.Awake();

            this.scrollPositionController.OnUpdatePosition.AddListener(UpdatePosition);

            // Cells report presses through the context they share with the view.
            context.OnPressedCell = OnPressedCell;
            SetContext(context);
        }

        public void UpdateData(List<Example03CellDto> data)
        {
            cellData = data;
            // Count is passed before UpdateContents so positions cover the new list.
            scrollPositionController.SetDataCount(cellData.Count);
            UpdateContents();
        }

        /// <summary>
        /// The pressed cell becomes the selected one; every cell is refreshed to show it.
        /// </summary>
        void OnPressedCell(Example03ScrollViewCell cell)
        {
            context.SelectedIndex = cell.DataIndex;
            UpdateContents();
        }
    }
}
