namespace UnityEngine.UI.Extensions.Examples
{
    public class Example03ScrollViewCell : FancyScrollViewCell<Example03CellDto, Example03ScrollViewContext>
    {
        [SerializeField] Text message = default;
        [SerializeField] Image image = default;
        [SerializeField] Button button = default;
        [SerializeField] float cellSpacing = 100f;

        static readonly Color selectedColor = new Color(0f, 1f, 1f, 1f);
        static readonly Color normalColor = Color.white;

        void Start()
        {
            button.onClick.AddListener(OnPressedCell);
        }

        /// <summary>
        /// Shows the item's message; the selected cell is tinted.
        /// </summary>
        public override void UpdateContent(Example03CellDto itemData)
        {
            message.text = itemData.Message;

            if (Context != null)
            {
                image.color = Context.SelectedIndex == DataIndex ? selectedColor : normalColor;
            }
        }

        /// <summary>
        /// position is the distance in cells from the view's scroll position; cells stack downwards.
        /// </summary>
        public override void UpdatePosition(float position)
        {
            transform.localPosition = new Vector3(0, -position * cellSpacing, 0);
        }

        void OnPressedCell()
        {
            if (Context != null)
            {
                Context.OnPressedCell(this);
            }
        }
    }
}
