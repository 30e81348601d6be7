/*
 * Keeps the list of per-account OTP tiles for the main page and passes each tile's delete,
 * re-enroll and rename events on to subscribers of its own events. Init must run first, because it
 * creates ListAccounts, which every later method reads. StartOTPGenerator either adds a new tile
 * or swaps the view model of SelectedAccount. It also wires that view model to two private events,
 * so StartTimerLockApp and StopTimerLockApp can resume or pause every tile at once. When the
 * accounts manager reports a PIN, a DispatcherTimer counts TimeOut seconds; when it ticks, it
 * pauses all tiles and calls OnLockApp.
 */
using log4net;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ElsaRa.ViewModels
{
	/// <summary>
	/// View model for the OTP page. It owns the list of account tiles, forwards their events
	/// outward, and runs the inactivity lock timer when a PIN is set.
	/// </summary>
	public class OTPWindowViewModel : ViewModelBase
	{
        #region Attributes

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Inactivity timer. It runs only while the accounts manager reports a PIN (see
        /// ResetApplicationLockTimer), and the constructor wires its Tick to OnLockAppViewModel.
        /// </summary>
        private DispatcherTimer timerLockApp = new DispatcherTimer();

        /// <summary>
        /// Supplies HasPin and TimeOut, which are read again each time the lock timer is rearmed or
        /// the header buttons are updated.
        /// </summary>
        private IAccounsManager accountsManager;

        /// <summary>
        /// Tile whose view model is replaced on the re-enroll path of StartOTPGenerator; a caller
        /// must set it through SelectedAccount before re-enrolling.
        /// </summary>
        private UserControl selectedAccount;

        #endregion

        #region ViewModel Attributes

        private ScrollBarVisibility listBoxVScrollBarVisibility;

        public ScrollBarVisibility ListBoxVScrollBarVisibility
        {
            get { return this.listBoxVScrollBarVisibility; }
            set
            {
                if (this.listBoxVScrollBarVisibility == value)
                {
                    return;
                }

                this.listBoxVScrollBarVisibility = value;
                OnPropertyChanged("ListBoxVScrollBarVisibility");
            }
        }

        private Visibility emptyPageVisibility;

        public Visibility EmptyPageVisibility
        {
            get { return this.emptyPageVisibility; }
            set
            {
                if (this.emptyPageVisibility == value)
                {
                    return;
                }

                this.emptyPageVisibility = value;
                OnPropertyChanged("EmptyPageVisibility");
            }
        }

        #endregion

        #region Properties

        public ICommand AddAccountCommand { get; private set; }

        /// <summary>
        /// Tiles shown in the list. Each DataContext is expected to be an
        /// OtpContentControlViewModel, and the pattern checks below skip any tile with another
        /// DataContext.
        /// </summary>
        public ObservableCollection<UserControl> ListAccounts { get; private set; }

        /// <summary>
        /// Last mode passed to SetShowMode, which IsLockedView reads.
        /// </summary>
        private OtpPageEnum CurrentPageMode { get; set; }

        public UserControl SelectedAccount
        {
            get { return this.selectedAccount; }
            set { this.selectedAccount = value; }
        }
        #endregion

        #region Events

        public delegate void StartReEnrollAccountDelegate(AccountInfo accountinfo);
        public event StartReEnrollAccountDelegate StartToReEnrollAccount;

        public delegate void DeleteAccountDelegate(AccountInfo accountinfo);
        public event DeleteAccountDelegate DeleteAccountEvent;

        public delegate void DeleteAllAccountDelegate();
        public event DeleteAllAccountDelegate DeleteAllAccountEvent;

        public delegate void ListReorderChangedDelegate(int oldIndex, int newIndex);
        public event ListReorderChangedDelegate ListReorderChangedEvent;

        public delegate void UpdateAccountInfoDelegate(AccountInfo oldAccountInfo, AccountInfo newAccountInfo);
        public event UpdateAccountInfoDelegate UpdateAccountInfoEvent;

        //Otp Gen Methods
        private delegate void StopOtpGenerationDelegate();
        /// <summary>
        /// Each subscribed tile view model receives StopOtpGeneration or StartOtpGeneration when
        /// the lock timer stops or starts. These handlers must be removed whenever a tile leaves
        /// the list, or the tile keeps receiving them.
        /// </summary>
        private event StopOtpGenerationDelegate StopOtpGenerationEvent;

        private delegate void StartOtpGenerationDelegate();
        private event StartOtpGenerationDelegate StartOtpGenerationEvent;

        #endregion

        #region Constructors

        public OTPWindowViewModel(IAccounsManager accountsManager)
        {
            timerLockApp = new DispatcherTimer();
            timerLockApp.Tick += OnLockAppViewModel;

            this.accountsManager = accountsManager;

            // accountsManager is read during account start, deletion and lock timer rearming, so a
            // null value is refused here.
            if (accountsManager == null)
            {   //don't allow an empty callback
                throw new ArgumentNullException("Account call back can not be null");
            }
        }

        #endregion

       

        /// <summary>
        /// Only the plain code view counts as lockable; DeletePage or ReEnrollPage reports false.
        /// </summary>
        public override bool IsLockedView { get { return this.CurrentPageMode == OtpPageEnum.OtpPage; } }

        #region Init ViewModel

        /// <summary>
        /// Must run before any member that touches ListAccounts; calling it again replaces the
        /// collection with an empty one.
        /// </summary>
        public void Init()
        {
            this.CurrentPageType = PageType.OTPWindowPage;

            this.ListAccounts = new ObservableCollection<UserControl>();
            
            this.AddAccountCommand = new DelegateCommand<object>
                             (delegate (object o)
                             {
                                 OnShowAddAccountWindow();
                             });

            
            // The new collection is empty, so this yields Visible here.
            EmptyPageVisibility = ListAccounts.Count == 0 ? Visibility.Visible : Visibility.Hidden;
            ListBoxVScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        /// <summary>
        /// Builds a view model for accountInfo and connects its delete, re-enroll and rename events
        /// to this class. For ReEnroll, it swaps the DataContext of SelectedAccount, so the tile
        /// keeps its list position; otherwise it appends a new tile. Either way it refreshes the
        /// PIN button, rearms the lock timer, starts the code and returns the page to OtpPage. Any
        /// exception is logged and not rethrown, so the caller gets no failure signal.
        /// </summary>
        public void StartOTPGenerator(AccountInfo accountInfo, RegistrationType regType)
        {
            try
            {
                OtpContentControlViewModel viewModel = new OtpContentControlViewModel(accountInfo);

                viewModel.DeleteOtpContentControl += OnDeleteOtpContentControl;
                viewModel.StartReEnrollAccount += OnStartReEnrollAccount;
                viewModel.UpdateAccountInfoEvent += OnUpdateAccountInfo;

                // On the re-enroll path the view model being replaced is stopped and its handlers
                // are removed below.
                this.StopOtpGenerationEvent += viewModel.StopOtpGeneration;
                this.StartOtpGenerationEvent += viewModel.StartOtpGeneration;

                //If we have choose to show another account that is not the current one
                if (regType == RegistrationType.ReEnroll)
                {
                    if (selectedAccount != null)
                    {
                        if (selectedAccount.DataContext is OtpContentControlViewModel oldViewModel)
                        {
                            // The outgoing view model's own timer is stopped and its handlers are
                            // detached, so StartTimerLockApp cannot revive it after it loses its
                            // tile.
                            oldViewModel.StopOtpGeneration();
                            this.StopOtpGenerationEvent -= oldViewModel.StopOtpGeneration;
                            this.StartOtpGenerationEvent -= oldViewModel.StartOtpGeneration;
                        }
                        selectedAccount.DataContext = viewModel;
                    }
                    else
                    {
                        log.Error("StartOTPGenerator. Account does not selected");
                    }
                }
                else
                {
                    Views.OtpContentControl control = new Views.OtpContentControl() { DataContext = viewModel };
                    control.Init();
                    // Marks the tile's drag handle so ReorderListBox lets the user drag it;
                    // OnListReorder handles the drop.
                    ReorderListBox.SetIsDragElement(control.GetElementForDragAndDrop(), true);
                    // Stopping first makes ResetApplicationLockTimer below start a fresh countdown
                    // of the full TimeOut, because that method only starts a timer that is not
                    // running.
                    timerLockApp.Stop();
                    ListAccounts.Add(control);
                }

                OnHeaderPinButtonVisibilityChange(accountsManager.HasPin);

                ResetApplicationLockTimer();

                // Generates the first code and enables the tile's one-second timer.
                viewModel.StartOtp();

                // Pushes OtpPage to every tile, including any that were on a delete or re-enroll
                // page.
                SetShowMode(OtpPageEnum.OtpPage);

            }
            catch (Exception e)
            {
                log.Error(e.Message);
            }
        }

        #endregion

        /// <summary>
        /// Records the page mode, sets the empty-page and edit-button visibility from the tile
        /// count, and pushes the mode to every tile.
        /// </summary>
        public void SetShowMode(OtpPageEnum pageToShow)
        {
            CurrentPageMode = pageToShow;

            EmptyPageVisibility = ListAccounts.Count == 0 ? Visibility.Visible : Visibility.Hidden;
            OnHeaderEditButtonVisibilityChange(ListAccounts.Count > 0);

            foreach (var userControl in ListAccounts)
            {
                if (userControl.DataContext is OtpContentControlViewModel viewModel)
                {
                    viewModel.SetShowMode(pageToShow);
                }
            }
        }

        #region Account Reorder

        /// <summary>
        /// Handles a drop in the ReorderListBox. Both containers are mapped back to their
        /// UserControl items, and their indexes in ListAccounts give the move. Example: dragging
        /// the tile at index 3 onto the one at 0 gives Move(3, 0) and raises
        /// ListReorderChangedEvent(3, 0), so listeners can reorder stored accounts the same way. If
        /// an item is not found, IndexOf returns -1, Move throws, and the error is only logged.
        /// </summary>
        public void OnListReorder(object sender, ReorderEventArgs args)
        {
            try
            {
                
                ReorderListBox listBox = (ReorderListBox)args.OriginalSource;
                UserControl draggedItem = (UserControl)listBox.ItemContainerGenerator.ItemFromContainer(args.ItemContainer);
                UserControl dropItem = (UserControl)listBox.ItemContainerGenerator.ItemFromContainer(args.ToContainer);

                int oldIndex = ListAccounts.IndexOf(draggedItem);
                int newIndex = ListAccounts.IndexOf(dropItem);

                ListAccounts.Move(oldIndex, newIndex);

                if (ListReorderChangedEvent != null)
                    ListReorderChangedEvent(oldIndex, newIndex);

            }
            catch (Exception e)
            {
                log.Error(e.Message);
            }

        }

        #endregion

        #region Delete Accounts

        /// <summary>
        /// Detaches each tile from the start and stop events before clearing the list. It then
        /// raises DeleteAllAccountEvent, disables the lock timer and hides the edit and PIN header
        /// buttons.
        /// </summary>
        public void DeleteAllAccounts()
        {
            foreach (var usercontrol in ListAccounts)
            {
                if (usercontrol.DataContext is OtpContentControlViewModel viewModel)
                {
                    this.StopOtpGenerationEvent -= viewModel.StopOtpGeneration;
                    this.StartOtpGenerationEvent -= viewModel.StartOtpGeneration;
                }
            }

            ListAccounts.Clear();

            OnDeleteAllAccount();

            // Runs after the handlers are detached, so the stop signal it raises reaches no
            // removed tile.
            StopTimerLockApp();

            EmptyPageVisibility = Visibility.Visible;

            this.OnHeaderEditButtonVisibilityChange(false);
            this.OnHeaderPinButtonVisibilityChange(false);

        }

        #endregion

        #region Application Lock

        /// <summary>
        /// Setting IsEnabled starts the timer with its current Interval. The start event then makes
        /// each subscribed tile regenerate its code and restart its one-second timer.
        /// </summary>
        public void StartTimerLockApp()
        {
            this.timerLockApp.IsEnabled = true;

            if (StartOtpGenerationEvent != null)
            {
                StartOtpGenerationEvent();
            }
        }

        /// <summary>
        /// Counterpart of StartTimerLockApp: it halts the lock countdown and pauses every
        /// subscribed tile's timer.
        /// </summary>
        public void StopTimerLockApp()
        {
            this.timerLockApp.IsEnabled = false;
            if (StopOtpGenerationEvent != null)
            {
                StopOtpGenerationEvent();
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Runs when a tile confirms deletion. Handlers are detached first. Single then finds the
        /// tile whose DataContext is that view model; it throws if there is none or more than one,
        /// in which case the error is logged and nothing is removed. DeleteAccountEvent is raised
        /// before the tile leaves the list.
        /// </summary>
        private void OnDeleteOtpContentControl(ViewModelBase viewModel, AccountInfo accountInfo)
        {
            try
            {
                if (viewModel is OtpContentControlViewModel vm)
                {
                    this.StopOtpGenerationEvent -= vm.StopOtpGeneration;
                    this.StartOtpGenerationEvent -= vm.StartOtpGeneration;
                }

                UserControl uc = ListAccounts.Single(x => x.DataContext == viewModel);
                OnDeleteAccount(accountInfo);
                ListAccounts.Remove(uc);

                // The lock timer is started only if it was stopped; a running countdown continues.
                ResetApplicationLockTimer();

                EmptyPageVisibility = ListAccounts.Count == 0 ? Visibility.Visible : Visibility.Hidden;
                OnHeaderEditButtonVisibilityChange(ListAccounts.Count > 0);
                OnHeaderPinButtonVisibilityChange(accountsManager.HasPin);

                // With no tiles left, the lock timer is disabled even when a PIN exists.
                if (ListAccounts.Count == 0)
                {
                    StopTimerLockApp();
                }

            }
            catch (Exception e)
            {
                log.Error(e.Message);
            }

        }

        private void OnStartReEnrollAccount(AccountInfo accountInfo)
        {
            if (StartToReEnrollAccount != null)
            {
                this.StartToReEnrollAccount(accountInfo);
            }
        }

        private void OnUpdateAccountInfo(AccountInfo oldAccountInfo, AccountInfo newAccountInfo)
        {
            if (UpdateAccountInfoEvent != null)
            {
                UpdateAccountInfoEvent(oldAccountInfo, newAccountInfo);
            }
        }

        /// <summary>
        /// Lock timer tick. Stopping first makes the lock fire once per countdown and pauses all
        /// tiles before OnLockApp runs.
        /// </summary>
        private void OnLockAppViewModel(object sender, EventArgs e)
        {
            try
            {
                StopTimerLockApp();
                OnLockApp();
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
        }

        /// <summary>
        /// OnLockApp is called only when something handles DeleteAccountEvent and no PIN is set
        /// after that handler returns.
        /// </summary>
        private void OnDeleteAccount(AccountInfo accountInfo)
        {
            if(DeleteAccountEvent != null)
            {
                this.DeleteAccountEvent(accountInfo);    

                if(!accountsManager.HasPin)
                {
                    OnLockApp();
                }
            }
        }

        private void OnDeleteAllAccount()
        {
            if(DeleteAllAccountEvent != null)
            {
                this.DeleteAllAccountEvent();
            }
        }

        /// <summary>
        /// With a PIN, Interval becomes TimeOut seconds (for example, TimeOut 120 gives two
        /// minutes), and the timer starts only if idle, so a running countdown is not restarted
        /// here. Without a PIN, the timer is stopped.
        /// </summary>
        private void ResetApplicationLockTimer()
        {
            if (this.accountsManager.HasPin)
            {
                //reset the timer on the app lock
                if (timerLockApp.Interval != TimeSpan.FromSeconds(this.accountsManager.TimeOut))
                {
                    timerLockApp.Interval = TimeSpan.FromSeconds(this.accountsManager.TimeOut);
                }

                if (timerLockApp.IsEnabled == false)
                {
                    timerLockApp.Start();
                }
            }
            else
            {
                //set app lock timer to off
                timerLockApp.Stop();
            }
        }

        #endregion
    }
}
