/*
 * Map items control that adds single selection to items placed on a map. Tapping an item's
 * container sets SelectedValue to that item, tapping the map elsewhere clears it while
 * EnableTapCancel is on, and removing or resetting items drops a selection that has gone. Every
 * change of SelectedValue moves the old item's container to the "Common" visual state and the new
 * one's to "Selected", then raises SelectionChanged with at most one removed and one added item.
 * Tap handlers are attached to containers as they are prepared and detached when they are cleared.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Microsoft.Phone.Controls.Maps;
using System.Windows;
using System.Collections.Specialized;
using System.Windows.Input;

namespace MyJourney.App
{
    public class MapItemsSelector : MapItemsControl
    {
        /// <summary>
        /// When true, which is the default, a tap on the map outside any item clears the selection.
        /// </summary>
        public static readonly DependencyProperty EnableTapCancelProperty =
                    DependencyProperty.Register("EnableTapCancel", typeof(bool), typeof(MapItemsSelector), new PropertyMetadata(true));

        /// <summary>
        /// When false, tapping an item neither selects it nor marks the tap handled, so the tap
        /// goes on to the map.
        /// </summary>
        public static readonly DependencyProperty EnableSelectProperty =
            DependencyProperty.Register("EnableSelect", typeof(bool), typeof(MapItemsSelector), new PropertyMetadata(true));

        public static readonly DependencyProperty SelectedValueProperty =
            DependencyProperty.Register("SelectedValue", typeof(object), typeof(MapItemsSelector), new PropertyMetadata(null, new PropertyChangedCallback(OnSelectedValuePropertyChanged)));

        /// <summary>
        /// Attached flag that any DependencyObject can carry, read and written through
        /// GetIsSelected and SetIsSelected; defaults to false.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.RegisterAttached("IsSelected", typeof(bool), typeof(MapItemsSelector), new PropertyMetadata(false));
        public MapItemsSelector()
            : base()
        {
            this.Loaded += new RoutedEventHandler(MapItemsSelector_Loaded);
        }

        /// <summary>
        /// ParentMap is reached only once loaded. Removing the handler before adding it keeps a
        /// single subscription when Loaded fires again, for example after the control leaves the
        /// tree and returns.
        /// </summary>
        void MapItemsSelector_Loaded(object sender, RoutedEventArgs e)
        {
            this.ParentMap.Tap -= new EventHandler<GestureEventArgs>(ParentMap_Tap);
            this.ParentMap.Tap += new EventHandler<GestureEventArgs>(ParentMap_Tap);
        }

        void ParentMap_Tap(object sender, GestureEventArgs e)
        {
            if (EnableTapCancel)
            {
                CancelItemSelected();
            }
        }

        public bool EnableTapCancel
        {
            get { return (bool)GetValue(EnableTapCancelProperty); }
            set { SetValue(EnableTapCancelProperty, value); }
        }

        public bool EnableSelect
        {
            get { return (bool)GetValue(EnableSelectProperty); }
            set { SetValue(EnableSelectProperty, value); }
        }

        public object SelectedValue
        {
            get { return (object)GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }

        private static void OnSelectedValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((MapItemsSelector)sender).OnSelectedValueChanged(args.OldValue, args.NewValue);
        }

        /// <summary>
        /// Containers are found from the item values; an item with no generated container, such as
        /// one already removed, gets no visual change, but the event is still raised. The bool
        /// argument picks the overload that sets the state directly instead of comparing items.
        /// </summary>
        private void OnSelectedValueChanged(object oldObj, object newObj)
        {
            if (oldObj != null)
            {
                Control ct = ItemContainerGenerator.ContainerFromItem(oldObj) as Control;
                if (ct != null)
                {
                    SetItemUISelectionStatu(ct, false);
                }
            }
            if (newObj != null)
            {
                Control ctForNewSelection = ItemContainerGenerator.ContainerFromItem(newObj) as Control;
                if (ctForNewSelection != null)
                {
                    SetItemUISelectionStatu(ctForNewSelection, true);
                }
            }
            this.NotifySelectionChanged(oldObj, newObj);
        }

        /// <summary>
        /// Remove and Replace clear the selection only if the selected item is among the old items;
        /// Reset always clears it. Each clear goes through the SelectedValue setter, so
        /// SelectionChanged reports the lost item as removed. Add and Move leave the selection
        /// untouched.
        /// </summary>
        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    {
                        if (e.OldItems.Contains(SelectedValue))
                        {
                            this.SelectedValue = null;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    this.SelectedValue = null;
                    break;
                default:
                    break;
            }
        }

        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// Null on either side becomes an empty array. Example: with item A selected, a tap on the
        /// map raises removed [A] and added [].
        /// </summary>
        private void NotifySelectionChanged(object oldObj, object newObj)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new SelectionChangedEventArgs(oldObj == null ? new object[] { } : new object[] { oldObj },
                    newObj == null ? new object[] { } : new object[] { newObj }));
            }
        }

        public static void SetIsSelected(DependencyObject item, bool isSelected)
        {
            item.SetValue(IsSelectedProperty, isSelected);
        }

        public static bool GetIsSelected(DependencyObject item)
        {
            return (bool)item.GetValue(IsSelectedProperty);
        }

        /// <summary>
        /// Compares by reference with ==, so an equal but distinct object counts as not selected.
        /// </summary>
        protected void SetItemUISelectionStatu(Control container, object content)
        {
            if (content == SelectedValue)
            {
                VisualStateManager.GoToState(container, "Selected", true);
            }
            else
            {
                VisualStateManager.GoToState(container, "Common", true);
            }
        }

        /// <summary>
        /// Looks up the item behind the container and compares it by reference with SelectedValue.
        /// </summary>
        protected void SetItemUISelectionStatu(Control container)
        {
            object item = ItemContainerGenerator.ItemFromContainer(container);
            if (item == SelectedValue)
            {
                VisualStateManager.GoToState(container, "Selected", true);
            }
            else
            {
                VisualStateManager.GoToState(container, "Common", true);
            }
        }

        protected void SetItemUISelectionStatu(Control container, bool isSelected)
        {
            if (isSelected)
            {
                VisualStateManager.GoToState(container, "Selected", true);
            }
            else
            {
                VisualStateManager.GoToState(container, "Common", true);
            }
        }
        /// <summary>
        /// Each prepared container is expected to be a FrameworkElement; it gets a Tap handler that
        /// ClearContainerForItemOverride takes off again, so reused containers do not collect
        /// duplicate handlers.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            FrameworkElement fe = element as FrameworkElement;
            fe.Tap += new EventHandler<GestureEventArgs>(container_Tap);
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            (element as FrameworkElement).Tap -= new EventHandler<GestureEventArgs>(container_Tap);
        }
        /// <summary>
        /// Marking the tap handled stops it bubbling on to the map's Tap handler, which would
        /// otherwise clear the selection just made.
        /// </summary>
        void container_Tap(object sender, GestureEventArgs e)
        {
            if (EnableSelect)
            {
                object item = ItemContainerGenerator.ItemFromContainer(sender as DependencyObject);
                this.SelectedValue = item;
                e.Handled = true;
            }
        }


        void CancelItemSelected()
        {
            this.SelectedValue = null;
        }
    }
}
