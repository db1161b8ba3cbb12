// Stand-in for the UI extensions library: FancyScrollViewCell<TData> and FancyScrollViewCell<TData, TContext>, the cells a FancyScrollView fills.
namespace UnityEngine.UI.Extensions
{
    public abstract class FancyScrollViewCell<TData> : MonoBehaviour
    {
        // Which data item the cell shows.
        public int DataIndex { get; set; }

        public virtual void SetVisible(bool visible) => gameObject.SetActive(visible);

        public abstract void UpdateContent(TData itemData);

        // position: the cell's distance in cells from the view's scroll position.
        public abstract void UpdatePosition(float position);
    }

    public abstract class FancyScrollViewCell<TData, TContext> : FancyScrollViewCell<TData> where TContext : class
    {
        protected TContext Context { get; private set; }

        public virtual void SetContext(TContext context) => Context = context;
    }
}
