// Stand-in written for this client (only what it uses): a tab control that raises TabItemSelected.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class TabGroupControl : TabControl
    {
        /// <summary>
        /// Raised after the selected tab changes, with the newly selected tab.
        /// </summary>
        public event EventHandler<TabItemSelectedEventArgs> TabItemSelected;

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TabItem();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            object item = SelectedItem;
            var tabItem = item as TabItem ?? (item == null ? null : ItemContainerGenerator.ContainerFromItem(item) as TabItem);
            if (tabItem != null)
            {
                TabItemSelected?.Invoke(this, new TabItemSelectedEventArgs(tabItem));
            }
        }
    }

    public class TabItem : System.Windows.Controls.TabItem
    {
    }

    public class TabItemSelectedEventArgs : EventArgs
    {
        public TabItemSelectedEventArgs(TabItem tabItem)
        {
            TabItem = tabItem;
        }

        public TabItem TabItem { get; private set; }
    }
}
