/*
 * A WPF grid for the learning section that implements IRefreshable. Refresh and the tab-selection
 * handler have empty bodies, so Refresh never invokes its completion callback and a tab selection
 * changes nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Xceed.Wpf.Toolkit;

namespace MarketingPlatform.Client.Learning
{
    /// <summary>
    /// LearningWrapper.xaml 的交互逻辑
    /// </summary>
    public partial class LearningWrapper : Grid, IRefreshable
    {
        public LearningWrapper()
        {
            InitializeComponent();
        }

        public void Refresh(Action completedCallback = null)
        {

        }

        private void TabMain_TabItemSelected(object sender, TabItemSelectedEventArgs args)
        {

        }
    }
}
