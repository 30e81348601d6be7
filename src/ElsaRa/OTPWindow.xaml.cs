/*
 * Shows the account list and hides its vertical scroll bar while the list is idle. Every scroll
 * change sets the view model's scroll bar visibility to Auto and restarts a 2000 ms dispatcher
 * timer, and each timer tick sets it to Hidden. Reordering and item focus are passed on to the
 * view model and the list items.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ElsaRa.ViewModels;
using ElsaRa.Views;


namespace ElsaRa
{
    /// <summary>
    /// Interaction logic for OTPWindow.xaml
    /// </summary>
    public partial class OTPWindow : UserControl, IView
    {

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private OTPWindowViewModel viewModel;

        DispatcherTimer hideScrollBarTimer;
        const int kTimeToHideScrollBar = 2000;  //2000 ms = 2 second

        public OTPWindow(OTPWindowViewModel viewModel)
        {
            InitializeComponent();
            DataContext = this.viewModel = viewModel;

            labelInfo.Content = Properties.Localisation.EMPTY_PAGE_LABEL_INFO_TEXT;
            addAccountButton.Content = Properties.Localisation.ADD_ACCOUNT_BUTTON_TEXT;

            // The timer is started in the constructor, so the bar is hidden about two seconds
            // after creation; it is not stopped on tick, so Hidden is set again every interval
            // until a scroll restarts the count.
            hideScrollBarTimer = new DispatcherTimer(DispatcherPriority.Send);
            hideScrollBarTimer.Interval = TimeSpan.FromMilliseconds(kTimeToHideScrollBar);
            hideScrollBarTimer.Tick += OnScrollingStoped;
            this.Loaded += (object o, RoutedEventArgs e) =>
            {
                // The ScrollViewer belongs to the list's template, so it can be found only after
                // the control has loaded.
                ScrollViewer scrollViewer = AutoScroller.FindChild<ScrollViewer>(listAccounts);
                scrollViewer.ScrollChanged += OnScrollingStarted;
            };
            hideScrollBarTimer.Start();
        }

        // Scrolling started
        private void OnScrollingStarted(object sender, ScrollChangedEventArgs e)
        {
            viewModel.ListBoxVScrollBarVisibility = ScrollBarVisibility.Auto;
            hideScrollBarTimer.Stop();
            hideScrollBarTimer.Start();         //reset timer
        }

        // Scrolling stoped and timer finished counting
        private void OnScrollingStoped(object sender, EventArgs args)
        {
            viewModel.ListBoxVScrollBarVisibility = ScrollBarVisibility.Hidden;
        }

        void OnListReorder(object sender, ReorderEventArgs args)
        {
            viewModel.OnListReorder(sender, args);
        }

        /// <summary>
        /// Giving keyboard focus to a list item also selects it; sender must be a ListBoxItem or
        /// the cast throws.
        /// </summary>
        protected void OnSelectCurrentItem(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((ListBoxItem)sender).IsSelected = true;
        }

        public ViewModelBase ViewModel
        {
            get { return DataContext as ViewModelBase; }
        }
    }
}
