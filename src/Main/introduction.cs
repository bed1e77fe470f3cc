/*
 * Shows one product introduction record as a row, with its index, whether it has been added, and
 * add, view and close buttons. The full constructor stores the record and a set of callbacks, then
 * Reset sets the row up from IsAdded and CanClosable. Both the add and view buttons open a modal
 * IntroductionDialog that receives the record and the editing callbacks. When the dialog closes,
 * the row re-reads the record and the list-refresh callback runs. The close button only hands the
 * record to the close callback.
 */
using Xceed.Wpf.Toolkit;
using MarketingPlatform.Client.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// 描述本控件。主要用于产品详情页左侧的介绍菜单项
    /// </summary>
    public partial class Introduction : Grid
    {
        //激活的颜色
        private static readonly SolidColorBrush _ActivatedBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(25, 149, 0));

        //禁用的颜色
        private static readonly SolidColorBrush _DisabledBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(153, 153, 153));

        //超链接颜色
        private static readonly SolidColorBrush _HyperlinkBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(14, 114, 183));

        //当前介绍数据
        private ProductIntroductionRecord _dataItem;

        //刷新介绍列表回调
        private Action _refreshIntroductionListCallback;

        //关闭本控件的回调。需要传入介绍数据类型
        private Action<ProductIntroductionRecord> _closeCallback;

        //初始化富文本编辑器的回调
        private Action<Xceed.Wpf.Toolkit.RichTextEditor> _initRichTextCallback;

        //添加或编辑时的回调。添加或编辑调同一接口，通过是否是添加这个参数的不同来区分何时添加何时编辑
        private Func<ProductIntroductionRecord, bool, BaseModel<Model.Introduction>> _editIntroductionCallback;

        //载入介绍模型的回调。用于获取某个介绍的模型，需要传入介绍的index
        private Func<int, BaseModel<Model.Introduction>> _loadIntroductionCallback;

        //添加的回调
        private Func<ProductIntroductionRecord, ProductIntroductionRecord> _addCallback;

        //控制是否可以继续底层操作的回调
        private Func<bool> _canContinueCallback;

        //介绍校验
        private Func<string, string> _introductionValidationCallback;

        /// <summary>
        /// This constructor leaves the record and every callback null, and Reset and the dialog
        /// buttons read _dataItem.
        /// </summary>
        public Introduction()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="dataItem"></param>
        /// <param name="refreshIntroductionListCallback"></param>
        /// <param name="closeCallback"></param>
        /// <param name="initRichTextCallback"></param>
        /// <param name="addCallback"></param>
        public Introduction(ProductIntroductionRecord dataItem, Action refreshIntroductionListCallback,
            Action<ProductIntroductionRecord> closeCallback, Action<RichTextEditor> initRichTextCallback,
            Func<ProductIntroductionRecord, bool, BaseModel<Model.Introduction>> editIntroductionCallback,
            Func<int, BaseModel<Model.Introduction>> loadIntroductionCallback,
            Func<ProductIntroductionRecord, ProductIntroductionRecord> addCallback,
            Func<bool> canContinueCallback,
            Func<string, string> introductionValidationCallback)
        {
            this.InitializeComponent();

            _dataItem = dataItem;
            _refreshIntroductionListCallback = refreshIntroductionListCallback;
            _closeCallback = closeCallback;
            _initRichTextCallback = initRichTextCallback;
            _addCallback = addCallback;
            _editIntroductionCallback = editIntroductionCallback;
            _loadIntroductionCallback = loadIntroductionCallback;
            _canContinueCallback = canContinueCallback;
            _introductionValidationCallback = introductionValidationCallback;

            // Reset runs last so that the record it reads is already stored.
            this.Reset();
        }

        /// <summary>
        /// 用于刷新formData.introduction记录的添加状态
        /// </summary>
        public void Reset()
        {
            TxtIndex.Text = _dataItem.Index.ToString();

            // This branch only ever switches the row into the added state. When IsAdded is false,
            // TxtStatus and BtnOperation keep whatever text they already had, and only the Add
            // button and edit area are swapped.
            if (_dataItem.IsAdded)
            {
                TxtStatus.Text = "已添加";
                TxtStatus.Foreground = _ActivatedBrush;
                BtnOperation.Content = "查看";

                BtnAdd.Visibility = Visibility.Collapsed;
                EditWrapper.Visibility = Visibility.Visible;
            }
            else
            {
                BtnAdd.Visibility = Visibility.Visible;
                EditWrapper.Visibility = Visibility.Collapsed;
            }

            // Whether the row can be closed is decided by CanClosable alone, whatever the added
            // state.
            if (_dataItem.CanClosable)
            {
                BtnClose.Visibility = Visibility.Visible;
            }
            else
            {
                BtnClose.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 获取IntroductionDialog需要数据模型
        /// </summary>
        /// <returns></returns>
        public ProductIntroductionRecord DataItem { get { return _dataItem; } }

        /// <summary>
        /// 点击添加或编辑按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOperation_Click(object sender, RoutedEventArgs e)
        {
            //这里使用Singleton方式会存在弹出的dialog在左下角弹出的问题
            new IntroductionDialog(_dataItem, _initRichTextCallback, _editIntroductionCallback, _loadIntroductionCallback, _addCallback, _canContinueCallback, _introductionValidationCallback)
            {
                // ShowDialog blocks until the dialog closes, so the Reset and refresh below see
                // any change the dialog made to _dataItem. Setting Owner keeps the dialog tied to
                // the main window.
                Owner = App.Current.MainWindow
            }.ShowDialog();

            //重置按钮状态
            this.Reset();

            //更新介绍列表
            _refreshIntroductionListCallback?.Invoke();
        }

        /// <summary>
        /// 点击关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // The row does not remove or hide itself here; what closing means is left entirely to
            // the callback.
            _closeCallback?.Invoke(_dataItem);
        }

        /// <summary>
        /// 点击添加按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Adding goes through the same dialog with the same record, followed by the same Reset
            // and list refresh.
            this.BtnOperation_Click(null, null);
        }
    }
}
