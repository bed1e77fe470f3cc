/*
 * Home page grid that loads the signed-in user's account data and the home-index data off the UI
 * thread, then copies the result into a bound view model and into named controls. Refresh starts
 * the load on a custom task scheduler and continues on the UI synchronization context. A
 * BackgroundWorker pair (_worker_DoWork and _worker_RunWorkerCompleted) holds the same
 * load-and-apply logic. Both paths share _initialized, so only the first load of either path skips
 * refreshing user info. SetViewModel distributes the loaded HomeIndexModel to the notice ticker,
 * the remaining-days arc, the statistics, the online-service contact and the user score.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using MarketingPlatform.Client.Model;
using MarketingPlatform.Client.Common;

namespace MarketingPlatform.Client.Home
{
    /// <summary>
    /// 首页
    /// </summary>
    public partial class Index : Grid, IRefreshable
    {
        public Index()
        {
            InitializeComponent();

            // Handlers are wired here. The timer interval reads _intervalMilliseconds, which field
            // initializers have already set to 16 before this body runs.
            this._worker = new BackgroundWorker();
            this._worker.DoWork += this._worker_DoWork;
            this._worker.RunWorkerCompleted += this._worker_RunWorkerCompleted;

            this._timer = new DispatcherTimer(DispatcherPriority.Normal);
            this._timer.Tick += this._timer_Tick;
            this._timer.Interval = TimeSpan.FromMilliseconds(_intervalMilliseconds);

            // The same IndexViewModel instance is the DataContext and the object the load paths
            // write Balance, UserName and the service and statistics values into.
            this.DataContext = this._viewModel = new IndexViewModel();
        }

        #region UserScore

        /// <summary>
        /// Shrinks the score font as the number gets longer. For example, Total 12345 gives
        /// "12345", length 5, so 23. Seven or more characters keep the default 12. A null UserScore
        /// leaves both texts unchanged.
        /// </summary>
        public void SetUserScore()
        {
            var userScore = _model.UserScore;
            if (userScore != null)
            {
                TxtScoreRanking.Text = string.Format("您已超过全国{0}%用户",userScore.Ranking);
                TxtScore.Text = userScore.Total.ToString();
                int fontSize = 12;
                switch (TxtScore.Text.Length)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                        fontSize = 34;
                        break;
                    case 4:
                        fontSize = 28;
                        break;
                    case 5:
                        fontSize = 23;
                        break;
                    case 6:
                        fontSize = 20;
                        break;
                    default:
                        break;
                }
                TxtScore.FontSize = fontSize;
            }
        }

        #endregion
        /// <summary>
        /// Shows the loading mask, then builds an object[] of {user refresh result, home-index
        /// result} in a background task. The continuation runs on the calling UI context, hides the
        /// mask and applies the results. Reading t.Result rethrows as an AggregateException if the
        /// task failed.
        /// </summary>
        public void Refresh(Action completedCallback = null)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            Task.Factory.StartNew(() =>
            {
                object objRefreshUser = null;
                // On the first load objRefreshUser stays null, and the continuation then skips the
                // user error check.
                if (!_initialized)
                {
                    _initialized = true;
                }
                else
                {
                    Logger.Log("Approval._worker_DoWork.RefreshUserInfo.", true, true, "Refresh");
                    objRefreshUser = App.Current.RefreshUserInfo();
                }

                // UserInfo is read after the optional RefreshUserInfo call, and its balance and
                // login name go straight into the view model from the background thread.
                User user = App.Current.UserModel.UserInfo;
                this._viewModel.Balance = user.Balance;

                this._viewModel.UserName = user.LoginName;
                var resultHomeIndex = Service.GetHomeIndex();
                return new object[] { objRefreshUser, resultHomeIndex };

            }, CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith((t) =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                var result = t.Result;
                // The casts accept null. A non-null value of another type would throw
                // InvalidCastException.
                BaseModel<UserModel> resultUser = (BaseModel<UserModel>)result[0];
                BaseModel<HomeIndexModel> resultHomeIndex = (BaseModel<HomeIndexModel>)result[1];
                if (resultUser != null && (!resultUser.IsSuccess))
                {
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, resultUser.Code, resultUser.Msg, "");
                }
                //refresh model
                if (resultHomeIndex.IsSuccess)
                {
                    // _model must be assigned before SetViewModel, which reads every section from
                    // it.
                    _model = resultHomeIndex.Result;
                    SetViewModel();
                }
                else
                {
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, resultHomeIndex.Code, resultHomeIndex.Msg, "");
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());

        }

        BackgroundWorker _worker;
        IndexViewModel _viewModel;
        DispatcherTimer _timer;
        bool _initialized;

        /// <summary>
        /// Mirrors the Refresh continuation. Reading e.Result rethrows if _worker_DoWork threw, so
        /// a failed load surfaces here rather than as an error message.
        /// </summary>
        void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
            var result = (object[])e.Result;
            BaseModel<UserModel> resultUser = (BaseModel<UserModel>)result[0];
            BaseModel<HomeIndexModel> resultHomeIndex = (BaseModel<HomeIndexModel>)result[1];
            if (resultUser != null && (!resultUser.IsSuccess))
            {
                ThirdLevelMenuButtonDialog.ShowErrorMessage(this, resultUser.Code, resultUser.Msg, "");
            }
            //refresh model
            if (resultHomeIndex.IsSuccess)
            {
                _model = resultHomeIndex.Result;
                SetViewModel();
            }
            else
            {
                ThirdLevelMenuButtonDialog.ShowErrorMessage(this, resultHomeIndex.Code, resultHomeIndex.Msg, "");
            }
        }

        /// <summary>
        /// Same steps as the Refresh task body, with the pair of results handed over through
        /// e.Result instead of a return value.
        /// </summary>
        void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            object objRefreshUser = null;
            if (!_initialized)
            {
                _initialized = true;
            }
            else
            {
                Logger.Log("Approval._worker_DoWork.RefreshUserInfo.", true, true, "_worker_DoWork");
                objRefreshUser = App.Current.RefreshUserInfo();
            }
            

            User user = App.Current.UserModel.UserInfo;
            this._viewModel.Balance = user.Balance;

            this._viewModel.UserName = user.LoginName;

            var resultHomeIndex = Service.GetHomeIndex();
            e.Result = new object[] { objRefreshUser, resultHomeIndex };
        }

        #region Notice
        /// <summary>
        /// Ticker settings: one tick roughly every 16 ms, each moving every notice 1 px left.
        /// Canvas.Top is 35, the first notice starts at left 10, and consecutive notices are 50 px
        /// apart.
        /// </summary>
        int _intervalMilliseconds=16;
        int _offset=1;
        
        int _canvasTop=35;
        int _initialMarginLeft=10;
        int _marginLeft=50;
        /// <summary>
        /// Index of the notice that is next to be recycled from the left edge to the end of the
        /// line.
        /// </summary>
        int _currentIndex;
        List<TextBlock> _textBlockList=new List<TextBlock>();
        /// <summary>
        /// Null until a home-index load succeeds. BtnViewScore_Click checks for this.
        /// </summary>
        HomeIndexModel _model;
        /// <summary>
        /// Rebuilds the ticker from scratch. It clears the canvas and list, stops the timer and
        /// resets _currentIndex before adding one TextBlock with a Hyperlink per notice, in array
        /// order.
        /// </summary>
        private void RefreshNotice(Notice[] notice)
        {
            if (notice == null)
            {
                // A null array is treated as no notices, which clears the ticker and leaves the
                // timer stopped.
                notice = new Notice[0];
            }
            NewsWrapper.Children.Clear();
            _textBlockList.Clear();
            _timer.Stop();
            _currentIndex = 0;

            foreach (var item in notice)
            {
                Hyperlink hyperLink = new Hyperlink();
                TextBlock txt = new TextBlock(hyperLink);
                txt.SetValue(Canvas.TopProperty, (double)_canvasTop);
                // The TextBlock Tag keeps the text for the width estimate below. The Hyperlink Tag
                // keeps the href for the click handler.
                txt.Tag = item.Text;
                hyperLink.Style = (Style)this.Resources["HyberlinkScrollStyle"];
                hyperLink.Inlines.Add(item.Text);
                hyperLink.Tag = item.Href;
                hyperLink.Click += this.HyperlinkNews_Click;
                hyperLink.MouseEnter += this.HyperlinkNews_MouseEnter;
                hyperLink.MouseLeave += this.HyperlinkNews_MouseLeave;

                NewsWrapper.Children.Add(txt);
                _textBlockList.Add(txt);
            }

            double nextLeft = 0;
            for (int i = 0; i < _textBlockList.Count; i++)
            {
                var tb = _textBlockList[i];
                // The new TextBlocks have not been laid out yet, so their ActualWidth is unusable
                // here and widths are estimated at 12 px per character. For texts of 5, 8 and 3
                // characters, the lefts are 10, then 60+50=110, then 110+96+50=256.
                int txtWith = ((string)tb.Tag).Length * 12;
                if (i == 0)
                {
                    tb.SetValue(Canvas.LeftProperty, (double)_initialMarginLeft);
                    nextLeft = txtWith + _marginLeft;
                }
                else
                {
                    tb.SetValue(Canvas.LeftProperty, nextLeft);
                    nextLeft += txtWith + _marginLeft;
                }
            }
            // The timer starts only when there is at least one item, because _timer_Tick indexes
            // _textBlockList[_currentIndex] and would throw on an empty list.
            if (_textBlockList.Count > 0)
            {
                _timer.Start();
            }
        }

        /// <summary>
        /// Hovering a notice pauses the scrolling, and leaving resumes it.
        /// </summary>
        void HyperlinkNews_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            _timer.Start();
        }

        void HyperlinkNews_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            _timer.Stop();
        }

        /// <summary>
        /// Each tick shifts every notice left by _offset. Only the item at _currentIndex is checked
        /// for recycling, so items leave the left edge and re-enter at the right in list order.
        /// </summary>
        void _timer_Tick(object sender, EventArgs e)
        {
            for (int i = 0; i < _textBlockList.Count; i++)
            {
                var tb = _textBlockList[i];
                tb.SetValue(Canvas.LeftProperty, (double)tb.GetValue(Canvas.LeftProperty) - _offset);
            }
            /*
             * 等待当前新闻项移动到左边时，判断最后一个新闻项（前面的一项）是否移动到指定位置，是则把
             * 当前新闻项移动到最后，并计数，当计数到总新闻的个数的时候，再放置一个新闻项到最后。 
             */
            var currentItem = _textBlockList[_currentIndex];
            // Recycles only once the current item's right edge has passed the canvas's left edge
            // (left + ActualWidth ≤ 0).
            if ((double)currentItem.GetValue(Canvas.LeftProperty) + currentItem.ActualWidth <= 0)
            {
                // Wraps around to the previous item in circular order. With 3 items and
                // _currentIndex 0, this gives (0+3-1)%3 = 2. With a single item it is the item
                // itself.
                int index = (_currentIndex + _textBlockList.Count - 1) % _textBlockList.Count;
                var previousItem = _textBlockList[index];
                double previousItemWidth = previousItem.ActualWidth + _marginLeft;
                // Waits until the previous item plus its 50 px gap fits inside the canvas.
                // Otherwise this check repeats on later ticks.
                if ((double)previousItem.GetValue(Canvas.LeftProperty) + previousItemWidth <= NewsWrapper.ActualWidth)
                {
                    double nextLeft = (double)previousItem.GetValue(Canvas.LeftProperty) + previousItem.ActualWidth + _marginLeft;
                    // Never places the recycled item inside the visible area. With canvas width
                    // 600 and the previous item at left 400, width 100, nextLeft is 550, which is
                    // raised to 600.
                    if (nextLeft < NewsWrapper.ActualWidth)
                    {
                        nextLeft = NewsWrapper.ActualWidth;
                    }
                    currentItem.SetValue(Canvas.LeftProperty, nextLeft);
                    _currentIndex = (_currentIndex + 1) % _textBlockList.Count;
                }
            }
        }

        private void HyperlinkNews_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink h = (Hyperlink)sender;
            // Opens the href stored on the clicked Hyperlink's Tag by RefreshNotice.
            Util.StartBrowser((string)h.Tag);
        }

        #endregion
        /// <summary>
        /// Expects _model.Services to have at least one entry, and Statistics and OnlineService to
        /// be non-null; otherwise it throws. Const.Initialize runs first with the system
        /// parameters, then the notices are rebuilt.
        /// </summary>
        private void SetViewModel()
        {
            Const.Initialize(_model.SysParam);
            RefreshNotice(_model.Notices);
            var website = _model.Services[0];
            this._viewModel.IsWebsiteEnabled = website.IsOpen;
            this._viewModel.WebsiteTitle = website.Name;
            // Remaining days are CountDay minus UseDay, for example 365 - 65 = 300.
            this._viewModel.WebsiteLeftDays = website.CountDay - website.UseDay;
            this._viewModel.WebsiteTotalDays = website.CountDay;

            var statistics = _model.Statistics;
            this._viewModel.ProductCount = statistics.ProductCount;
            this._viewModel.KeywordsCount = statistics.KeywordsCount;
            this._viewModel.InfoCount = statistics.InfoCount;
            this._viewModel.VisitorCount = statistics.VisitorCount;

            var onlineService = _model.OnlineService;
            if (!string.IsNullOrEmpty(onlineService.WxImg))
            {
                // The WeChat image is loaded only for a non-empty value. The value may be a
                // relative or an absolute URI.
                this.ImageOnlineServiceWx.Source = new BitmapImage(new Uri(onlineService.WxImg, UriKind.RelativeOrAbsolute));
            }
            this.TxtOnlineServiceName.Text = MarketingPlatform.Client.Common.OEM.ProductName;
            // The phone and QQ values are stored into OEMInfo as well as shown.
            this.TxtOnlineServiceMobile.Text = OEMInfo.ContactTel = onlineService.Phone;
            this.TxtOnlineServiceQQ.Text = OEMInfo.ContactQQ = onlineService.QQ;



            TxtServiceTitle.Text = _viewModel.WebsiteTitle;
            // An enabled service shows the arc and remaining days. A disabled one hides both and
            // shows the disabled text instead. The button caption is set to match in each branch.
            if (_viewModel.IsWebsiteEnabled)
            {
                PathService.Visibility = System.Windows.Visibility.Visible;
                TxtServiceWrapper.Visibility = System.Windows.Visibility.Visible;
                TxtServiceDisabled.Visibility = System.Windows.Visibility.Collapsed;
                TxtServiceLeftDays.Text = _viewModel.WebsiteLeftDays.ToString();
                SetWebsiteLeftDays(_viewModel.WebsiteLeftDays, _viewModel.WebsiteTotalDays);
                BtnStartService.Content = "立即续费";
            }
            else
            {
                PathService.Visibility = System.Windows.Visibility.Collapsed;
                TxtServiceWrapper.Visibility = System.Windows.Visibility.Collapsed;
                TxtServiceDisabled.Visibility = System.Windows.Visibility.Visible;
                BtnStartService.Content = "立即开通";
            }
            // The score is applied last, from the same _model.
            SetUserScore();
            
        }

        private void SetWebsiteLeftDays(int leftDays,int totalDays)
        {
            UpdateLeftDays(leftDays, totalDays, this.PathService);
        }

        /// <summary>
        /// Converts the remaining fraction into a clockwise angle from the top of the circle. For
        /// example, 300 of 365 days gives about 295.9°. A totalDays of 0 does not throw, because
        /// double division yields Infinity or NaN.
        /// </summary>
        private void UpdateLeftDays(int leftDays,int totalDays,Path path)
        {
            double days = ((double)leftDays) / totalDays * 360;
            // A full 360° would make the arc's end point equal its start point, and such an arc
            // renders nothing, so it is pulled back by 0.1°.
            if (Math.Abs(days - 360) <= Precision)
            {
                days -= 0.1;
            }
            double degrees = Math.PI / 180 * days;

            // The circle's centre is at (Radius+6, Radius+6) = (56, 56) and the arc starts at its
            // top (56, 6). At 90° the end point is (106, 56), and at 180° it is (56, 106).
            double x = Radius * (1 + Math.Sin(degrees)) + 6;
            double y = Radius * (1 - Math.Cos(degrees)) + 6;

            // Beyond half a turn, the longer of the two possible arcs between the points must be
            // drawn.
            bool isLargeArc = days > 180;
            UpdateArcSegment(path, x, y, isLargeArc);
        }

        /// <summary>
        /// Arc radius in pixels and the tolerance used to detect a full circle.
        /// </summary>
        const double Radius = 50.0;
        const float Precision = 0.000001F;
        /// <summary>
        /// Builds a new single-segment, unclosed PathGeometry and replaces path.Data with it on
        /// each call.
        /// </summary>
        private void UpdateArcSegment(Path path,double x, double y, bool isLargeArc)
        {
            var pathFigure = new PathFigure { StartPoint = new Point(Radius + 6, 6), IsClosed = false };
            ArcSegment arcSegment = new ArcSegment()
            {
                Point = new Point(x, y),
                Size = new Size(Radius, Radius),
                SweepDirection = SweepDirection.Clockwise,
                IsLargeArc = isLargeArc
            };
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
            pathSegmentCollection.Add(arcSegment);
            pathFigure.Segments = pathSegmentCollection;

            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            PathGeometry pathGeometry = new PathGeometry();
            pathGeometry.Figures = pathFigureCollection;
            path.Data = pathGeometry;
        }

        /// <summary>
        /// This handler and the other MainWindow.Current calls below delegate navigation to the
        /// main window.
        /// </summary>
        private void HyperlinkKeyWords_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Current.JumpToKeywordsStartService();
        }

        private void HyperlinkWebsite_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Current.JumpToWebsiteStartService();
        }

        private void HyperlinkMessage_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Current.JumpToSmsStartService();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void HyperlinkUserName_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Current.JumpToAccount();
        }

        private void HyperlinkPageViewCount_Click(object sender, RoutedEventArgs e)
        {
        }



        private void HyperlinkVisitorCount_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Current.JumpToVisitorCountDataList();
        }

        private void HyperlinkKeywordsCount_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Current.JumpToKeywordsCountDataList();
        }



        private void HyperlinkTrafficTaskCount_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Current.JumpToTrafficTask();
        }

        /// <summary>
        /// This handler and BtnStartService_Click both open the QQ contact link from OEMInfo.
        /// </summary>
        private void HyperlinkOnlineService_Click(object sender, RoutedEventArgs e)
        {
            Util.StartBrowser(OEMInfo.ContactQQLink);
        }

        /// <summary>
        /// Does nothing before a home-index load has succeeded. ShowDialog blocks until the dialog
        /// closes, so the mask covers the page exactly while the dialog is open.
        /// </summary>
        private void BtnViewScore_Click(object sender, RoutedEventArgs e)
        {
            if (this._model == null)
            {
                return;
            }
            UserScoreDialog d = new UserScoreDialog(this._model.UserScore);
            d.Owner = Application.Current.MainWindow;
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
            d.ShowDialog();
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
        }

        private void BtnCompanyCertification_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Current.JumpToAccount();
        }

        private void BtnAddProduct_Click(object sender, RoutedEventArgs e)
        {
            // The dialog content is given by type name with a fixed 955×630 size, unlike the
            // keywords dialog below, which receives a constructed view.
            ThirdLevelMenuButtonDialog.ShowDialog("添加产品", "MarketingPlatform.Client.Website.ProductAdd", null, true, null, SizeToContent.Manual, 955, 630, null);
        }

        private void BtnAddKeywords_Click(object sender, RoutedEventArgs e)
        {
            var view = new MarketingPlatform.Client.Keywords.KeywordsAddByCategory(null, "", null, null, null, true);
            ThirdLevelMenuButtonDialog.ShowDialog("", view, new Thickness(20, 20, 20, 10), true, SizeToContent.Manual, 950, 650, null);
        }

        private void BtnIntroCollector_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.ShowDialog("素材采集", "MarketingPlatform.Client.CommingSoon", null, true, null, SizeToContent.Manual, 955, 630, null);
        }

        private void BtnQueryKeywordsPrice_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.ShowDialog("关键词价格查询", "MarketingPlatform.Client.Seo.KeywordsPrice", null, true, null, SizeToContent.Manual, 865, 362, null);
        }

        private void BtnLogout_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Current.Logout();
        }

        private void BtnStartService_Click(object sender, RoutedEventArgs e)
        {
            Util.StartBrowser(OEMInfo.ContactQQLink);
        }

    }
}
