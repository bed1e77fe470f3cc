/*
 * Code-behind for a Grid whose view model holds six step-indicator brushes, a hint text and a
 * button text. After InitializeComponent, the constructor reads DataContext as an IndexViewModel,
 * gives each indicator its colour and picks the hint and button text. IndexViewModel keeps the
 * colours as static brushes and the texts as constants. Each bound property raises
 * PropertyChanged, so later changes reach the view.
 */
using System.Windows;

using System.Windows.Controls;

using System.Windows.Media;



namespace MarketingPlatform.Client.Website

{

    public partial class Index : Grid

    {

        IndexViewModel _viewModel;



        public Index()

        {

            InitializeComponent();



            // InitializeComponent must leave an IndexViewModel in DataContext. Any other type
            // makes this cast throw InvalidCastException, and null leaves _viewModel null, so the
            // next line throws.
            _viewModel = (IndexViewModel)this.DataContext;



            // Gives each indicator its own step colour rather than
            // DefaultIndicatorForegroundInternal.
            _viewModel.StartServiceIndicatorForeground = IndexViewModel.StartServiceIndicatorForegroundInternal;

            _viewModel.CreateProductIndicatorForeground = IndexViewModel.CreateProductIndicatorForegroundInternal;

            _viewModel.PlatformApprovalIndicatorForeground = IndexViewModel.PlatformApprovalIndicatorForegroundInternal;

            _viewModel.SubmitFilesIndicatorForeground = IndexViewModel.SubmitFilesIndicatorForegroundInternal;

            _viewModel.PublishIndicatorForeground = IndexViewModel.PublishIndicatorForegroundInternal;

            _viewModel.ReportIndicatorForeground = IndexViewModel.ReportIndicatorForegroundInternal;



            // Pairs the start-service hint with the ButtonTextStartPurchase label.
            _viewModel.HintText = IndexViewModel.HintTextStartService;

            _viewModel.ButtonText = IndexViewModel.ButtonTextStartPurchase;

        }

    }





    /// <summary>
    /// The brushes are static, so every instance shares the same brush objects. The texts start as
    /// the start-service pair.
    /// </summary>
    class IndexViewModel : ViewModelBase

    {

        /// <summary>
        /// A neutral grey, with equal red, green and blue components.
        /// </summary>
        internal static readonly SolidColorBrush DefaultIndicatorForegroundInternal = new SolidColorBrush(Color.FromRgb(0xb4, 0xb4, 0xb4));

        /// <summary>
        /// ConvertFromString returns object, so the cast to Color is required before building the
        /// brush.
        /// </summary>
        internal static readonly SolidColorBrush StartServiceIndicatorForegroundInternal = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#feab04"));

        internal static readonly SolidColorBrush CreateProductIndicatorForegroundInternal = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#98cd32"));

        internal static readonly SolidColorBrush SubmitFilesIndicatorForegroundInternal = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4ea2db"));

        internal static readonly SolidColorBrush PlatformApprovalIndicatorForegroundInternal = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#45b393"));

        internal static readonly SolidColorBrush PublishIndicatorForegroundInternal = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#c976e5"));

        internal static readonly SolidColorBrush ReportIndicatorForegroundInternal = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f37c3f"));



        /// <summary>
        /// Three hint and button pairs: start service, purchase and update.
        /// </summary>
        internal const string HintTextStartService = "我们为您准备好了免费版本，快来体验吧";

        internal const string HintTextStartPurchase = "您的免费版即将到期，还有更多优质服务等着您";

        /// <summary>
        /// Contains a {0} placeholder, so it must go through string.Format before display; shown as
        /// is, the braces appear literally.
        /// </summary>
        internal const string HintTextStartUpdate = "您的{0}即将到期，升级后可优化服务内容";



        internal const string ButtonTextStartService = "立即开通";

        internal const string ButtonTextStartPurchase = "立即前往";

        internal const string ButtonTextStartUpdate = "立即优化";



        /// <summary>
        /// Each backing field starts as its matching static brush, so the properties have a colour
        /// before Index's constructor sets them.
        /// </summary>
        SolidColorBrush _startServiceIndicatorForeground = StartServiceIndicatorForegroundInternal;

        public SolidColorBrush StartServiceIndicatorForeground

        {

            get { return _startServiceIndicatorForeground; }

            set 

            { 

                _startServiceIndicatorForeground = value;

                OnPropertyChanged("StartServiceIndicatorForeground");

            }

        }



        SolidColorBrush _createProductIndicatorForeground = CreateProductIndicatorForegroundInternal;

        public SolidColorBrush CreateProductIndicatorForeground

        {

            get { return _createProductIndicatorForeground; }

            set 

            { 

                _createProductIndicatorForeground = value;

                OnPropertyChanged("CreateProductIndicatorForeground");

            }

        }



        SolidColorBrush _submitFilesIndicatorForeground = SubmitFilesIndicatorForegroundInternal;

        public SolidColorBrush SubmitFilesIndicatorForeground

        {

            get { return _submitFilesIndicatorForeground; }

            set 

            { 

                _submitFilesIndicatorForeground = value;

                OnPropertyChanged("SubmitFilesIndicatorForeground");

            }

        }



        SolidColorBrush _platformApprovalIndicatorForeground = PlatformApprovalIndicatorForegroundInternal;

        public SolidColorBrush PlatformApprovalIndicatorForeground

        {

            get { return _platformApprovalIndicatorForeground; }

            set 

            { 

                _platformApprovalIndicatorForeground = value;

                OnPropertyChanged("PlatformApprovalIndicatorForeground");

            }

        }



        SolidColorBrush _publishIndicatorForeground = PublishIndicatorForegroundInternal;

        public SolidColorBrush PublishIndicatorForeground

        {

            get { return _publishIndicatorForeground; }

            set 

            { 

                _publishIndicatorForeground = value;

                OnPropertyChanged("PublishIndicatorForeground");

            }

        }



        SolidColorBrush _reportIndicatorForeground = ReportIndicatorForegroundInternal;

        public SolidColorBrush ReportIndicatorForeground

        {

            get { return _reportIndicatorForeground; }

            set 

            { 

                _reportIndicatorForeground = value;

                OnPropertyChanged("ReportIndicatorForeground");

            }

        }



        /// <summary>
        /// Starts on the start-service hint. Index keeps this hint but replaces the button text.
        /// </summary>
        string _hintText = HintTextStartService;

        public string HintText

        {

            get { return _hintText; }

            set 

            { 

                _hintText = value;

                OnPropertyChanged("HintText");

            }

        }



        string _buttonText = ButtonTextStartService;

        public string ButtonText

        {

            get { return _buttonText; }

            set 

            { 

                _buttonText = value;

                OnPropertyChanged("ButtonText");

            }

        }

    }

}
