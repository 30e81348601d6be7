/*
 * Adds drag-to-reorder to a ListBox. A left press on an element marked IsDragElement, or inside
 * one, records its item container and the press point. Moving past the system drag distance starts
 * a move drag carrying that container, and dropping it on a different item raises the bubbling
 * Reorder event. Items are not moved here; a Reorder handler has to change the collection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ElsaRa
{
    /// <summary>
    /// A list box whose items are dragged by an element marked with IsDragElement. Dropping an
    /// item on another raises Reorder from the list box.
    /// </summary>
    public class ReorderListBox : ListBox
    {
        public static readonly DependencyProperty IsDragElementProperty = DependencyProperty.RegisterAttached(
            "IsDragElement", typeof(bool), typeof(ReorderListBox), new PropertyMetadata(false));

        public static readonly RoutedEvent ReorderEvent = EventManager.RegisterRoutedEvent(
            "Reorder", RoutingStrategy.Bubble, typeof(EventHandler<ReorderEventArgs>), typeof(ReorderListBox));

        /// <summary>
        /// Holds the container armed by the last press. It is cleared on each press and when a drag
        /// starts, so one press starts at most one drag.
        /// </summary>
        private ListBoxItem dragContainer;
        private Point dragStart;

        public ReorderListBox()
        {
            AllowDrop = true;
        }

        public event EventHandler<ReorderEventArgs> Reorder
        {
            add { AddHandler(ReorderEvent, value); }
            remove { RemoveHandler(ReorderEvent, value); }
        }

        public static void SetIsDragElement(UIElement element, bool value)
        {
            element.SetValue(IsDragElementProperty, value);
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            dragContainer = null;
            // Walks from the pressed element up to the list box itself and stops at the first
            // marked element. A press anywhere else leaves nothing armed.
            for (DependencyObject element = e.OriginalSource as DependencyObject; element != null && element != this; element = GetParent(element))
            {
                if ((bool)element.GetValue(IsDragElementProperty))
                {
                    dragContainer = FindContainer(element);
                    dragStart = e.GetPosition(this);
                    break;
                }
            }
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (dragContainer == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            Vector moved = e.GetPosition(this) - dragStart;
            // Example: with a horizontal and vertical threshold of 4, a move of (3, 5) starts a
            // drag because Y exceeds its threshold.
            if (Math.Abs(moved.X) > SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(moved.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                ListBoxItem container = dragContainer;
                // The field is cleared first because DoDragDrop runs until the drag ends. Mouse
                // moves raised meanwhile then cannot start a second drag.
                dragContainer = null;
                DragDrop.DoDragDrop(container, new DataObject(typeof(ListBoxItem), container), DragDropEffects.Move);
            }
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            ListBoxItem itemContainer = e.Data.GetData(typeof(ListBoxItem)) as ListBoxItem;
            // The target is the item under the drop point. A drop on empty space or on the dragged
            // item itself raises nothing.
            ListBoxItem toContainer = FindContainer(e.OriginalSource as DependencyObject);
            if (itemContainer != null && toContainer != null && itemContainer != toContainer)
            {
                RaiseEvent(new ReorderEventArgs(ReorderEvent, this, itemContainer, toContainer));
            }
        }

        private ListBoxItem FindContainer(DependencyObject element)
        {
            // Climbs until a ListBoxItem is found, returning null if none lies above.
            while (element != null && !(element is ListBoxItem))
            {
                element = GetParent(element);
            }
            return element as ListBoxItem;
        }

        // A mouse event may start at a text element, which has no visual parent.
        private static DependencyObject GetParent(DependencyObject element)
        {
            return element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
        }
    }
}
