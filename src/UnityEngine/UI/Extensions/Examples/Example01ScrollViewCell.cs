namespace UnityEngine.UI.Extensions.Examples
{
    public class Example01ScrollViewCell : FancyScrollViewCell<Example01CellDto>
    {
        [SerializeField] Text message = default;
        [SerializeField] float cellSpacing = 100f;

        /// <summary>
        /// Shows the item's message.
        /// </summary>
        public override void UpdateContent(Example01CellDto itemData)
        {
            message.text = itemData.Message;
        }

        /// <summary>
        /// position is the distance in cells from the view's scroll position; cells stack downwards.
        /// </summary>
        public override void UpdatePosition(float position)
        {
            transform.localPosition = new Vector3(0, -position * cellSpacing, 0);
        }
    }
}
