/*
 * Shared state for cells: a press callback and the selected index.
 */
using System;

namespace UnityEngine.UI.Extensions.Examples
{
    public class Example03ScrollViewContext
    {
        public Action<Example03ScrollViewCell> OnPressedCell;

        public int SelectedIndex;
    }
}
