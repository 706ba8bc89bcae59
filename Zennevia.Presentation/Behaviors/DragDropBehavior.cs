using System.Collections;
using System.Windows.Controls;

namespace Zennevia.Wpf.Behaviors
{
    /// <summary>
    /// Drag and drop between items controls.
    /// </summary>
    public static class DragDropBehavior
    {
        /// <summary>
        /// Item helpers.
        /// </summary>
        public static class Helper
        {
            /// <summary>
            /// Inserts an item in the control's ItemsSource, or in its Items when it has none.
            /// </summary>
            /// <param name="itemsControl">The items control.</param>
            /// <param name="item">The item.</param>
            /// <param name="insertIndex">The index to insert at.</param>
            public static void AddItem(ItemsControl itemsControl, object item, int insertIndex)
            {
                if (itemsControl.ItemsSource != null)
                {
                    ((IList)itemsControl.ItemsSource).Insert(insertIndex, item);
                }
                else
                {
                    itemsControl.Items.Insert(insertIndex, item);
                }
            }
        }
    }
}
