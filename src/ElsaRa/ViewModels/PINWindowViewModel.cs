using log4net;
using ElsaRa.Properties;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace ElsaRa.ViewModels
{
    /// <summary>
    /// View model class for querying and handling PIN 
    /// </summary>
    public class PINWindowViewModel : ViewModelBase
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private string labelInfoText;

        private IAccounsManager accountsManager;

        // controlling visibility of the elements
        private bool backToMainPageButtonVisibility;
        private bool chooseAnotherPinButtonVisibility;
        private bool weakPinErrorLabelVisibility;
        private bool informationLabelVisibility;

        #region events
        public event EmptyHandler CreatePinEvent;
        public event EmptyHandler ChangePinEvent;
        public event EmptyHandler AppPinRequestEvent;
        public event EmptyHandler DowngradePinEvent;
        public event EmptyHandler MigratePinEvent;

        public delegate void EmptyHandler();
        #endregion

        /// <summary>
        /// PIN window view model constructor.
        /// </summary>
        /// <param name="accountsManager"></param>
        public PINWindowViewModel(IAccounsManager accountsManager)
        {
            // The title and label start with the change-PIN text. Every setup method replaces the
            // title before the page is shown.
            TitleName = Properties.Localisation.PIN_WINDOW_CHANGE_PIN_TITLE;
            CurrentPageType = PageType.PinWindowPage;
            LabelInfoText = Properties.Localisation.PIN_WINDOW_CHANGE_PIN_TITLE;

            // The constructor throws on null, so accountsManager is never null once an instance
            // exists.
            this.accountsManager = accountsManager;
            if (accountsManager == null)
            {
                throw new ArgumentNullException("Accounts call back can not be null");
            }

            InitCommands();
        }
        #region commands
        /// <summary>
        /// Command for closing the error page
        /// </summary>
        public ICommand CloseErrorPageCommand { get; private set; }

        /// <summary>
        /// Command for going back to the main otp page from the migration page
        /// </summary>
        public ICommand BackToMainMenuCommand { get; private set; }
        #endregion

        /// <summary>
        /// Current account action
        /// </summary>
        public AccountAction AccAction { get; set; }

        /// <summary>
        /// The character value used by the password box as a placeholder
        /// </summary>
        public char PasswordCharValue
        {
            get
            {
                // The glyph and the font size below are chosen together by OS version: 10 with
                // this glyph on Windows 8 and later, 15 with the other glyph before that.
                if (Utilities.IsWin8OrGreater())
                {
                    return '⬤';
                }
                else
                {
                    return '⚫';
                }
            }
        }

        /// <summary>
        /// Password box font size value placeholder size
        /// </summary>
        public int PassBoxFontSizeValue
        {
            get
            {
                if (Utilities.IsWin8OrGreater())
                {
                    return 10;
                }
                else
                {
                    return 15;
                }
            }
        }

        /// <summary>
        /// This text is the text used by the information label. In the different situations label text can change. 
        /// </summary>
        public string LabelInfoText
        {
            get => labelInfoText;
            set
            {
                if (labelInfoText == value)
                    return;

                labelInfoText = value;
                OnPropertyChanged(nameof(LabelInfoText));
            }
        }

        /// <summary>
        /// Migration page constant labe text view for the migration pin window label info
        /// </summary>
        public string MigrationLabelInfoText => Localisation.PIN_WINDOW_CHOOSE_NEW_PIN_INFO;

        /// <summary>
        /// Migration page constant labe text view for the migration go back to main page label info
        /// </summary>
        public string MigrationPreviousLabelInfoText => Localisation.PIN_WINDOW_MIGRATION_PREVIOUS_INFO;

        /// <summary>
        /// Pin window main menu page button visibility
        /// </summary>
        public bool BackToMainPageButtonVisibility
        {
            get => backToMainPageButtonVisibility;
            set
            {
                if (backToMainPageButtonVisibility == value)
                    return;

                backToMainPageButtonVisibility = value;
                OnPropertyChanged(nameof(BackToMainPageButtonVisibility));
            }
        }

        /// <summary>
        /// Button for changing pin visibility state
        /// </summary>
        public bool ChooseAnotherPinButtonVisibility
        {
            get => chooseAnotherPinButtonVisibility;
            set
            {
                if (chooseAnotherPinButtonVisibility == value)
                    return;

                chooseAnotherPinButtonVisibility = value;
                OnPropertyChanged(nameof(ChooseAnotherPinButtonVisibility));
            }
        }

        /// <summary>
        /// Error labe visibilty check variable
        /// </summary>
        public bool WeakPinErrorLabelVisibility
        {
            get => weakPinErrorLabelVisibility;
            set
            {
                if (weakPinErrorLabelVisibility == value)
                    return;

                weakPinErrorLabelVisibility = value;
                OnPropertyChanged(nameof(WeakPinErrorLabelVisibility));
            }
        }

        /// <summary>
        ///  Information label visibility 
        /// </summary>
        public bool InformationLabelVisibility
        {
            get => informationLabelVisibility;

            set
            {
                if (informationLabelVisibility == value)
                    return;

                informationLabelVisibility = value;
                OnPropertyChanged(nameof(InformationLabelVisibility));
            }
        }

        /// <summary>
        /// This part of the text is used to create full error label text
        /// </summary>
        public string WeakPinErrorLabelTextPartDetails => Localisation.PIN_WINDOW_WEAK_PIN_PART_DETAILS;

        /// <summary>
        /// This text is the main string for the warning label
        /// </summary>
        public string InfoLabelText => Localisation.PIN_WINDOW_INFO_LABEL_TEXT;

        /// <summary>
        /// This part of the text is used to create full text for migration page for pin info label
        /// </summary>
        public string MigrationPINTextDetails => Localisation.PIN_WINDOW_MIGRATION_PIN_TEXT_DETAILS;

        /// <summary>
        /// The PIN length accessor
        /// </summary>
        public PinLength PINLength => accountsManager.PINLength;

        /// <summary>
        /// Pin window page UPDATE BUTTON text
        /// </summary>
        public string UpdatePinButtonText => Localisation.PIN_WINDOW_UPDATE_PIN_BUTTON;

        /// <summary>
        /// When the user has a PIN and he wants to add a new account, we don't show information label 
        /// if there is one account only.
        /// </summary>
        public bool NeedToShowInfoLabel()
        {
            // The label is hidden only right after adding when exactly one account exists. For
            // example, AddAccount with a count of 1 gives false, AddAccount with 2 gives true, and
            // any other action gives true.
            if (AccAction == AccountAction.AddAccount && accountsManager.AccountCount == 1)
            {
                return false;
            }
            return true;
        }

        public void DeleteAllAccounts()
        {
            OnViewModelDeleteAllAccounts();
        }

        /// <summary>
        /// Change PIN page setup
        /// </summary>
        public void UpdatePin()
        {
            // Each setup method sets the title and then raises its own event for the view. With no
            // subscriber, only the title changes.
            try
            {
                TitleName = Localisation.PIN_WINDOW_ENTER_PIN_TITLE;
                DowngradePinEvent?.Invoke();
            }
            catch (Exception exc)
            {
                log.Error(exc.Message);
            }
        }

        /// <summary>
        /// Create new PIN page setup
        /// </summary>
        public void CreateNewPin()
        {
            try
            {
                TitleName = Localisation.PIN_WINDOW_CREATE_PIN_TITLE;
                CreatePinEvent?.Invoke();
            }
            catch (Exception exc)
            {
                log.Error(exc.Message);
            }
        }

        /// <summary>
        /// Change PIN page setup
        /// </summary>
        public void ChangeOldPin()
        {
            try
            {
                TitleName = Localisation.PIN_WINDOW_CHANGE_PIN_TITLE;
                ChangePinEvent?.Invoke();
            }
            catch (Exception exc)
            {
                log.Error(exc.Message);
            }
        }

        /// <summary>
        /// Pin request page settup
        /// </summary>
        public void RequestedAppPin()
        {
            try
            {
                TitleName = Localisation.PIN_WINDOW_ENTER_PIN_TITLE;
                AppPinRequestEvent?.Invoke();
            }
            catch (Exception exc)
            {
                log.Error(exc.Message);
            }
        }

        /// <summary>
        /// Migration PIN page settup
        /// </summary>
        public void MigratePin()
        {
            try
            {
                TitleName = Localisation.PIN_WINDOW_CHANGE_PIN_TITLE;
                MigratePinEvent?.Invoke();
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }

        /// <summary>
        /// Rewriting application PIN to the memory
        /// </summary>
        /// <param name="newPin"></param>
        public void SaveNewPin(string newPin)
        {
            // The new PIN is written straight to the accounts manager, with no check of its length
            // or strength here.
            accountsManager.PIN = newPin;
        }

        // PIN logic
        public int GetFailedWipe()
        {
            return accountsManager.FailedWipe;
        }

        public int GetFailedAttempts()
        {
            return accountsManager.FailedAttempts;
        }

        public string GetPrevPin()
        {
            return accountsManager.PrevPIN;
        }

        public string GetCurrentPin()
        {
            return accountsManager.PIN;
        }
        /// <summary>
        /// The attempt count is kept in the accounts manager, not in this view model.
        /// </summary>
        public void ChangeFailedAttempsValue(int attempsValue)
        {
            accountsManager.FailedAttempts = attempsValue;
        }

        private void InitCommands()
        {
            // Both commands run the same back navigation.
            CloseErrorPageCommand = new DelegateCommand<object>(o =>
            {
                OnBackToMainPage();
            });

            BackToMainMenuCommand = new DelegateCommand<object>(o =>
            {
                OnBackToMainPage();
            });
        }
    }
}
