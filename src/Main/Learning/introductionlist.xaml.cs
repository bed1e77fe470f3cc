/*
 * Lists introduction articles as Introduction items, six per page. The constructor fills the
 * in-memory _records list, sets up DataPagerMain from its count, hides the pager when every record
 * fits on one page, and renders page 1. Each later page change re-renders from the same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MarketingPlatform.Client.Learning
{
    /// <summary>
    /// 文章浏览
    /// </summary>
    public partial class IntroductionList
    {
        private List<IntroductionRecordModel> _records = new List<IntroductionRecordModel>();

        /// <summary>
        /// 初始化
        /// </summary>
        public IntroductionList()
        {
            InitializeComponent();

            _records.Add(new IntroductionRecordModel
            {
                Title = "如何快速筛选6000+媒体资源？",
                Description = "如何快速筛选6000+媒体资源？",
                Image = "",
                ContentTitle = "如何快速筛选6000+媒体资源？",
                Content = ""
            });
            DataPagerMain.TotalCount = _records.Count;
            DataPagerMain.PageSize = 6;
            DataPagerMain.PageIndex = 1;
            if (_records.Count <= DataPagerMain.PageSize)
            {
                DataPagerMain.Visibility = Visibility.Collapsed;
            }
            RefreshList();
        }

        /// <summary>
        /// 刷新列表
        /// </summary>
        private void RefreshList()
        {
            // PageIndex is 1-based. With a page size of 6, page 2 skips 6 records and takes
            // records 7 to 12; a shorter last page takes only what is left.
            int skipCount = DataPagerMain.PageIndex;
            skipCount = (skipCount - 1) * DataPagerMain.PageSize;
            int takeCount = DataPagerMain.PageSize;
            var dataList = _records.Skip(skipCount).Take(takeCount);

            // The panel is cleared first so that a page change replaces the shown items instead of
            // adding to them.
            ItemsWrapper.Children.Clear();
            foreach (var p in dataList)
            {
                ItemsWrapper.Children.Add(new Introduction(p));
            }
        }

        private void DataPager_PageChanged(object sender, Xceed.Wpf.Toolkit.PageChangedEventArgs e)
        {
            RefreshList();
        }
    }
}
