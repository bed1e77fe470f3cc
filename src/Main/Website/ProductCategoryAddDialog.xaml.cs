/*
 * A dialog that edits a product category record and saves it through a BackgroundWorker. The
 * constructor copies the record into the view model. OK validates, builds a model that carries the
 * record's Id and starts the worker. When the worker completes, the dialog either resets for
 * another entry or reports success and closes with DialogResult true. Modal messages are shown
 * over a mask, and Cancel or Close end the dialog with DialogResult false.
 */
using MarketingPlatform.Client.Model;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// ProductCategoryAddDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ProductCategoryAddDialog : Window
    {
        ProductCategoryAddDialogViewModel _viewModel;
        BackgroundWorker _saveWorker;
        ProductCategoryRecord _record;

        /// <summary>
        /// record must not be null, because SetViewModel reads it immediately.
        /// </summary>
        public ProductCategoryAddDialog(ProductCategoryRecord record)
        {
            InitializeComponent();

            this.DataContext = _viewModel = new ProductCategoryAddDialogViewModel();

            _record = record;

            _saveWorker = new BackgroundWorker();
            _saveWorker.DoWork += _saveWorker_DoWork;
            _saveWorker.RunWorkerCompleted += _saveWorker_RunWorkerCompleted;

            this.Loaded += ProductCategoryAddDialog_Loaded;

            SetViewModel();
        }

        void _saveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Collapsed;

            // Result is the pair built in DoWork: the service response followed by the continue
            // flag that was passed in.
            var datas = (object[])e.Result;
            var baseModel = (BaseModel<object>)datas[0];
            if (baseModel.IsSuccess)
            {
                var continueAdd = (bool)datas[1];
                // Continuing keeps the dialog open and clears the name for a new entry. Otherwise
                // the success message is shown before DialogResult true closes the window.
                if (continueAdd)
                {
                    Reset();
                }
                else
                {
                    ShowMessage("保存成功！", true);
                    this.DialogResult = true;
                }
            }
            else
            {
                if (App.Current.ShouldShowErrorMessage(baseModel.Code))
                {
                    ShowMessage(baseModel.Msg);
                }
            }
        }

        void _saveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Argument holds the model and the continue flag. The flag is passed through unchanged
            // so the completion handler knows which kind of save started the work.
            var datas = (object[])e.Argument;
            var result = new object[]
                    {
                        Service.AddOrEditWebsiteProductCategory((WebsiteProductCategoryModel)datas[0]),
                        datas[1]
                    };
            e.Result = result;
        }

        void ProductCategoryAddDialog_Loaded(object sender, RoutedEventArgs e)
        {
        }

        internal void ShowMessage(string message, bool autoClose = false)
        {
            var dialog = new Client.Dialog.DialogMessage(MessageBoxButton.OK, MessageBoxImage.Asterisk, message, "", autoClose);
            dialog.Owner = this;
            // The mask stays visible for as long as the message is open, because ShowDialog blocks
            // until it closes.
            MessageMask.Visibility = Visibility.Visible;
            dialog.ShowDialog();
            MessageMask.Visibility = Visibility.Collapsed;
        }

        public void Refresh()
        {
        }

        void Reset()
        {
            // Validation is switched off before the name is blanked, so the cleared field is not
            // reported as an error.
            SetValidatable(false);
            _viewModel.ProductCategory = "";
            _viewModel.IsEnabled = true;
        }

        void SetViewModel()
        {
            _viewModel.ParentColumnName = _record.Parent;
            _viewModel.ProductCategory = _record.Column;
            _viewModel.IsEnabled = _record.Status == Status.Enabled;
        }

        WebsiteProductCategoryModel GetModel()
        {
            var model = new WebsiteProductCategoryModel
            {
                Id = _record.Id,
                Name = _viewModel.ProductCategory,
                State = _viewModel.IsEnabled
            };
            return model;
        }

        void SetValidatable(bool shouldValidate)
        {
            // The error flag is cleared first. Rebinding DataContext then makes the bindings query
            // the IDataErrorInfo indexer again, which is what fills HasError and FirstErrorMessage
            // before BtnOk_Click reads them.
            _viewModel.ShouldValidate = shouldValidate;
            _viewModel.Reset();

            // 设置datacontext，强制更新ui
            this.DataContext = null;
            this.DataContext = _viewModel;
        }

        void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SetValidatable(true);
            // Only the first error found by that rebind is shown, and nothing is saved.
            if (_viewModel.HasError)
            {
                ShowMessage(_viewModel.FirstErrorMessage);
            }
            else
            {
                LoadingMask.Visibility = Visibility.Visible;

                var model = GetModel();
                // false marks a plain save, so completion closes the dialog instead of resetting
                // it.
                _saveWorker.RunWorkerAsync(new object[] { model, false });
            }
        }
        void BtnOkAndContinue_Click(object sender, RoutedEventArgs e)
        {
        }

        void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
