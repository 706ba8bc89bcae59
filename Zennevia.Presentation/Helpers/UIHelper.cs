using System.Windows;
using System.Windows.Media;

namespace Zennevia.Wpf.Helpers
{
    /// <summary>
    /// Element tree helpers.
    /// </summary>
    public static class UIHelper
    {
        /// <summary>
        /// Returns the nearest ancestor of the given type, or null when there is none. The visual
        /// tree is followed, and the logical tree where an element has no visual parent.
        /// </summary>
        /// <typeparam name="T">The ancestor type.</typeparam>
        /// <param name="child">The element to start from.</param>
        public static T TryFindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = GetParent(child);
            while (parent != null)
            {
                T found = parent as T;
                if (found != null)
                {
                    return found;
                }
                parent = GetParent(parent);
            }
            return null;
        }

        private static DependencyObject GetParent(DependencyObject child)
        {
            DependencyObject parent = null;
            if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
            {
                parent = VisualTreeHelper.GetParent(child);
            }
            return parent ?? LogicalTreeHelper.GetParent(child);
        }
    }
}
