/*
 * Provides a modal dialog window that hosts content either created from a type name or passed in
 * as an element, together with static helpers that find the dialog enclosing a given UI element
 * and send loading masks, message masks, message boxes and close requests to it, falling back to
 * the main window otherwise. Both public ShowDialog overloads build the window through GetDialog,
 * configure it, and do their remaining setup on its first Loaded event; they then hand it to the
 * private ShowDialog. That method masks the dialog underneath, or the main window, while the new
 * dialog runs modally, and removes the mask once it returns. The loading mask keeps a counter so
 * that nested show and hide calls keep it up until the last hide. Closing is forwarded to content
 * that can veto it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using MarketingPlatform.Client.Dialog;

using Xceed.Wpf.Toolkit.Core.Utilities;
using MarketingPlatform.Client.Common;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// Interaction logic for ThirdLevelMenuButtonDialog.xaml
    /// </summary>
    public partial class ThirdLevelMenuButtonDialog : Window
    {
        /// <summary>
        /// Only the depth matters: each show pushes and each hide pops, so show, show, hide leaves
        /// depth 1 with the mask still visible, and the next hide reaches 0 and collapses it.
        /// </summary>
        Stack<bool> _loadingMaskOperation = new Stack<bool>();

        public ThirdLevelMenuButtonDialog()
        {
            InitializeComponent();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown modally closes it, and ShowDialog then
            // returns false.
            DialogResult = false;
        }

        /// <summary>
        /// Returns true when the main window owns no windows, when its first owned window is
        /// hidden, or when that first window is a message box; callers use this to decide whether
        /// the main window's masks should be toggled for an element that sits in no dialog.
        /// </summary>
        static private bool ShouldTakeMainWindow()
        {
            if ((MainWindow.Current.OwnedWindows.Count == 0) || (MainWindow.Current.OwnedWindows[0].Visibility != Visibility.Visible) || MainWindow.Current.OwnedWindows[0] is DialogMessage)
                return true;
            return false;
        }

        public void SetLoadingMaskVisible(bool visible)
        {
            if (visible)
            {
                _loadingMaskOperation.Push(true);

                LoadingMask.Visibility = Visibility.Visible;
            }
            else
            {
                if (_loadingMaskOperation.Count > 0)
                {
                    _loadingMaskOperation.Pop();

                    if (_loadingMaskOperation.Count == 0)
                    {
                        LoadingMask.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    LoadingMask.Visibility = Visibility.Collapsed;
                }
            }
        }

        static public void SetLoadingMaskVisible(UIElement content, bool visible)
        {
            // Walks up from the content to its enclosing dialog; if there is none and the main
            // window should not take it, the call has no effect.
            var dlg = TreeHelper.FindParent<ThirdLevelMenuButtonDialog>(content);
            if (dlg != null)
                dlg.SetLoadingMaskVisible(visible);
            else if (ShouldTakeMainWindow())
                MainWindow.Current.SetLoadingMaskVisible(visible);
        }

        static public void SetDialogMaskVisible(UIElement content, bool visible)
        {
            var dlg = TreeHelper.FindParent<ThirdLevelMenuButtonDialog>(content);
            // Unlike the loading mask, this mask is not counted, so a single hide collapses it
            // however many shows came first.
            if (dlg != null)
                dlg.MessageMask.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            else if (ShouldTakeMainWindow())
                MainWindow.Current.SetDialogMaskVisible(visible);
        }

        #region IDialoger interface

        static public void ShowMessage(UIElement content, string message, bool autoClose = false)
        {
            ShowMessage(content, message, "", autoClose);
        }

        static public void ShowErrorMessage(UIElement content, int code, string msg, string msg2 = "")
        {
            // The message appears only when the application allows this code to be shown.
            if (App.Current.ShouldShowErrorMessage(code))
                ShowMessage(content, msg, msg2, false);
        }

        static public void ShowMessage(UIElement content, string message, string message2, bool autoClose = false)
        {
            // Inside a dialog an OK message box with an asterisk icon is shown modally; outside
            // one, the main window shows the message instead.
            var dlg = TreeHelper.FindParent<ThirdLevelMenuButtonDialog>(content);
            if (dlg != null)
            {
                var msgDlg = new DialogMessage(MessageBoxButton.OK, MessageBoxImage.Asterisk, message, message2, autoClose);
                // The message box is owned by the dialog only when the dialog is visible.
                if (dlg.IsVisible)
                    msgDlg.Owner = dlg;
                // Grid-based message content is given a fixed 400 by 300 size.
                if (msgDlg.Content is Grid)
                {
                    msgDlg.Width = 400;
                    msgDlg.Height = 300;
                }
                // The dialog's message mask covers it while the message blocks and is removed once
                // the message closes.
                dlg.MessageMask.Visibility = Visibility.Visible;
                msgDlg.ShowDialog();
                dlg.MessageMask.Visibility = Visibility.Collapsed;
            }
            else
            {
                MainWindow.Current.ShowMessage(message, message2, autoClose);
            }
        }

        static public void ShowMessage(UIElement content, List<Run> msg1, List<Run> msg2, bool autoClose = false)
        {
            var dlg = TreeHelper.FindParent<ThirdLevelMenuButtonDialog>(content);
            if (dlg != null)
            {
                // Blank texts are passed in because both lines are cleared here and refilled from
                // the runs; a null list leaves its line empty.
                var msgDlg = new DialogMessage(MessageBoxButton.OK, MessageBoxImage.Asterisk, "", "", autoClose);
                msgDlg.TxtLine1.Inlines.Clear();
                msgDlg.TxtLine2.Inlines.Clear();
                if (msg1 != null)
                    msgDlg.TxtLine1.Inlines.AddRange(msg1);
                if (msg2 != null)
                    msgDlg.TxtLine2.Inlines.AddRange(msg2);
                if (dlg.IsVisible)
                    msgDlg.Owner = dlg;
                if (msgDlg.Content is Grid)
                {
                    msgDlg.Width = 400;
                    msgDlg.Height = 300;
                }
                dlg.MessageMask.Visibility = Visibility.Visible;
                msgDlg.ShowDialog();
                dlg.MessageMask.Visibility = Visibility.Collapsed;
            }
            else
            {
                MainWindow.Current.ShowMessage(msg1, msg2, autoClose);
            }
        }

        static public void ShowItemsCount(UIElement content, string name, string action, int importedCount, int filteredCount, bool autoClose = true)
        {
            // Builds one formatted message: the action text, the processed count in bold green at
            // size 20, a line break, then the filtered count in bold red, each followed by the
            // item name.
            var messages = new List<Run>() { new Run() { Text = $"成功{action} " },
                                             new Run() { Text = $"{importedCount}", Foreground = System.Windows.Media.Brushes.Green, FontWeight = FontWeights.Bold, FontSize = 20 },
                                             new Run() { Text = $" 个{name}，\r\n已过滤 " },
                                             new Run() { Text = $"{filteredCount}", Foreground = System.Windows.Media.Brushes.Red, FontWeight = FontWeights.Bold, FontSize = 20 },
                                             new Run() { Text = $" 个{name}。" }
            };
            ShowMessage(content, messages, null, autoClose);
        }

        /// <summary>
        /// With 10 imported, 2 current and 3 other, the message reads the success line, then the
        /// current-product count, then on a third line the other-product count; with 0 and 3 only
        /// the other-product line follows; with both 0 it stays a single line.
        /// </summary>
        static public void ShowKeywordsItemsCount(UIElement content, string action, int importedCount, int currentFilteredCount, int otherFilteredCount, bool autoClose = true)
        {
            var messages = new List<Run>() { new Run() { Text = $"成功{action} " },
                                             new Run() { Text = $"{importedCount}", Foreground = System.Windows.Media.Brushes.Green, FontWeight = FontWeights.Bold, FontSize = 20 },
                                             new Run() { Text = $" 个关键词。" }
            };
            bool firstFilteredItem = false;
            if (currentFilteredCount > 0)
            {
                // The closing suffix run is rewritten to end with a line break and the filtered
                // lead-in before the current-product count is appended.
                messages[messages.Count - 1].Text = $" 个关键词，\r\n已过滤 ";
                firstFilteredItem = true;
                messages.AddRange(new Run[] { new Run() { Text = $"{currentFilteredCount}", Foreground = System.Windows.Media.Brushes.Red, FontWeight = FontWeights.Bold, FontSize = 20 },
                                              new Run() { Text = $" 个当前产品存在的关键词。" }
                });
            }
            if (otherFilteredCount > 0)
            {
                // When no current-product count was added, the lead-in is placed here; otherwise
                // the current-product suffix is rewritten to end with a line break.
                if (!firstFilteredItem)
                {
                    messages[messages.Count - 1].Text = $" 个关键词，\r\n已过滤 ";
                    firstFilteredItem = true;
                }
                else
                {
                    messages[messages.Count - 1].Text = $" 个当前产品存在的关键词，\r\n";
                }
                messages.AddRange(new Run[] { new Run() { Text = $"{otherFilteredCount}", Foreground = System.Windows.Media.Brushes.Red, FontWeight = FontWeights.Bold, FontSize = 20 },
                                              new Run() { Text = $" 个其它产品存在的关键词。" }
                });
            }

            ShowMessage(content, messages, null, autoClose);
        }

        static public void ShowImportedKeywordsMaxCount(UIElement content, int maxCount)
        {
            // The limit is shown in bold red and the message is not auto-closed.
            var messages = new List<Run>() { new Run() { Text = $"当前最多只能导入 " },
                                             new Run() { Text = $"{maxCount}", Foreground = System.Windows.Media.Brushes.Red, FontWeight = FontWeights.Bold, FontSize = 20 },
                                             new Run() { Text = $" 个关键词！" } };

            ShowMessage(content, messages, null, false);
        }

        /// <summary>
        /// Creates the content by reflection from a namespace-qualified type name in this assembly,
        /// which must have a parameterless constructor; data reaches content that implements
        /// IInitializable.
        /// </summary>
        static public bool? ShowDialog(string title, string contentClassName, Thickness? contentMargin = null, bool allowTransparency = true, object data = null, SizeToContent sizeToContent = SizeToContent.Manual, double width = 955, double height = 630, UIElement owner = null)
        {
            var dialog = GetDialog(sizeToContent, width, height);

            if (contentMargin != null)
                dialog.ContentWrapper.Margin = (Thickness)contentMargin;
            // An opaque dialog gets a white background and square corners, and has transparency
            // turned off.
            if (!allowTransparency)
            {
                dialog.Background = Brushes.White;
                dialog.Border.CornerRadius = new CornerRadius(0);
                dialog.Border.CornerRadius = new CornerRadius(0);
                dialog.LoadingMask.CornerRadius = new CornerRadius(0);
                dialog.AllowsTransparency = false;
            }

            var content = Activator.CreateInstance(Assembly.GetExecutingAssembly().GetType(contentClassName));

            // Loaded can fire more than once in WPF, so this flag limits the setup to the first
            // load.
            bool isInitialized = false;
            dialog.Loaded += (sender, e) =>
            {
                if (isInitialized)
                    return;
                isInitialized = true;

                // Initialize runs before the content is placed in the window, and Refresh runs
                // after it is placed.
                if (content is IInitializable)
                {
                    ((IInitializable)content).Initialize(data);
                }

                dialog.TxtTitle.Text = title;

                dialog.ContentWrapper.Content = content;

                if (content is IRefreshable)
                {
                    ((IRefreshable)content).Refresh();
                }

                // Finds the largest width and height among the other visible windows owned by the
                // main window, the owner's dialog, and the visible main window.
                double mainWindowWidth = 0;
                double mainWindowHeight = 0;

                ThirdLevelMenuButtonDialog lastDlg = null;
                if (owner != null)
                    lastDlg = TreeHelper.FindParent<ThirdLevelMenuButtonDialog>(owner);

                foreach (var w in MainWindow.Current.OwnedWindows)
                {
                    // The new dialog is itself one of the main window's owned windows, so it is
                    // skipped.
                    if (w == dialog)
                        continue;

                    var win = w as Window;
                    if (win != null &&
                        win.Visibility == Visibility.Visible
                       )
                    {
                        mainWindowWidth = Math.Max(mainWindowWidth, win.Width);
                        mainWindowHeight = Math.Max(mainWindowHeight, win.Height);
                    }
                }

                if (lastDlg != null)
                {
                    mainWindowWidth = Math.Max(mainWindowWidth, lastDlg.Width);
                    mainWindowHeight = Math.Max(mainWindowHeight, lastDlg.Height);
                }

                if (MainWindow.Current.Visibility == Visibility.Visible)
                {
                    mainWindowWidth = Math.Max(mainWindowWidth, MainWindow.Current.Width);
                    mainWindowHeight = Math.Max(mainWindowHeight, MainWindow.Current.Height);
                }

                // A dialog that is not smaller in both directions gets a one-pixel grey border;
                // for example, a 955 by 630 dialog over a 1200 by 800 main window gets none, while
                // with nothing visible both maxima stay 0 and the border is added.
                if (mainWindowWidth <= dialog.Width || mainWindowHeight <= dialog.Height)
                {
                    dialog.Border.BorderBrush = new SolidColorBrush(Color.FromRgb(199, 199, 199));
                    dialog.Border.BorderThickness = new Thickness(1);
                }
            };

            return ShowDialog(dialog, owner);
        }

        /// <summary>
        /// Unlike the type-name overload, the title and content are set right away rather than on
        /// load, and no initialization data is passed.
        /// </summary>
        static public bool? ShowDialog(string title, UIElement content, Thickness? contentMargin = null, bool allowTransparency = true, SizeToContent sizeToContent = SizeToContent.Manual, double width = 955, double height = 630, UIElement owner = null)
        {
            var dialog = GetDialog(sizeToContent, width, height);

            if (contentMargin != null)
                dialog.ContentWrapper.Margin = (Thickness)contentMargin;
            if (!allowTransparency)
            {
                dialog.Background = Brushes.White;
                dialog.Border.CornerRadius = new CornerRadius(0);
                dialog.LoadingMask.CornerRadius = new CornerRadius(0);
                dialog.AllowsTransparency = false;
            }

            dialog.TxtTitle.Text = title;

            dialog.ContentWrapper.Content = content;

            bool isInitialized = false;
            dialog.Loaded += (sender, e) =>
            {
                if (isInitialized)
                    return;
                isInitialized = true;

                if (content is IRefreshable)
                {
                    ((IRefreshable)content).Refresh();
                }

                double mainWindowWidth = 0;
                double mainWindowHeight = 0;

                ThirdLevelMenuButtonDialog lastDlg = null;
                if (owner != null)
                    lastDlg = TreeHelper.FindParent<ThirdLevelMenuButtonDialog>(owner);

                foreach (var w in MainWindow.Current.OwnedWindows)
                {
                    if (w == dialog)
                        continue;

                    var win = w as Window;
                    if (win != null &&
                        win.Visibility == Visibility.Visible
                       )
                    {
                        mainWindowWidth = Math.Max(mainWindowWidth, win.Width);
                        mainWindowHeight = Math.Max(mainWindowHeight, win.Height);
                    }
                }

                if (lastDlg != null)
                {
                    mainWindowWidth = Math.Max(mainWindowWidth, lastDlg.Width);
                    mainWindowHeight = Math.Max(mainWindowHeight, lastDlg.Height);
                }

                if (MainWindow.Current.Visibility == Visibility.Visible)
                {
                    mainWindowWidth = Math.Max(mainWindowWidth, MainWindow.Current.Width);
                    mainWindowHeight = Math.Max(mainWindowHeight, MainWindow.Current.Height);
                }

                if (mainWindowWidth <= dialog.Width || mainWindowHeight <= dialog.Height)
                {
                    dialog.Border.BorderBrush = new SolidColorBrush(Color.FromRgb(199, 199, 199));
                    dialog.Border.BorderThickness = new Thickness(1);
                }
            };

            return ShowDialog(dialog, owner);
        }

        /// <summary>
        /// The dialog is owned by the application's main window, which puts it into that window's
        /// owned-window list.
        /// </summary>
        static private ThirdLevelMenuButtonDialog GetDialog(SizeToContent sizeToContent = SizeToContent.Manual, double width = 955, double height = 630, bool showMinimize = false)
        {
            var dialog = new ThirdLevelMenuButtonDialog
            {
                Owner = Application.Current.MainWindow,
                SizeToContent = sizeToContent,
                Width = width,
                Height = height
            };
            return dialog;
        }

        static private bool? ShowDialog(ThirdLevelMenuButtonDialog dialog, UIElement owner)
        {
            ThirdLevelMenuButtonDialog lastDlg = null;

            // With an owner, the dialog enclosing it is masked; without one, the owned windows are
            // scanned backwards for the most recent visible dialog.
            if (owner != null)
                lastDlg = TreeHelper.FindParent<ThirdLevelMenuButtonDialog>(owner);
            else
            {
                var wins = MainWindow.Current.OwnedWindows;
                // Starts one before the last entry, skipping the final entry, which the loop
                // treats as the dialog about to be shown.
                for (var i = wins.Count - 2; i >= 0; i--)
                {
                    if (wins[i] is ThirdLevelMenuButtonDialog && wins[i].Visibility == Visibility.Visible)
                    {
                        lastDlg = wins[i] as ThirdLevelMenuButtonDialog;
                        break;
                    }
                }
            }

            // If an owner was given but lies in no dialog, the main window's mask is used when it
            // should take it.
            if (lastDlg != null)
            {
                lastDlg.MessageMask.Visibility = Visibility.Visible;
            }
            else if (ShouldTakeMainWindow())
            {
                MainWindow.Current.SetDialogMaskVisible(true);
            }

            // Blocks until the dialog closes.
            bool? dialogResult = dialog.ShowDialog();

            // Only the dialog underneath is unmasked here; the main window's mask is not touched
            // in that case.
            if (lastDlg != null)
            {
                lastDlg.MessageMask.Visibility = Visibility.Collapsed;
                return dialogResult;
            }

            // Rechecked after closing, so the answer may differ from the one given before the
            // dialog ran.
            if (ShouldTakeMainWindow())
                MainWindow.Current.SetDialogMaskVisible(false);

            return dialogResult;
        }

        static public void Close(UIElement content, bool dialogResult = false)
        {
            // Does nothing unless the main window's first owned window is visible.
            if (MainWindow.Current.OwnedWindows.Count == 0 || MainWindow.Current.OwnedWindows[0].Visibility != Visibility.Visible)
                return;

            var lastDlg = TreeHelper.FindParent<ThirdLevelMenuButtonDialog>(content);
            if (lastDlg != null)
            {
                // Setting DialogResult closes the modal dialog and becomes the return value of its
                // ShowDialog.
                lastDlg.DialogResult = dialogResult;
            }
        }
        #endregion IDialoger interface

        private void BtnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Hosted content that can close is given the event arguments, so it can set Cancel to
            // keep the dialog open.
            if (ContentWrapper.Content is IClosable)
            {
                var c = ContentWrapper.Content as IClosable;
                c.Closing(e);
            }
        }
    }
}
