using System.Windows;
using System.Windows.Controls;

namespace ElsaRa
{
    /// <summary>
    /// ItemContainer is the dragged item, ToContainer the item it was dropped on.
    /// </summary>
    public class ReorderEventArgs : RoutedEventArgs
    {
        public ReorderEventArgs(RoutedEvent routedEvent, object source, ListBoxItem itemContainer, ListBoxItem toContainer)
            : base(routedEvent, source)
        {
            ItemContainer = itemContainer;
            ToContainer = toContainer;
        }

        public ListBoxItem ItemContainer { get; }

        public ListBoxItem ToContainer { get; }
    }
}
