/*
 * Searches a visual tree depth-first for a descendant of a given type. Children are visited in
 * index order, and each child is tested before its own subtree.
 */
using System.Windows;
using System.Windows.Media;

namespace ElsaRa
{
    public static class AutoScroller
    {
        /// <summary>
        /// The first visual descendant of type T, or null.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // A matching child is returned without looking below it. Otherwise the search
                // recurses into the child's subtree, and a null result moves on to the next
                // sibling.
                T found = child as T ?? FindChild<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
