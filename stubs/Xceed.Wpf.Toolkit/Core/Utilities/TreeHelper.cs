// Stand-in written for this client (only what it uses): walks the visual and logical trees.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Xceed.Wpf.Toolkit.Core.Utilities
{
    public static class TreeHelper
    {
        /// <summary>
        /// The nearest ancestor of type T (the element itself is not counted): visual parent first, logical
        /// parent where there is no visual one. Null when there is none.
        /// </summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = GetParent(parent);
            }
            return (T)parent;
        }

        /// <summary>
        /// Every logical descendant of type T, depth first.
        /// </summary>
        public static IEnumerable<T> FindLogicalChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                var dependencyObject = child as DependencyObject;
                if (dependencyObject == null)
                {
                    continue;
                }
                if (dependencyObject is T)
                {
                    yield return (T)dependencyObject;
                }
                foreach (T descendant in FindLogicalChildren<T>(dependencyObject))
                {
                    yield return descendant;
                }
            }
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            DependencyObject parent = null;
            if (element is Visual || element is Visual3D)
            {
                parent = VisualTreeHelper.GetParent(element);
            }
            return parent ?? LogicalTreeHelper.GetParent(element);
        }
    }
}
