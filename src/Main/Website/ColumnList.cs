/*
 * Shows a paged list of website columns with column and status filters, loading data on a
 * BackgroundWorker and updating the bound view model on the UI thread. Refresh chooses between the
 * start-service panel and the list and moves back to page 1, and RefreshList starts _workerList.
 * That worker's DoWork fetches the dropdown items and one page of rows, and its completion handler
 * rebuilds the dropdown and Records. Enabling or disabling a row goes through
 * _workerToggleEnabled, which flips the row's status in place once the server succeeds. Both
 * workers show the loading mask before they start, and their completion handlers hide it again.
 */
using System;

using System.Collections.Generic;

using System.Collections.ObjectModel;

using System.Windows;

using System.Windows.Controls;

using System.Windows.Data;

using System.Windows.Input;

using System.ComponentModel;

using MarketingPlatform.Client.Model;



namespace MarketingPlatform.Client.Website

{

    public partial class ColumnList : UserControl, IRefreshable

    {

        /// <summary>
        /// Created in the constructor and used as DataContext. The list worker reads its PageIndex,
        /// Column and Status, and the completion handlers rebuild its ColumnList and Records.
        /// </summary>
        ColumnListViewModel _viewModel;

        /// <summary>
        /// Loads the dropdown items and one page of rows. RefreshList skips a new run while this
        /// worker is busy.
        /// </summary>
        BackgroundWorker _workerList;

        /// <summary>
        /// Calls the enable/disable service for the one ColumnRecord passed as the worker argument.
        /// </summary>
        BackgroundWorker _workerToggleEnabled;



        public ColumnList()

        {

            InitializeComponent();

            // Assigns one instance to both the field and DataContext, so the bindings and the
            // code-behind share the same state.
            this.DataContext = _viewModel = new ColumnListViewModel();



            _workerList = new BackgroundWorker();

            _workerList.DoWork += _workerList_DoWork;

            _workerList.RunWorkerCompleted += _workerList_RunWorkerCompleted;



            _workerToggleEnabled = new BackgroundWorker();

            _workerToggleEnabled.DoWork += _workerToggleEnabled_DoWork;

            _workerToggleEnabled.RunWorkerCompleted += _workerToggleEnabled_RunWorkerCompleted;

        }



        /// <summary>
        /// Called on entry and after search, add and edit. When
        /// App.Current.ShouldStartWebsiteService is true, only the start-service panel is shown and
        /// nothing is loaded.
        /// </summary>
        public void Refresh(Action completedCallback = null)

        {
            // 验证是否需要启用栏目服务
            if (App.Current.ShouldStartWebsiteService)
            {
                this.ShouldStartService.Visibility = Visibility.Visible;
                this.MainWrapper.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.MainWrapper.Visibility = Visibility.Visible;
                this.ShouldStartService.Visibility = Visibility.Collapsed;

                //  Bugfix#341: 第二次进来时分页组件没被重置
                if (_viewModel.PageIndex != 1)
                    _viewModel.PageIndex = 1;
                else
                    this.RefreshList();
            }
        }



        private void RefreshList()

        {

            // A request made while a load is running is dropped, not queued, so the rows shown
            // come from the run already in progress.
            if (_workerList.IsBusy)

                return;



            // The mask is hidden again in _workerList_RunWorkerCompleted.
            this.SetLoadingMaskVisible(true);

            _workerList.RunWorkerAsync();

        }



        /// <summary>
        /// Visible shows only the GridUnavailable placeholder. Any other value shows only the grid
        /// and the pager.
        /// </summary>
        void SetUnavailableVisibility(Visibility visibility)

        {

            //show server empty

            if (visibility == Visibility.Visible)

            {

                this.GridUnavailable.Visibility = Visibility.Visible;

                this.DataGridMain.Visibility = Visibility.Collapsed;

                this.DataPagerMain.Visibility = Visibility.Collapsed;

            }

            else

            {

                this.GridUnavailable.Visibility = Visibility.Collapsed;

                this.DataGridMain.Visibility = Visibility.Visible;

                this.DataPagerMain.Visibility = Visibility.Visible;

            }

        }



        /// <summary>
        /// Status raises no change notification itself, so these two notifying properties are what
        /// refresh a row on screen; call this whenever Status changes. Enabled rows get the label
        /// "禁用", and all others get "启用".
        /// </summary>
        private void SetColumnRecordStatus(ColumnRecord record)

        {

            record.StatusDescription = record.Status.GetDesc();



            if (record.Status == Status.Enabled)

            {

                record.OperationChangeEnableText = "禁用";

            }

            else

            {

                record.OperationChangeEnableText = "启用";

            }

        }



        /// <summary>
        /// Runs on the UI thread. e.Result is the two-element array built in _workerList_DoWork:
        /// index 0 is the list response, and index 1 is the dropdown items, or null if that request
        /// failed.
        /// </summary>
        private void _workerList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)

        {

            this.SetLoadingMaskVisible(false);

            var webResult = (BaseModel<WebsiteColumnManagementListModel>)(((object[])e.Result)[0]);

            var columns = (List<CodeNamePair>)(((object[])e.Result)[1]);

            // A null list leaves the previous dropdown items in place.
            if (columns != null)
            {
                // Keeps the selected code so the filter survives the rebuild. For example, with
                // code "12" selected, "12" is searched for in the new list; if that column is
                // gone, the filter falls back to All.
                var selectedCode = _viewModel.Column?.Code;
                _viewModel.ColumnList.Clear();
                // All always comes first, ahead of the server items.
                _viewModel.ColumnList.Add(CommonCodeNamePair.All);
                _viewModel.ColumnList.AddRange(columns);
                // ColumnList is a plain List that raises no change notifications, so the default
                // view is refreshed by hand for bound controls to see the new items.
                CollectionViewSource.GetDefaultView(_viewModel.ColumnList).Refresh();
                _viewModel.Column = _viewModel.ColumnList.Find(c => c.Code == selectedCode) ?? CommonCodeNamePair.All;
            }



            if (webResult.IsSuccess)

            {

                var model = webResult.Result;

                _viewModel.TotalCount = model.Total;

                // A Total equal to Const.DefaultPageSize hides the pager, and one row more shows
                // it. The TotalCount setter applies the same rule.
                _viewModel.DataPagerVisibility = model.Total > Const.DefaultPageSize ? Visibility.Visible : Visibility.Collapsed;

                // Clears the previous page first, so Records never mixes rows from two pages.
                _viewModel.Records.Clear();



                // A total of zero switches to the placeholder, and the loop below then adds
                // nothing.
                if (model.Total == 0)

                {

                    SetUnavailableVisibility(Visibility.Visible);

                }

                else

                {

                    SetUnavailableVisibility(Visibility.Collapsed);

                }



                foreach (var item in model.Rows)

                {

                    // The server sends the state as text. Only text equal to the Enabled
                    // description maps to Enabled; any other value, including null, becomes
                    // Disabled.
                    var enumStatus = item.State == Status.Enabled.GetDesc() ? Status.Enabled : Status.Disabled;



                    // ColumnLevel1 and ColumnLevel1Id come from the parent, and ColumnLevel2 from
                    // the node itself. A ColumnLevel1Id of 0 later marks a top-level column when
                    // editing.
                    var record = new ColumnRecord()

                    {

                        Id = item.Id,

                        Index = item.Index,

                        Status = enumStatus,

                        ColumnLevel1 = item.Parent,

                        ColumnLevel1Id = item.ParentId,

                        ColumnLevel2 = item.NodeName

                    };



                    // Fills the status and button texts before the record reaches the bound
                    // collection.
                    SetColumnRecordStatus(record);



                    _viewModel.Records.Add(record);

                }

            }

            else if (App.Current.ShouldShowErrorMessage(webResult.Code))

            {

                // Shown only when App.Current.ShouldShowErrorMessage accepts the code. Either way,
                // a failed load leaves the previous rows and paging on screen.
                this.ShowMessage(webResult.Msg, isError: true);

            }

        }



        /// <summary>
        /// Runs on a worker thread. The dropdown items are fetched here before the list query, and
        /// that query reads the filters and page index on this thread too.
        /// </summary>
        private void _workerList_DoWork(object sender, DoWorkEventArgs e)

        {

            // Asks for disabled columns as well.
            var r = Service.GetWebsiteColumnManagementColumnSelectList(hasDisabled: true);

            List<CodeNamePair> columns = null;

            if (r.IsSuccess)

            {

                // Collected here and applied to ColumnList on the UI thread when the worker completes.
                columns = new List<CodeNamePair>();



                // Each numeric Id becomes the string Code. The list query and the selection match
                // in the completion handler both compare this Code.
                foreach (var item in r.Result)

                {

                    var p = new CodeNamePair()

                    {

                        Name = item.Text,

                        Code = $"{item.Id}"

                    };



                    columns.Add(p);

                }

            }

            else if (App.Current.ShouldShowErrorMessage(r.Code))

            {

                this.ShowMessage(r.Msg, isError: true);

            }



            // RunWorkerCompleted receives one Result, so both results go into an array: the list
            // response first and the dropdown items second, matching the casts in the completion
            // handler. The list query still runs when the dropdown request failed.
            e.Result = new object[]

            {

                Service.GetWebsiteColumnManagementList(_viewModel.PageIndex, _viewModel.Column.Code, _viewModel.Status.Code),

                columns

            };

        }



        /// <summary>
        /// Runs off the UI thread. The record goes back with the response so the completion handler
        /// knows which row to update.
        /// </summary>
        void _workerToggleEnabled_DoWork(object sender, DoWorkEventArgs e)

        {

            var record = (ColumnRecord)e.Argument;



            e.Result = new object[] 

            {

                Service.ToggleWebsiteColumnManagementEnabled(record.Id),

                record

            };

        }



        /// <summary>
        /// On success, the row's status is flipped in place instead of reloading the page, so the
        /// current page and filters stay as they are.
        /// </summary>
        void _workerToggleEnabled_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)

        {

            this.SetLoadingMaskVisible(false);

            var arr = (object[])e.Result; 

            var webResult = (BaseModel<object>)arr[0];

            var record = (ColumnRecord)arr[1];



            if (webResult.IsSuccess)

            {

                // The new state is the opposite of the one shown. For example, an Enabled row
                // becomes Disabled, and its button text changes from "禁用" to "启用".
                if (record.Status == Status.Enabled)

                {

                    record.Status = Status.Disabled;

                }

                else

                {

                    record.Status = Status.Enabled;

                }



                // Updates the visible texts for the flipped status.
                SetColumnRecordStatus(record);

            }

            else if (App.Current.ShouldShowErrorMessage(webResult.Code))

            {

                this.ShowMessage(webResult.Msg, isError: true);

            }

        }





        private void DataGridRow_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)

        {

        }



        /// <summary>
        /// The worker takes the page from _viewModel.PageIndex, not from the event arguments.
        /// </summary>
        private void DataPager_PageChanged(object sender, Xceed.Wpf.Toolkit.PageChangedEventArgs e)

        {

            this.RefreshList();

        }



        /// <summary>
        /// Opens the add dialog with no id and isLevel1 set to false. ShowDialog blocks until the
        /// dialog closes; then the mask is removed and Refresh reloads from page 1, whatever the
        /// dialog did.
        /// </summary>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)

        {

            var dialog = new ColumnAddDialog(null, isLevel1: false);

            dialog.Owner = Application.Current.MainWindow;

            this.SetDialogMaskVisible(true);

            dialog.ShowDialog();

            this.SetDialogMaskVisible(false);

            this.Refresh(null);

        }



        private void BtnSearch_Click(object sender, RoutedEventArgs e)

        {

            this.Refresh(null);

        }



        /// <summary>
        /// Takes the row from the clicked button's DataContext. A button whose context is not a
        /// ColumnRecord does nothing.
        /// </summary>
        private void ButtonOperationEdit_Click(object sender, RoutedEventArgs e)

        {

            var record = (sender as Button).DataContext as ColumnRecord;

            if (record != null)

            {

                //是否为编辑一级菜单的标记

                bool isLevel1 = record.ColumnLevel1Id == 0;



                // Passes the record's Id. As with adding, the list reloads from page 1 once the
                // dialog closes.
                var dialog = new ColumnAddDialog(record.Id, isLevel1);

                dialog.Owner = Application.Current.MainWindow;

                this.SetDialogMaskVisible(true);

                dialog.ShowDialog();

                this.SetDialogMaskVisible(false);

                this.Refresh(null);

            }

        }



        /// <summary>
        /// Only shows the mask and starts the toggle worker here. The row changes later, in
        /// _workerToggleEnabled_RunWorkerCompleted, after the server answers.
        /// </summary>
        private void ButtonOperationChangeEnable_Click(object sender, RoutedEventArgs e)

        {

            var record = (sender as Button).DataContext as ColumnRecord;

            if (record != null)

            {

                this.SetLoadingMaskVisible(true);

                _workerToggleEnabled.RunWorkerAsync(record);

            }

        }



    }





    /// <summary>
    /// One grid row. Only StatusDescription and OperationChangeEnableText raise PropertyChanged;
    /// the other properties are set when the row is built, and Status changes reach the UI through
    /// SetColumnRecordStatus.
    /// </summary>
    public class ColumnRecord : ViewModelBase

    {

        #region sub component

        public int Id { get; set; }

        public int Index { get; set; }

        public string ColumnLevel1 { get; set; }

        public string ColumnLevel2 { get; set; }

        public int ColumnLevel1Id { get; set; } //作为操作时的修改条件，当LevelId == 0时在新增为独立的一级菜单

        public Status Status { get; set; }



        private string _statusDescription;

        public string StatusDescription

        {

            get { return _statusDescription; }

            set 

            {

                _statusDescription = value;

                OnPropertyChanged("StatusDescription");

            }

        }



        private string _operationChangeEnableText;

        public string OperationChangeEnableText

        {

            get { return _operationChangeEnableText; }

            set 

            { 

                _operationChangeEnableText = value;

                OnPropertyChanged("OperationChangeEnableText");

            }

        }

        #endregion

    }



    /// <summary>
    /// Column and Status are the selected filters sent with each query, and PageIndex picks the
    /// page. ColumnList and Records are refilled by the list worker's completion handler.
    /// </summary>
    class ColumnListViewModel : ViewModelBase

    {

        #region sub component

        /// <summary>
        /// Has no setter, so callers clear and refill this same list rather than replacing it.
        /// </summary>
        List<CodeNamePair> _columnList = new List<CodeNamePair>();

        public List<CodeNamePair> ColumnList

        {

            get { return _columnList; }

        }



        CodeNamePair _column;

        public CodeNamePair Column

        {

            get { return _column; }

            set 

            {

                _column = value;

                OnPropertyChanged("Column");

            }

        }



        /// <summary>
        /// Status choices come from the shared CommonList.StatusList, not from the server.
        /// </summary>
        public List<CodeNamePair> StatusList

        {

            get { return CommonList.StatusList; }

        }



        CodeNamePair _status;

        public CodeNamePair Status

        {

            get { return _status; }

            set 

            {

                _status = value;

                OnPropertyChanged("Status");

            }

        }



        ObservableCollection<ColumnRecord> _records = new ObservableCollection<ColumnRecord>();

        public ObservableCollection<ColumnRecord> Records

        {

            get { return _records; }

        }



        /// <summary>
        /// Starts at 1, the first page as sent to the list service.
        /// </summary>
        int _pageIndex = 1;

        public int PageIndex

        {

            get { return _pageIndex; }

            set 

            { 

                _pageIndex = value;

                OnPropertyChanged("PageIndex");

            }

        }



        /// <summary>
        /// Pager visibility is decided from Const.DefaultPageSize directly, not from this property.
        /// </summary>
        int _pageSize = Const.DefaultPageSize;

        public int PageSize

        {

            get { return _pageSize; }

            set 

            { 

                _pageSize = value;

                OnPropertyChanged("PageSize");

            }

        }



        int _totalCount = 0;

        public int TotalCount

        {

            get { return _totalCount; }

            set 

            { 

                _totalCount = value;

                OnPropertyChanged("TotalCount");



                // The pager is hidden whenever every row fits on one page.
                if (value > Const.DefaultPageSize)

                {

                    this.DataPagerVisibility = Visibility.Visible;

                }

                else

                {

                    this.DataPagerVisibility = Visibility.Collapsed;

                }

            }

        }



        Visibility _dataPagerVisibility;

        public Visibility DataPagerVisibility

        {

            get { return _dataPagerVisibility; }

            set 

            {

                _dataPagerVisibility = value;

                OnPropertyChanged("DataPagerVisibility");

            }

        }

        #endregion

        /// <summary>
        /// Seeds the dropdown with All and selects it, so Column is set before the first load reads
        /// Column.Code. Status starts as CommonCodeNamePair.StatusNone.
        /// </summary>
        public ColumnListViewModel()

        {

            _columnList.Add(CommonCodeNamePair.All);

            this.Column = CommonCodeNamePair.All;



            this.Status = CommonCodeNamePair.StatusNone;

        }

    }

}
