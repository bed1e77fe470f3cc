/*
 * Shows website origin statistics for a date range as a four-row, five-column table. Refresh
 * either shows a start-service prompt or starts a BackgroundWorker that fetches the data off the
 * UI thread. The completion handler turns the dynamic response into strings and writes them into
 * fixed cells of MainTable. The search button copies the view model's dates into a private
 * criteria object before refreshing, so the worker reads dates fixed at click time rather than
 * live bindings. Parse failures and error responses fall back to dashes in every cell.
 */
using MarketingPlatform.Client.Model;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// OriginAnalysisList.xaml 的交互逻辑
    /// </summary>
    public partial class OriginAnalysisList : UserControl, IRefreshable
    {
        OriginAnalysisListViewModel _viewModel;
        /// <summary>
        /// Dates stay null until the search button is first clicked, so an earlier Refresh requests
        /// with null dates.
        /// </summary>
        SearchCriteria _criteria;
        private BackgroundWorker _workerList;
        public OriginAnalysisList()
        {
            InitializeComponent();

            this.DataContext = _viewModel = new OriginAnalysisListViewModel();
            _criteria = new SearchCriteria();

            _workerList = new BackgroundWorker();
            _workerList.DoWork += _workerList_DoWork;
            _workerList.RunWorkerCompleted += _workerList_RunWorkerCompleted;
        }

        public void Refresh(Action completedCallback = null)
        {
            // When the service must be started, the prompt replaces the table and no request is
            // made; otherwise the table is shown again and the list is requested.
            if (App.Current.ShouldStartWebsiteService)
            {
                ShouldStartService.Visibility = Visibility.Visible;
                MainWrapper.Visibility = Visibility.Collapsed;
            }
            else
            {
                ShouldStartService.Visibility = Visibility.Collapsed;
                MainWrapper.Visibility = Visibility.Visible;
                RefreshList();
            }
        }

        private void RefreshList()
        {
            // While a fetch is running, the request is dropped rather than queued, and the running
            // fetch's mask stays on.
            if (!_workerList.IsBusy)
            {
                MainWindow.Current.SetLoadingMaskVisible(true);
                _workerList.RunWorkerAsync();
            }
        }

        private void _workerList_DoWork(object sender, DoWorkEventArgs e)
        {
            // The response is wrapped in a one-element array, which the completion handler unwraps
            // at index 0.
            e.Result = new object[]
            {
                Service.GetWebsiteOrigin(_criteria.StartDate, _criteria.EndDate)
            };
        }

        private void _workerList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            MainWindow.Current.SetLoadingMaskVisible(false);

            var result = (BaseModel<dynamic>)((object[])e.Result)[0];

            if (result.IsSuccess)
            {
                var data = result.Result;

                // Rows 0 to 2 take up to three named entries and row 3 the totals; rows with no
                // data keep "-".
                var results = new[]
                {
                    new[] { "-", "-", "-", "-", "-"},
                    new[] { "-", "-", "-", "-", "-"},
                    new[] { "-", "-", "-", "-", "-"},
                    new[] { "-", "-", "-", "-", "-"}
                };

                // A missing member or index on the dynamic data throws here and is caught below,
                // blanking the table. A fifth name would index past results and fail the same way.
                try
                {
                    // 表格的数据(4行,5列)
                    var table = data.body.data[0].result;
                    var tableItems = table.items;
                    var names = tableItems[0];
                    var values = tableItems[1];
                    var sum = table.sum[0];

                    // 加载表格的行
                    for (var i = 0; i < names.Count; i++)
                    {
                        var rowValues = values[i];

                        // Example: at i = 0 with name "Search", the cell reads "1 Search".
                        results[i][0] = string.Format("{0} {1}", i + 1, names[i][0].name.Value as string);

                        // The four values of a row fill columns 1 to 4 in order.
                        results[i][1] = string.Format("{0}", rowValues[0].Value);

                        results[i][2] = string.Format("{0}", rowValues[1].Value);

                        results[i][3] = string.Format("{0}", rowValues[2].Value);

                        results[i][4] = string.Format("{0}", rowValues[3].Value);
                    }

                    // 加载最后一行
                    results[3][0] = "当前汇总";
                    // The sum entries fill the totals row in the same column order as the rows
                    // above.
                    results[3][1] = string.Format("{0}", sum[0].Value);

                    results[3][2] = string.Format("{0}", sum[1].Value);

                    results[3][3] = string.Format("{0}", sum[2].Value);

                    results[3][4] = string.Format("{0}", sum[3].Value);

                    SetTableRows(results);
                }
                catch (Exception)
                {
                    SetTableRowsEmpty();
                }
            }
            else
            {
                // Code 100004 only empties the table, with no message shown.
                if (result.Code == 100004)
                {
                    SetTableRowsEmpty();
                    return;
                }

                // For other failures, App decides per code whether to show the message; the table
                // is emptied either way.
                if (App.Current.ShouldShowErrorMessage(result.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, result.Msg, true);
                }

                SetTableRowsEmpty();
            }
        }

        private void SetTableRowsEmpty()
        {
            var results = new[]
            {
                new[] { "-", "-", "-", "-", "-"},
                new[] { "-", "-", "-", "-", "-"},
                new[] { "-", "-", "-", "-", "-"},
                new[] { "-", "-", "-", "-", "-"}
            };

            SetTableRows(results);
        }

        /// <summary>
        /// 设置表格块
        /// </summary>
        /// <param name="results"></param>
        private void SetTableRows(string[][] results)
        {
            // 设置统计结果表
            var rows = MainTable.RowGroups[0].Rows;
            // 过滤掉前两行
            for (var i = 0; i < 4; i++)
            {
                // The offset of 2 skips the two header rows. The table needs at least six rows of
                // five cells, each starting with a Paragraph whose first inline is a Run.
                var row = rows[i + 2];
                var rowResult = results[i];

                for (var j = 0; j < 5; j++)
                {
                    var cell = row.Cells[j];
                    var cellText = rowResult[j];
                    ((cell.Blocks.FirstBlock as Paragraph).Inlines.FirstInline as Run).Text = cellText;
                }
            }
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // These dates are copied here because the worker reads only _criteria, not the view
            // model.
            _criteria.StartDate = _viewModel.StartDate;
            _criteria.EndDate = _viewModel.EndDate;

            Refresh();
        }

        private class SearchCriteria
        {
            public DateTime? StartDate { get; set; }

            public DateTime? EndDate { get; set; }
        }
    }
}
