// Stand-in for the UI extensions library: FancyScrollView<TData> and FancyScrollView<TData, TContext>, a scroll view that makes its cells from a cell prefab and gives each its data and position.
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    public abstract class FancyScrollView<TData> : MonoBehaviour
    {
        // Set by the scene: the cell prefab (holding a FancyScrollViewCell<TData>) and where its copies go.
        [SerializeField] protected GameObject cellBase;
        [SerializeField] protected Transform cellContainer;

        protected List<TData> cellData = new List<TData>();

        readonly List<FancyScrollViewCell<TData>> cells = new List<FancyScrollViewCell<TData>>();
        float currentPosition;

        protected void Awake()
        {
            if (cellBase == null || cellBase.GetComponent<FancyScrollViewCell<TData>>() == null)
                Debug.LogError(name + ": the cell prefab holds no " + typeof(FancyScrollViewCell<TData>).Name);
        }

        // One cell a data item, made from the prefab as needed; cells beyond the data are hidden.
        protected void UpdateContents()
        {
            while (cells.Count < cellData.Count)
            {
                GameObject go = Instantiate(cellBase, cellContainer != null ? cellContainer : transform);
                go.SetActive(true);
                var cell = go.GetComponent<FancyScrollViewCell<TData>>();
                cells.Add(cell);
                CellMade(cell);
            }
            for (int i = 0; i < cells.Count; i++)
            {
                FancyScrollViewCell<TData> cell = cells[i];
                cell.DataIndex = i;
                cell.SetVisible(i < cellData.Count);
                if (i < cellData.Count) cell.UpdateContent(cellData[i]);
            }
            UpdatePosition(currentPosition);
        }

        // The scroll position in cells: each shown cell gets its distance from it (0 for the current cell).
        protected void UpdatePosition(float position)
        {
            currentPosition = position;
            for (int i = 0; i < cells.Count && i < cellData.Count; i++)
                cells[i].UpdatePosition(i - position);
        }

        internal virtual void CellMade(FancyScrollViewCell<TData> cell) { }
    }

    // The form whose cells share a context object with the view.
    public abstract class FancyScrollView<TData, TContext> : FancyScrollView<TData> where TContext : class
    {
        TContext context;
        readonly List<FancyScrollViewCell<TData, TContext>> contextCells = new List<FancyScrollViewCell<TData, TContext>>();

        protected void SetContext(TContext context)
        {
            this.context = context;
            foreach (var cell in contextCells) cell.SetContext(context);
        }

        internal override void CellMade(FancyScrollViewCell<TData> cell)
        {
            if (cell is FancyScrollViewCell<TData, TContext> withContext)
            {
                contextCells.Add(withContext);
                withContext.SetContext(context);
            }
        }
    }
}
