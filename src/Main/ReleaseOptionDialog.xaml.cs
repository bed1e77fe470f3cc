/*
 * Shows a modal dialog with three release option checkboxes for an item identified by an optional
 * id. When an id is given, the constructor clears the boxes, shows a loading mask and calls the
 * get callback on CustomTaskScheduler.Current. The continuation then runs on the UI thread and
 * either fills the boxes or shows an error. OK with an id packs the boxes into a
 * ReleaseOptionModel and sends it through the edit callback, closing with true only on success. OK
 * without an id closes with true at once, while Escape and Cancel close with false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MarketingPlatform.Client.Common;

namespace MarketingPlatform.Client
{
   /// <summary>
   /// Carries the id and three flags: CustomerExt maps to CheckBoxAddIntroduction, IsCombinIntro to
   /// CheckBoxCombineIntroduction and IsIssuePicture to CheckBoxReleaseWithImage.
   /// </summary>
   public class ReleaseOptionModel
    {
        public int Id { set; get; }
        public bool CustomerExt { set; get; }
        public bool IsIssuePicture { set; get; }
        public bool IsCombinIntro { set; get; }
    }
    /// <summary>
    /// ReleaseOptionDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ReleaseOptionDialog : Window
    {
        /// <summary>
        /// When null, neither callback is ever invoked, so both may be left null.
        /// </summary>
        private int? _id = null;
        private Func<int, Model.BaseModel<ReleaseOptionModel>> _getProductReleaseOptionCallback;
        private Func<ReleaseOptionModel, Model.BaseModel<Object>> _editProductReleaseOptionCallback;
       public ReleaseOptionDialog(int? id = null,
            Func<int, Model.BaseModel<ReleaseOptionModel>> getProductReleaseOptionCallback = null,
             Func<ReleaseOptionModel, Model.BaseModel<Object>> editProductReleaseOptionCallback = null)
        {
            this.InitializeComponent();
            this._id = id;
            this._editProductReleaseOptionCallback = editProductReleaseOptionCallback;
            this._getProductReleaseOptionCallback = getProductReleaseOptionCallback;

            this.PreviewKeyDown += new KeyEventHandler(ReleaseOptionDialog_PreviewKeyDown);

            // The boxes are cleared first so they show unchecked while the load is pending and
            // stay unchecked if it fails.
            if(_id.HasValue)
            {
                this.CheckBoxAddIntroduction.IsChecked = false;
                this.CheckBoxCombineIntroduction.IsChecked = false;
                this.CheckBoxReleaseWithImage.IsChecked = false;

                this.LoadingMask.Visibility = Visibility.Visible;
                // FromCurrentSynchronizationContext is evaluated here on the UI thread, so the
                // continuation that touches the mask and checkboxes runs back on that thread.
                Task.Factory.StartNew(() => { return _getProductReleaseOptionCallback(id.Value); },
                            CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
                    .ContinueWith((t) =>
                    {
                        this.LoadingMask.Visibility = Visibility.Collapsed;

                        // t.Result rethrows, wrapped in an AggregateException, if the callback
                        // threw. content.Result is read before the success check but used only on
                        // success.
                        Model.BaseModel<ReleaseOptionModel> content = t.Result;
                        ReleaseOptionModel data = content.Result;
                        if (content.IsSuccess)
                        {
                            this.CheckBoxAddIntroduction.IsChecked = data.CustomerExt;
                            this.CheckBoxCombineIntroduction.IsChecked = data.IsCombinIntro;
                            this.CheckBoxReleaseWithImage.IsChecked = data.IsIssuePicture;
                        }
                        else
                        {
                            ThirdLevelMenuButtonDialog.ShowErrorMessage(this, content.Code, content.Msg, "");
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// Escape closes the dialog with false, the same as Cancel.
        /// </summary>
        private void ReleaseOptionDialog_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                DialogResult = false;
            }
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        { 
            
        }

        private void BtnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void BtnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if(_id.HasValue)
            {
                this.LoadingMask.Visibility = Visibility.Visible;

                // A checkbox in the null (indeterminate) state is sent as false.
                ReleaseOptionModel model = new ReleaseOptionModel()
                {
                    Id = _id.Value,
                    CustomerExt = CheckBoxAddIntroduction.IsChecked ?? false,
                    IsCombinIntro= CheckBoxCombineIntroduction.IsChecked ?? false,
                    IsIssuePicture= CheckBoxReleaseWithImage.IsChecked?? false,
                };
                Task.Factory.StartNew(() => { return _editProductReleaseOptionCallback(model); },
                            CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
                    .ContinueWith((t) =>
                    {
                        this.LoadingMask.Visibility = Visibility.Collapsed;
                        Model.BaseModel<object> content = t.Result;
                        object data = content.Result;
                        if (content.IsSuccess)
                        {
                            // Setting DialogResult closes the dialog; on failure it stays open
                            // showing the error, so the user can retry.
                            DialogResult = true;
                        }
                        else
                        {
                            ThirdLevelMenuButtonDialog.ShowErrorMessage(this, content.Code, content.Msg, "");
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
                // With no id, nothing is sent and the dialog just closes with true.
                DialogResult = true;
            }
        }

        private void CopyCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            
        }
    }
}
