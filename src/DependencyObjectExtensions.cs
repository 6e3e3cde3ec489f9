/*
 * Finds the parent of a WPF element by trying, in order, the content-element parent, the logical
 * parent and then the visual parent. ContentElement and FrameworkElement are handled separately,
 * and VisualTreeHelper is the last resort.
 */
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;

namespace Order
{
    /// <summary>
    /// Provides extension methods for walking up the element tree.
    /// </summary>
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// works around VisualTreeHelper.GetParent problems by falling back to LogicalTree.Parent
        /// </summary>
        public static DependencyObject GetParentObject(this DependencyObject child)
        {
            // A null child has no parent, so null is returned at once.
            if (child == null) return null;

            ContentElement contentElement = child as ContentElement;
            if (contentElement != null)
            {
                // For a content element, the content parent is tried first. If that is null, the
                // logical Parent is tried, but only for a FrameworkContentElement. The visual tree
                // is never consulted for content elements.
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;

                FrameworkContentElement fce = contentElement as FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }

            FrameworkElement frameworkElement = child as FrameworkElement;
            if (frameworkElement != null)
            {
                DependencyObject parent = frameworkElement.Parent;
                if (parent != null) return parent;
            }

            // This is reached for a FrameworkElement with no logical parent, or for any other
            // visual.
            return VisualTreeHelper.GetParent(child);
        }

    }
}
