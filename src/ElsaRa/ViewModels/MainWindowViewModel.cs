/*
 * Holds the main window's state: three page controls (registration, OTP and PIN) and the one shown
 * through CurrentView, whose setter also sets the title and header flags for each page type.
 * InitViewModel must run first. It creates the commands, then the pages, wiring each page view
 * model's events back to handlers here, then picks the start page from the account count, the
 * first command-line argument and the PIN state. All three page view models get the same
 * AccountsManager, so account and PIN changes made on any page are seen here. A lock event from
 * the OTP view model either schedules the PIN page at once or leaves a pending flag, which the
 * CurrentView setter acts on the next time a locked view is about to be shown.
 */
using log4net;
using Microsoft.Win32;
using ElsaRa.Views;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ElsaRa.ViewModels
{
    /// <summary>
    /// View model class for querying and handling events for main window
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // Own user controls
        private UserControl currentView;
        /// <summary>
        /// The three page controls stay null until InitPages creates them; the CurrentView setter
        /// and most handlers use them, so they must not run before InitViewModel.
        /// </summary>
        private RegistrationWindow registrationView;
        private OTPWindow otpView;
        private PINWindow pinView;

        // Main window header buttons visibility flags
        private Visibility closeButtonVisibility = Visibility.Hidden;
        /// <summary>
        /// Set only by the CurrentView setter. The OTP page shows the main header, and the
        /// registration and PIN pages show the default header, so OnBackToMainPageButtonClick uses
        /// the default header flag to tell it is not on the OTP page.
        /// </summary>
        private Visibility headerDefPageVisibility;
        private Visibility headerMainPageVisibility;

        // Manages in which page of the application we currently are.
        private HeaderButtonEnum headerButtonState;
        /// <summary>
        /// Remembers the last Home or EditAccount state only, as the HeaderButtonState setter
        /// filters. It is restored when going back from another page and when the About window
        /// opens.
        /// </summary>
        private HeaderButtonEnum previousHeaderButtonState;

        private bool headerEditButtonVisibility = true;
        private bool headerPinButtonVisibility;

        /// <summary>
        /// Pending PIN request, set when the lock event fires while no locked OTP view is shown.
        /// The CurrentView setter clears it when it redirects to the PIN page.
        /// </summary>
        private bool needToShowPinPage;
        /// <summary>
        /// Guards needToShowPinPage so that the lock handler and the CurrentView setter test and
        /// change the flag together.
        /// </summary>
        private object needToShowPinPageLock = new object();


        /// <summary>
        /// Single About window, reused while open. Its Closed handler sets this field back to null,
        /// which the close and minimize handlers depend on.
        /// </summary>
        private AboutWindow aboutWindow;

        /// <summary>
        /// The one account store for the app. InitPages passes this same instance to the
        /// registration, PIN and OTP view models.
        /// </summary>
        private AccountsManager accountsManager = new AccountsManager(new ConfigImpl(Utilities.GetConfigFilePath()));

        #region Commands
        // Mouse button left click commands
        public ICommand BackToMainPageButtonCommand { get; private set; }
        public ICommand EditAccountButtonCommand { get; private set; }
        public ICommand CloseAppButtonCommand { get; private set; }
        public ICommand MinimizedAppButtonCommand { get; private set; }
        public ICommand AddAccountButtonCommand { get; private set; }
        public ICommand HomeButtonCommand { get; private set; }
        public ICommand AboutButtonCommand { get; private set; }
        public ICommand ChangePinCommand { get; private set; }
        public ICommand CloseRegViewCommand { get; protected set; }
        #endregion region

        public UserControl CurrentView
        {
            get => currentView;
            // A value that is not an IView, or whose ViewModel is null, is ignored without notice:
            // currentView keeps the old page and no change is raised.
            private set
            {
                try
                {
                    // check for null should be the first thing to perform because all the following code will use currentView variable 
                    // later and this is part of protection
                    IView view = value as IView;
                    if (view == null)
                    {
                        return;
                    }
                    ViewModelBase viewModel = view.ViewModel;
                    if (viewModel == null)
                    {
                        return;
                    }
                    // If a lock is pending, the target is a locked view and accounts exist, the
                    // requested page is not shown. The flag is cleared and the PIN page is queued
                    // on the dispatcher, so it is assigned after this setter returns and does not
                    // re-enter it. With no accounts the flag stays set and the target page is
                    // shown normally.
                    lock (needToShowPinPageLock)
                    {
                        if (needToShowPinPage && viewModel.IsLockedView && accountsManager.AccountCount != 0)
                        {
                            needToShowPinPage = false;
                            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                            {
                                // show pin page invoke dispatcher!
                                OnShowPinPage(PinRequireState.AppPinRequestState);
                            }));
                            return;
                        }
                    }
                    // This test runs after the lock check, so even setting the same view again can
                    // still redirect to the PIN page.
                    if (currentView == value)
                        return;

                    currentView = value;

                    TitleName = viewModel.TitleName;

                    // Page types not listed here leave both header flags as they were. The
                    // registration case also shows that page's back button.
                    switch (viewModel.CurrentPageType)
                    {
                        case PageType.OTPWindowPage:
                            HeaderMainPageVisibility = Visibility.Visible;
                            HeaderDefPageVisibility = Visibility.Hidden;
                            break;
                        case PageType.RegistrationWindowPage:
                            HeaderDefPageVisibility = Visibility.Visible;
                            HeaderMainPageVisibility = Visibility.Hidden;
                            registrationView.BackToMainPageVisibility = Visibility.Visible;
                            break;
                        case PageType.PinWindowPage:
                            HeaderDefPageVisibility = Visibility.Visible;
                            HeaderMainPageVisibility = Visibility.Hidden;
                            break;
                    }

                    OnPropertyChanged(nameof(CurrentView));
                }
                catch (Exception exc)
                {
                    // Only the message is logged, and the page may be half switched. For example,
                    // if a switch throws after currentView has been set, the new value is stored
                    // but no change is raised.
                    log.Error(exc.Message);
                }
            }
        }

        public Visibility HeaderDefPageVisibility
        {
            get { return headerDefPageVisibility; }
            set
            {
                if (headerDefPageVisibility == value)
                    return;

                headerDefPageVisibility = value;
                OnPropertyChanged(nameof(HeaderDefPageVisibility));
            }
        }

        public Visibility HeaderMainPageVisibility
        {
            get => headerMainPageVisibility;
            set
            {
                if (headerMainPageVisibility == value)
                    return;

                headerMainPageVisibility = value;
                OnPropertyChanged(nameof(HeaderMainPageVisibility));
            }
        }

        public HeaderButtonEnum HeaderButtonState
        {
            get => headerButtonState;
            set
            {
                if (headerButtonState == value)
                    return;

                headerButtonState = value;
                // Example: Home, then EditAccount, then another state gives
                // previousHeaderButtonState = EditAccount. The other state is never stored, so
                // "back" returns to EditAccount.
                if (headerButtonState == HeaderButtonEnum.HomeButton || headerButtonState == HeaderButtonEnum.EditAccountButton)
                {
                    previousHeaderButtonState = headerButtonState;
                }
                OnPropertyChanged(nameof(HeaderButtonState));
            }
        }


        public bool HeaderEditButtonVisibility
        {
            get => headerEditButtonVisibility;
            set
            {
                if (headerEditButtonVisibility == value)
                {
                    return;
                }
                headerEditButtonVisibility = value;
                OnPropertyChanged(nameof(HeaderEditButtonVisibility));
            }
        }

        public bool HeaderPinButtonVisibility
        {
            get => headerPinButtonVisibility;
            set
            {
                if (headerPinButtonVisibility == value)
                {
                    return;
                }
                headerPinButtonVisibility = value;
                OnPropertyChanged(nameof(HeaderPinButtonVisibility));
            }
        }

        public Visibility CloseButtonVisibility
        {
            get => closeButtonVisibility;

            set
            {
                if (closeButtonVisibility == value)
                    return;

                closeButtonVisibility = value;
                OnPropertyChanged(nameof(CloseButtonVisibility));
            }
        }
        #region Actions
        /// <summary>
        /// Go back main OTP page and visibility state for the page header
        /// </summary>
        private void OnBackToMainPageButtonClick()
        {
            try
            {
                // Does nothing when the OTP page is already shown, because only the registration
                // and PIN pages show the default header.
                if (HeaderDefPageVisibility == Visibility.Visible)
                {
                    // changes only visibility state
                    CurrentView = otpView;
                    // With no accounts left, the saved state may still be EditAccount, which has
                    // nothing to edit, so Home is forced.
                    if (accountsManager.AccountsInfo.Count == 0)
                    {
                        HeaderButtonState = HeaderButtonEnum.HomeButton;
                    }
                    else
                    {
                        HeaderButtonState = previousHeaderButtonState;
                    }
                }
            }
            catch (Exception exc)
            {
                log.Error(exc.Message);
            }
        }

        /// <summary>
        /// Application close mouse button click action
        /// </summary>
        /// <param name="mainWindow"></param>
        private void OnCloseAppButtonClick(Window mainWindow)
        {
            try
            {
                // The About window is a separate top-level window, so it is closed first; closing
                // only the main window would leave it open.
                if (aboutWindow != null)
                {
                    aboutWindow.Close();
                }

                if (mainWindow != null)
                {
                    mainWindow.Close();
                }
            }
            catch (Exception exc)
            {
                log.Error(exc.Message);
            }
        }

        /// <summary>
        /// Application minimize mouse button click action. The main window with be minimized to 
        /// the system tray. After that window can be open from the context menu or using double clock
        /// (see system tray icon and context menu ) or application will be closed.
        /// </summary>
        /// <param name="mainWindow"></param>
        private void OnMinimizedAppButtonClick(Window mainWindow)
        {
            try
            {
                // Minimizes both windows, so the About window does not stay on screen over a
                // minimized main window.
                if (aboutWindow != null)
                {
                    aboutWindow.WindowState = WindowState.Minimized;
                }

                if (mainWindow != null)
                {
                    mainWindow.WindowState = WindowState.Minimized;
                }
            }
            catch (Exception exc)
            {
                log.Error(exc.Message);
            }
        }

        /// <summary>
        /// Add new account to the existing list
        /// Registration user control settup
        /// </summary>
        private void OnAddAccountButtonClick()
        {
            try
            {
                // The page is switched first. If the view model cast then fails, the registration
                // page is shown without a registration started, and the error is logged.
                CurrentView = registrationView;

                RegistrationWindowViewModel regViewModel = registrationView.DataContext as RegistrationWindowViewModel;
                if (regViewModel != null)
                {
                    regViewModel.StartRegistration(RegistrationType.AddNewAccount);
                }
                else
                {
                    log.Error($"{nameof(OnAddAccountButtonClick)}. View model is not valid");
                }
            }
            catch (Exception exc)
            {
                log.Error(exc.Message);
            }
        }

        /// <summary>
        /// Changing OTP page to edit page and visa versa
        /// </summary>
        private void OnChangeOtpShowModeButtonClick(OtpPageEnum pageEnum)
        {
            try
            {
                // The OTP mode is set before the page is shown, so it appears already in the
                // requested mode. The page is still shown when the view model is missing.
                OTPWindowViewModel otpWindowViewModel = otpView.ViewModel as OTPWindowViewModel;
                if (otpWindowViewModel != null)
                {
                    otpWindowViewModel.SetShowMode(pageEnum);
                }
                else
                {
                    log.Error($"{nameof(OnChangeOtpShowModeButtonClick)}. View model does not valid");
                }

                CurrentView = otpView;
            }
            catch (Exception exc)
            {
                log.Error(exc.Message);
            }
        }

        /// <summary>
        /// Start re-enroll account page settup
        /// </summary>
        /// <param name="accountInfo"></param>
        private void OnStartToReEnrollAccount(AccountInfo accountInfo)
        {
            try
            {
                RegistrationWindowViewModel regModel = registrationView.DataContext as RegistrationWindowViewModel;
                // Unlike OnAddAccountButtonClick, the page is switched only after the registration
                // view model is found.
                if (regModel != null)
                {
                    CurrentView = registrationView;
                    regModel.StartRegistration(RegistrationType.ReEnroll, accountInfo);
                }
                else
                {
                    log.Error("OnReEnrollAccountClick. Registration model does not valid");
                }
            }
            catch (Exception exc)
            {
                log.Error(exc.Message);
            }
        }

        /// <summary>
        /// Show about window
        /// </summary>
        private void OnShowAboutWindow()
        {
            try
            {
                if (aboutWindow == null)
                {
                    aboutWindow = new AboutWindow();
                    // Clearing the field on close makes the next click create a new window,
                    // because a closed WPF window cannot be shown again.
                    aboutWindow.Closed += (sender, e) => aboutWindow = null;
                }

                // The About window opens on its own, so the header goes back to the last Home or
                // EditAccount state instead of showing About as the current page.
                HeaderButtonState = previousHeaderButtonState;
                aboutWindow.Show();
                aboutWindow.Activate();
                // Show and Activate bring the window to the front, and Normal restores it if it
                // was minimized earlier by OnMinimizedAppButtonClick.
                aboutWindow.WindowState = WindowState.Normal;
            }
            catch (Exception exc)
            {
                log.Error(exc.Message);
            }
        }

        /// <summary>
        /// PIN page - change PIN page settup
        /// </summary>
        private void OnChangePinClick()
        {
            try
            {
                OnShowPinPage(PinRequireState.ChangePinState);
            }
            catch (Exception exc)
            {
                log.Error(exc.Message);
            }
        }

        /// <summary>
        /// Delete all user's accounts
        /// </summary>
        private void OnDeleteAllAccounts()
        {
            try
            {
                // Only acts when the OTP view's DataContext is an OTPWindowViewModel; otherwise
                // nothing happens and nothing is logged.
                OTPWindowViewModel otpViewModel = otpView.DataContext as OTPWindowViewModel;
                if (otpViewModel != null)
                {
                    otpViewModel.DeleteAllAccounts();
                }
            }
            catch (Exception exc)
            {
                log.Error(exc.Message);
            }
        }

        /// <summary>
        /// Show PIN page depending from state.
        /// </summary>
        private void OnShowPinPage(PinRequireState pinState)
        {
            try
            {
                HeaderPinButtonVisibility = true;

                PINWindowViewModel pinViewModel = pinView.DataContext as PINWindowViewModel;
                if (pinViewModel != null)
                {

                    // Copied before the setup call, so the PIN view model's NeedToShowInfoLabel
                    // sees the latest account action. For example, AddAccount with one account
                    // hides the info label.
                    pinViewModel.AccAction = accountsManager.LastAccountAction;

                    // A state not listed here runs no setup, but the PIN page is still shown.
                    switch (pinState)
                    {
                        case PinRequireState.CreatePinState:
                            pinViewModel.CreateNewPin();
                            break;
                        case PinRequireState.UpdatePinRequestState:
                            pinViewModel.UpdatePin();
                            break;
                        case PinRequireState.ChangePinState:
                            pinViewModel.ChangeOldPin();
                            break;
                        case PinRequireState.AppPinRequestState:
                            pinViewModel.RequestedAppPin();
                            break;
                        case PinRequireState.MigrationPinState:
                            pinViewModel.MigratePin();
                            break;
                    }

                    // Set after the setup call, so the PIN page is already in its new state when
                    // it appears.
                    CurrentView = pinView;
                }
                else
                {
                    log.Error("Pin view model cannot be null.");
                }
            }
            catch (Exception exc)
            {
                log.Error(exc.Message);
            }
        }

        /// <summary>
        /// Lock applicaiton timer event
        /// </summary>
        private void OnLockAppViewModel()
        {
            try
            {
                lock (needToShowPinPageLock)
                {
                    // Decision: with no PIN, any pending request is dropped. With a PIN and a
                    // locked OTP view shown, the PIN page is queued at once. In every other case
                    // the flag is set. Example: the lock fires during registration, so the flag is
                    // set; returning to a locked OTP view then shows the PIN page.
                    if (accountsManager.HasPin)
                    {
                        OTPWindow otpwnd = CurrentView as OTPWindow;
                        if (otpwnd != null)
                        {
                            // Reads IsLockedView from the shown page's DataContext, while the
                            // setter reads it from IView.ViewModel.
                            ViewModelBase vmBase = CurrentView.DataContext as ViewModelBase;
                            if (vmBase != null && vmBase.IsLockedView)
                            {
                                needToShowPinPage = false;
                                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                                {
                                    // show pin page invoke dispatcher!
                                    OnShowPinPage(PinRequireState.AppPinRequestState);
                                }));
                            }
                            else
                            {
                                needToShowPinPage = true;
                            }
                        }
                        else
                        {
                            needToShowPinPage = true;
                        }
                    }
                    else
                    {
                        needToShowPinPage = false;
                    }
                }
            }
            catch (Exception exc)
            {
                log.Error(exc.Message);
            }
        }

        /// <summary>
        /// Main page view model activated
        /// </summary>
        private void OnShowHomePageViewModel()
        {
            try
            {
                CurrentView = otpView;
                // Set after the switch, so the Home state matches the page that is actually shown.
                HeaderButtonState = HeaderButtonEnum.HomeButton;
                OTPWindowViewModel otpWindowViewModel = otpView.DataContext as OTPWindowViewModel;
                if (otpWindowViewModel != null)
                {
                    otpWindowViewModel.SetShowMode(OtpPageEnum.OtpPage);
                    // Restarts the lock timer, which the PIN-creation and startup paths stop
                    // before showing the PIN page.
                    otpWindowViewModel.StartTimerLockApp();
                }
            }
            catch (Exception exc)
            {
                log.Error(exc.Message);
            }
        }

        /// <summary>
        /// Add new account view model activation
        /// </summary>
        private void OnShowAddAccountPageViewModel()
        {
            try
            {
                CurrentView = registrationView;

                ViewModelBase pinModel = pinView.ViewModel;

                // Reverses the swap made in SetFirstViewModel for a command-line start. Later PIN
                // successes then go to the home page again. Removing first keeps this handler from
                // being added a second time.
                pinModel.ShowHomePage -= OnShowAddAccountPageViewModel;
                pinModel.ShowHomePage += OnShowHomePageViewModel;
            }
            catch (Exception exc)
            {
                log.Error(exc.Message);
            }
        }

        private void OnAddNewAccount(AccountInfo newAccountInfo)
        {
            try
            {
                accountsManager.AddAccount(newAccountInfo);

                // Removes the app's registry subtree under the current user. Passing false means
                // no exception is thrown when the key is missing.
                Registry.CurrentUser.DeleteSubKeyTree(ConstHolder.APPLICATION_REGISTRY_PATH, false);

                OTPWindowViewModel otpWindowViewModel = otpView.ViewModel as OTPWindowViewModel;
                if (otpWindowViewModel == null)
                {
                    // Lands in the catch below and is only logged. The account stays added, but no
                    // generator is started and the page is not switched.
                    throw new ArgumentNullException();
                }

                otpWindowViewModel.StartOTPGenerator(newAccountInfo, RegistrationType.AddNewAccount);

                // PIN
                if (accountsManager.HasPin && string.IsNullOrEmpty(accountsManager.PIN))
                {
                    otpWindowViewModel.StopTimerLockApp();
                    OnShowPinPage(PinRequireState.CreatePinState);
                }
                else
                {
                    CurrentView = otpView;
                    HeaderButtonState = HeaderButtonEnum.HomeButton;
                }
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }

        private void OnRemoveAccount(AccountInfo accountInfo)
        {
            try
            {
                accountsManager.RemoveAccount(accountInfo);

                // Same PIN check as after adding an account. The OTP view model is only needed
                // when the PIN page must be shown.
                if (accountsManager.HasPin && string.IsNullOrEmpty(accountsManager.PIN))
                {
                    OTPWindowViewModel otpWindowViewModel = otpView.ViewModel as OTPWindowViewModel;
                    if (otpWindowViewModel == null)
                    {
                        throw new ArgumentNullException();
                    }

                    otpWindowViewModel.StopTimerLockApp();
                    OnShowPinPage(PinRequireState.CreatePinState);
                }
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }

        /// <summary>
        /// We don't need here validation because we don't try to enroll same account again. 
        /// We works with different accounts and by this reason won't be exception "account already exists".
        /// </summary>
        /// <param name="oldAccountInfo"></param>
        /// <param name="newAccountInfo"></param>
        private void OnReEnrollAccountFinished(AccountInfo oldAccountInfo, AccountInfo newAccountInfo)
        {
            try
            {
                // After the update, the new account info drives a new generator. The PIN check
                // that follows matches the one in OnAddNewAccount.
                accountsManager.UpdateAccountInfo(oldAccountInfo, newAccountInfo);

                OTPWindowViewModel otpWindowViewModel = otpView.ViewModel as OTPWindowViewModel;
                if (otpWindowViewModel != null)
                {
                    otpWindowViewModel.StartOTPGenerator(newAccountInfo, RegistrationType.ReEnroll);
                }

                if (string.IsNullOrEmpty(accountsManager.PIN) && accountsManager.HasPin)
                {
                    OnShowPinPage(PinRequireState.CreatePinState);
                }
                else
                {
                    CurrentView = otpView;
                    HeaderButtonState = HeaderButtonEnum.HomeButton;
                }
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }
        #endregion

        private void OnCloseRegViewCommand()
        {
            try
            {
                // Hides the close button before leaving the registration page, so it does not stay
                // visible on the OTP page.
                CloseButtonVisibility = Visibility.Hidden;
                OnBackToMainPageButtonClick();
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }

        /// <summary>
        /// The two Window commands take the window from the command parameter, and both handlers
        /// accept null. The other commands ignore their parameter.
        /// </summary>
        private void InitCommands()
        {
            BackToMainPageButtonCommand = new DelegateCommand<object>(o =>
            {
                OnBackToMainPageButtonClick();
            });
            CloseAppButtonCommand = new DelegateCommand<Window>(OnCloseAppButtonClick);
            MinimizedAppButtonCommand = new DelegateCommand<Window>(OnMinimizedAppButtonClick);
            AddAccountButtonCommand = new DelegateCommand<object>(o =>
            {
                OnAddAccountButtonClick();
            });
            // The Edit and Home header buttons both change the OTP page mode and differ only in
            // the mode value.
            EditAccountButtonCommand = new DelegateCommand<object>(o =>
            {
                OnChangeOtpShowModeButtonClick(OtpPageEnum.ReEnrollPage);
            });
            HomeButtonCommand = new DelegateCommand<object>(o =>
            {
                OnChangeOtpShowModeButtonClick(OtpPageEnum.OtpPage);
            });
            AboutButtonCommand = new DelegateCommand<object>(o =>
            {
                OnShowAboutWindow();
            });
            ChangePinCommand = new DelegateCommand<object>(o =>
            {
                OnChangePinClick();
            });
            CloseRegViewCommand = new DelegateCommand<object>(o =>
            {
                OnCloseRegViewCommand();
            });
        }

        /// <summary>
        /// Builds the registration, PIN and OTP view models, each with the same accountsManager,
        /// subscribes the handlers here, and then wraps each one in its view. Init is called on the
        /// OTP view model before its view is created.
        /// </summary>
        private void InitPages()
        {
            RegistrationWindowViewModel registrationViewModel = new RegistrationWindowViewModel(accountsManager);
            registrationViewModel.AddNewAccountEvent += OnAddNewAccount;
            registrationViewModel.ReEnrollAccountFinishedEvent += OnReEnrollAccountFinished;
            registrationViewModel.BackToMainPageEvent += OnBackToMainPageButtonClick;
            registrationViewModel.CloseButtonVisibilityEvent += visibility =>
            {
                CloseButtonVisibility = visibility;
            };

            registrationView = new RegistrationWindow(registrationViewModel);

            PINWindowViewModel pinViewModel = new PINWindowViewModel(accountsManager);
            pinViewModel.ShowHomePage += OnShowHomePageViewModel;
            pinViewModel.BackToMainPageEvent += OnBackToMainPageButtonClick;
            pinViewModel.DeleteAllAccountsEvent += OnDeleteAllAccounts;

            pinView = new PINWindow(pinViewModel);

            OTPWindowViewModel otpViewModel = new OTPWindowViewModel(accountsManager);
            otpViewModel.LockApp += OnLockAppViewModel;
            otpViewModel.DeleteAccountEvent += OnRemoveAccount;
            otpViewModel.DeleteAllAccountEvent += () =>
            {
                accountsManager.RemoveAllAccounts();
            };
            // Hiding the Edit button also forces the Home state, so the header never stays on a
            // hidden Edit button.
            otpViewModel.HeaderEditButtonVisibilityChange += visible =>
            {
                HeaderEditButtonVisibility = visible;
                if (!visible)
                {
                    HeaderButtonState = HeaderButtonEnum.HomeButton;
                }
            };
            otpViewModel.HeaderPinButtonVisibilityChange += visible => HeaderPinButtonVisibility = visible;
            // The old and new list positions are passed straight to the manager, which stores the
            // new order.
            otpViewModel.ListReorderChangedEvent += (int oldIndex, int newIndex) =>
            {
                accountsManager.ReorderItemsPositions(oldIndex, newIndex);
            };
            otpViewModel.UpdateAccountInfoEvent += (AccountInfo oldAccountInfo, AccountInfo newAccountInfo) =>
            {
                accountsManager.UpdateAccountInfo(oldAccountInfo, newAccountInfo);
            };
            otpViewModel.StartToReEnrollAccount += OnStartToReEnrollAccount;
            otpViewModel.ShowAddAccountWindow += OnAddAccountButtonClick;
            otpViewModel.Init();

            otpView = new OTPWindow(otpViewModel);
        }

        private void SetFirstViewModel()
        {
            // Element 0 of GetCommandLineArgs is the program path, so only the first real argument
            // is used. Example: "app.exe abc" gives paramsString "abc"; with no arguments it stays
            // null.
            string[] paramsArgument = Environment.GetCommandLineArgs();
            string paramsString = null;

            if (paramsArgument.Length >= 2)
            {
                paramsString = paramsArgument[1];
            }

            // Undoes an add that was never confirmed by creating a PIN before the app closed.
            if (IfAddedAccWithoutConfirmPin())
            {
                accountsManager.RemoveLastAddedAccount();
            }

            // With no accounts, startup always opens registration with the argument and hides the
            // Edit button. No PIN check is made.
            if (accountsManager.AccountsInfo.Count == 0)
            {
                CurrentView = registrationView;
                HeaderEditButtonVisibility = false;
                registrationView.ParamsString = paramsString;
                return;
            }

            OTPWindowViewModel otpWindowViewModel = otpView.ViewModel as OTPWindowViewModel;
            if (otpWindowViewModel != null)
            {
                // Starts a generator for every stored account before any page is chosen.
                foreach (AccountInfo accInfo in accountsManager.AccountsInfo)
                {
                    otpWindowViewModel.StartOTPGenerator(accInfo, RegistrationType.AddNewAccount);
                }
            }
            else
            {
                log.Error("View model does not valid");
            }

            if (string.IsNullOrEmpty(paramsString))
            {
                CurrentView = otpView;
                HeaderButtonState = HeaderButtonEnum.HomeButton;

                // With a PIN, the lock timer is stopped and one PIN page is chosen. A version-1
                // config gets migration; an unconfirmed remove or re-enroll gets an update; every
                // other case gets the normal PIN request.
                if (accountsManager.HasPin)
                {
                    otpWindowViewModel.StopTimerLockApp();
                    if (accountsManager.Version == VersionType.ConfigVersion1)
                    {
                        OnShowPinPage(PinRequireState.MigrationPinState);
                    }
                    else if (IfRemovedAccWithoutConfirmPin() || IfReEnrollAccWithoutConfirmPin())
                    {
                        OnShowPinPage(PinRequireState.UpdatePinRequestState);
                    }
                    else
                    {
                        OnShowPinPage(PinRequireState.AppPinRequestState);
                    }
                }
            }
            else
            {
                // An argument opens registration, passing it along. If a PIN is set, the PIN page
                // is shown first and ShowHomePage is redirected, so a correct PIN leads back to
                // registration. OnShowAddAccountPageViewModel then restores the normal handler.
                CurrentView = registrationView;
                registrationView.ParamsString = paramsString;


                // for extension
                if (!string.IsNullOrEmpty(accountsManager.PIN) && accountsManager.HasPin)
                {
                    ViewModelBase pinModel = pinView.ViewModel;

                    pinModel.ShowHomePage -= OnShowHomePageViewModel;
                    pinModel.ShowHomePage += OnShowAddAccountPageViewModel;

                    OnShowPinPage(PinRequireState.AppPinRequestState);
                }
            }
        }

        /// <summary>
        /// If user added account without confirming PIN and closed the application. Otp manager
        /// has saved data about last transaction. 
        /// We check this information and show appropriate PIN page depending on account action 
        /// </summary>
        private bool IfAddedAccWithoutConfirmPin()
        {
            // True when a PIN is required but none is stored and the last action was an add. The
            // two checks below differ only in the action they compare.
            return string.IsNullOrEmpty(accountsManager.PIN) && accountsManager.HasPin &&
                            accountsManager.LastAccountAction == AccountAction.AddAccount;
        }

        private bool IfRemovedAccWithoutConfirmPin()
        {
            return string.IsNullOrEmpty(accountsManager.PIN) && accountsManager.HasPin &&
                            accountsManager.LastAccountAction == AccountAction.RemoveAccount;
        }

        private bool IfReEnrollAccWithoutConfirmPin()
        {
            return string.IsNullOrEmpty(accountsManager.PIN) && accountsManager.HasPin &&
                            accountsManager.LastAccountAction == AccountAction.ReEnrollAccount;
        }

        /// <summary>
        /// The order matters: SetFirstViewModel uses the page views and view models that InitPages
        /// creates.
        /// </summary>
        public void InitViewModel()
        {
            InitCommands();
            InitPages();
            SetFirstViewModel();
        }
    }
}
