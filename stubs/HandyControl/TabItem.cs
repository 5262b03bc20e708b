// Stand-in for HandyControl.Controls.TabItem (the HandyControl package is not served by the
// package registry): a tab whose header can show a close button. A click on it raises Closing and
// then takes the tab out of the collection that its TabControl shows.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace HandyControl.Controls
{
    public class TabItem : System.Windows.Controls.TabItem
    {
        private bool _showCloseButton;

        public event EventHandler Closing;

        /// <summary>Kept only; no context menu is shown.</summary>
        public bool ShowContextMenu { get; set; }

        public bool ShowCloseButton
        {
            get { return _showCloseButton; }
            set
            {
                _showCloseButton = value;
                HeaderTemplate = value ? CloseButtonHeader() : null;
            }
        }

        private DataTemplate CloseButtonHeader()
        {
            var header = new FrameworkElementFactory(typeof(ContentPresenter));
            header.SetValue(ContentPresenter.ContentProperty, new Binding());
            header.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            var button = new FrameworkElementFactory(typeof(Button));
            button.SetValue(ContentControl.ContentProperty, "×");
            button.SetValue(FrameworkElement.MarginProperty, new Thickness(6, 0, 0, 0));
            button.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) => Close()));
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            panel.AppendChild(header);
            panel.AppendChild(button);
            return new DataTemplate { VisualTree = panel };
        }

        private void Close()
        {
            Closing?.Invoke(this, EventArgs.Empty);
            var owner = ItemsControl.ItemsControlFromItemContainer(this);
            if (owner?.ItemsSource is IList items)
            {
                items.Remove(this);
            }
            else
            {
                owner?.Items.Remove(this);
            }
        }
    }
}
