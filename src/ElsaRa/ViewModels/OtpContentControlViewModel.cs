/*
 * Drives one account tile. It computes a time-based one-time code from the account's secret key,
 * code length and interval, using the local clock shifted by the account's server time offset. A
 * one-second DispatcherTimer advances a counter that feeds the progress bar and regenerates the
 * code when the interval runs out. In the last blinkTimeOtp seconds, the label and bar alternate
 * between two reds. Commands from the view copy the code, switch between the code, delete and
 * re-enroll pages, and rename the account; deletion, re-enrollment and renaming are only raised as
 * events for the owner to act on. StartOtp must be called after construction to show the first
 * code and start the timer.
 */
using OathNet;
using ElsaRa.Properties;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Timers;
using Timer = System.Timers.Timer;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MenuItem = System.Windows.Controls.MenuItem;
using Label = System.Windows.Controls.Label;
using ProgressBar = System.Windows.Controls.ProgressBar;
using Key = OathNet.Key;
using log4net;
using System.Reflection;

namespace ElsaRa.ViewModels
{
    public class OtpContentControlViewModel : ViewModelBase
    {
        #region Attributes

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private string copyButtonText;
        private string otpLabelText;
        private string accountName;
        private bool copyButtonIsEnabled = true;
        private Brush otpLabelColorValue;
        private Brush otpProgressBarColorValue;
        private Brush otpProgressBarBackgroundColorValue;
        private Brush currentBlinkColor;
        private Visibility editAccountNameControlVisible = Visibility.Hidden;
        /// <summary>
        /// Account this tile shows. A rename replaces it with a deep copy, so later codes are built
        /// from the new object.
        /// </summary>
        private AccountInfo accountInfo;

        /// <summary>
        /// Seconds before expiry at which blinking starts; with a 30 second interval, blinking
        /// begins once counter passes 20.
        /// </summary>
        private int blinkTimeOtp = 10;
        private double otpProgressValue;
        private double otpMaxProgressValue;
        /// <summary>
        /// Fires every second at Send priority. StopOtpGeneration disables it while the app is
        /// locked, and StartOtpGeneration re-enables it.
        /// </summary>
        private DispatcherTimer timerOTP;
        /// <summary>
        /// Seconds elapsed in the current interval; GenerateOTP seeds it from the clock remainder
        /// and each tick raises it by one.
        /// </summary>
        private int counter = 0;
        /// <summary>
        /// Interval index of the code on display, so a tick can tell from the clock that it has
        /// expired.
        /// </summary>
        private int otpStep;
        private int totalTime = 0;

        #endregion

        #region ViewModel Attributes

        private OtpPageEnum otpPageValue;

        public OtpPageEnum OtpPageValue
        {
            get { return this.otpPageValue; }
            set
            {
                if (this.otpPageValue == value)
                {
                    return;
                }

                this.otpPageValue = value;
                OnPropertyChanged("OtpPageValue");
            }
        }

        /// <summary>
        /// Stays at its default, Visible, unless StartOtp finds no enrollment url.
        /// </summary>
        private Visibility reEnrollButtonVisibility;

        public Visibility ReEnrollButtonVisibility
        {
            get { return this.reEnrollButtonVisibility; }
            set
            {
                if (this.reEnrollButtonVisibility == value)
                {
                    return;
                }

                this.reEnrollButtonVisibility = value;
                OnPropertyChanged("ReEnrollButtonVisibility");
            }
        }

        public ICommand CopyButtonCommand { get; private set; }
        public ICommand ReEnrollDeleteButtonCommand { get; private set; }
        public ICommand ReEnrollButtonCommand { get; private set; }
        public ICommand DeleteButtonCommand { get; private set; }
        public ICommand CancelButtonCommand { get; private set; }
        public ICommand EditAccountNameButtonCommand { get; private set; }
        public ICommand EditAccountNameEnterButtonCommand { get; private set; }


        public event DeleteOtpContentControlDelegate DeleteOtpContentControl;
        public event StartReEnrollAccountDelegate StartReEnrollAccount;
        public event UpdateAccountInfoDelegate UpdateAccountInfoEvent;
        public event OtpPageChangedDelegate OtpPageChangedEvent;

        public bool CopyButtonIsEnabled
        {
            get { return copyButtonIsEnabled; }
            set
            {
                copyButtonIsEnabled = value;
                OnPropertyChanged("CopyButtonIsEnabled");
            }
        }

        public string CopyButtonText
        {
            get { return copyButtonText; }
            set
            {
                copyButtonText = value;
                OnPropertyChanged("CopyButtonText");
            }
        }

        public string OTPLabelText
        {
            get { return otpLabelText; }

            set
            {
                otpLabelText = value;
                OnPropertyChanged("OTPLabelText");
            }
        }

        public string AccountName
        {
            get { return accountName; }

            set
            {
                if (accountName == value)
                {
                    return;
                }

                accountName = value;
                OnPropertyChanged("AccountName");
            }
        }

        public double OtpProgressValue
        {
            get { return otpProgressValue; }
            set
            {
                otpProgressValue = value;
                OnPropertyChanged("OtpProgressValue");
            }
        }

        public double OtpMaxProgressValue
        {
            get { return otpMaxProgressValue; }

            set
            {
                if (this.otpMaxProgressValue == value)
                {
                    return;
                }

                otpMaxProgressValue = value;
                OnPropertyChanged("OtpMaxProgressValue");
            }
        }

        public Brush OtpLabelColor
        {
            get { return otpLabelColorValue; }
            set
            {
                if (otpLabelColorValue == value)
                {
                    return;
                }

                otpLabelColorValue = value;
                OnPropertyChanged("OtpLabelColor");
            }
        }

        public Brush OtpProgressBarColor
        {
            get { return this.otpProgressBarColorValue; }
            set
            {
                if (this.otpProgressBarColorValue == value)
                {
                    return;
                }

                this.otpProgressBarColorValue = value;
                OnPropertyChanged("OtpProgressBarColor");
            }
        }

        public Brush OtpProgressBarBackgroundColor
        {
            get { return this.otpProgressBarBackgroundColorValue; }
            set
            {
                if (this.otpProgressBarBackgroundColorValue == value)
                {
                    return;
                }

                this.otpProgressBarBackgroundColorValue = value;
                OnPropertyChanged("OtpProgressBarBackgroundColor");
            }
        }

        public Visibility EditAccountNameControlVisible
        {
            get { return editAccountNameControlVisible; }

            set
            {
                if (this.editAccountNameControlVisible == value)
                {
                    return;
                }

                editAccountNameControlVisible = value;
                OnPropertyChanged("EditAccountNameControlVisible");
            }
        }

     

        #endregion

        /// <summary>
        /// Commands are created first, and the display starts in the normal colours. The timer is
        /// created but stays off until StartOtp or StartOtpGeneration enables it. The maximum of
        /// 100 is replaced by the account's interval on the first tick.
        /// </summary>
        public OtpContentControlViewModel(AccountInfo accountInfo)
        {
            InitCommands();

            CopyButtonText = Localisation.COPY_TEXT;
            OtpLabelColor = ConstHolder.OTP_LABEL_COLOR_NORMAL_STATE;
            OtpProgressBarColor = ConstHolder.OTP_PROGRESSBAR_COLOR_NORMAL_STATE;
            OtpProgressBarBackgroundColor = ConstHolder.OTP_PROGRESS_BAR_BACKGROUND_NORMAL_STATE;

            this.accountInfo = accountInfo;
            OtpMaxProgressValue = 100;
            timerOTP = new DispatcherTimer(DispatcherPriority.Send);
            timerOTP.Interval = TimeSpan.FromMilliseconds(1000);
            timerOTP.Tick += OnTimerOTPTick;

        }

        /// <summary>
        /// The timer is off while the first code is generated so that no tick interleaves.
        /// GenerateOTP already runs one tick itself, so the counter and bar are set before the
        /// timer resumes.
        /// </summary>
        public void StartOtp()
        {
            timerOTP.IsEnabled = false;
            OtpPageValue = OtpPageEnum.OtpPage;
            OTPLabelText = GenerateOTP();
            AccountName = accountInfo.accountName;
            //To see the if the reenroll button must be visible, we see if the url is not null

            if (string.IsNullOrEmpty(accountInfo.url))
            {
                ReEnrollButtonVisibility = Visibility.Hidden;
            }

            timerOTP.IsEnabled = true;
        }

        /// <summary>
        /// Sets the page this tile shows and notifies OtpPageChangedEvent subscribers.
        /// </summary>
        public void SetShowMode(OtpPageEnum pageToShow)
        {
            OtpPageValue = pageToShow;

            if (OtpPageChangedEvent != null)
            {
                OtpPageChangedEvent(pageToShow);
            }
        }

        public void StopOtpGeneration()
        {
            timerOTP.IsEnabled = false;
        }
        
        /// <summary>
        /// Regenerating before re-enabling replaces any code that expired while paused and resyncs
        /// counter to the clock.
        /// </summary>
        public void StartOtpGeneration()
        {
            OTPLabelText = GenerateOTP();
            timerOTP.IsEnabled = true;
        }

        #region Generate Otp

        /// <summary>
        /// Generate a new otp from the server time offset.
        /// </summary>
        private string GenerateOTP()
        {
            try
            {
                // A new generator is built on each call from the stored key and length, so after
                // accountInfo is replaced the next code uses the new object.
                TimeBasedOtpGenerator otpGen = new TimeBasedOtpGenerator(new Key(accountInfo.secretKey),
                    accountInfo.otpLength);

                int serverEpoch = ServerEpoch();

                // The step is the number of whole intervals since the epoch, and the remainder is
                // how far into the current one the clock is. Example: epoch 1000 with a 30 second
                // interval gives step 33 and remainder 10. An interval of 0 throws here, and the
                // method returns an empty string.
                int currentStep = serverEpoch / accountInfo.timeInterval;
                int remainder = serverEpoch % accountInfo.timeInterval;
                counter = remainder;
                otpStep = currentStep;
                var otp = otpGen.GenerateOtp(currentStep);

                // Splits the code for reading: "123456" becomes "123 456", and a 7-digit code
                // splits after 3 digits. The copy command removes the space again.
                if (!String.IsNullOrEmpty(otp))
                    otp = otp.Insert(otp.Length / 2, " ");

                // Runs one tick at once so the bar and colours match the new counter, which ends
                // one above the remainder (11 in the example above). Because the remainder is
                // below the interval, this tick does not regenerate unless the clock crosses into
                // the next step.
                OnTimerOTPTick(null, null);

                return otp;
            }
            catch (Exception ex)
            {
                log.Error("GenerateOTP - Error trying to generate otp. " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Update the otp and also updates the progressbar value
        /// </summary>
        private void OnTimerOTPTick(object sender, EventArgs e)
        {
            try
            {
                int totalTimeInterval = accountInfo.timeInterval;

                counter++;
                totalTime++;

                // Regenerates once counter goes past the interval, or once the clock has left the
                // code's interval (after a sleep or a stalled UI thread). Example: with 30 s the bar
                // shows 30 before it resets; the new code then takes counter from the clock again.
                if (counter > totalTimeInterval
                    || ServerEpoch() / totalTimeInterval != otpStep)
                {
                    counter = 0;
                    OTPLabelText = GenerateOTP();
                }

                // The bar's maximum follows the account interval, replacing the 100 set in the
                // constructor.
                OtpMaxProgressValue = totalTimeInterval;
                UpdateOtpView(counter, totalTimeInterval);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
        }
        
        /// <summary>
        /// The local clock in epoch seconds with the stored server offset applied.
        /// </summary>
        private int ServerEpoch()
        {
            return Utilities.EpochTime(DateTime.UtcNow.AddSeconds(accountInfo.serverTimeOffset));
        }

        /// <summary>
        /// Shows how far into the interval the code is and picks colours. Example with 30 seconds:
        /// counter 20 leaves 10, which stays normal; counter 21 leaves 9, which starts the blink.
        /// Each blinking call flips between dark and light red. The normal branch resets
        /// currentBlinkColor to light, so each blink phase begins with dark red.
        /// </summary>
        private void UpdateOtpView(int otpTimeCount, int totalOtpTime)
        {
            OtpProgressValue = otpTimeCount;

            if (totalOtpTime - otpTimeCount < blinkTimeOtp)
            {
                OtpProgressBarBackgroundColor = ConstHolder.OTP_BLINK_PROGRESS_BAR_BACKGROUND;

                if (currentBlinkColor == ConstHolder.OTP_BLINK_LIGTH_RED_COLOR)
                {
                    currentBlinkColor = ConstHolder.OTP_BLINK_DARK_RED_COLOR;
                    OtpLabelColor = ConstHolder.OTP_BLINK_DARK_RED_COLOR;
                    OtpProgressBarColor = ConstHolder.OTP_BLINK_DARK_RED_COLOR;
                }
                else
                {
                    currentBlinkColor = ConstHolder.OTP_BLINK_LIGTH_RED_COLOR;
                    OtpLabelColor = ConstHolder.OTP_BLINK_LIGTH_RED_COLOR;
                    OtpProgressBarColor = ConstHolder.OTP_BLINK_LIGTH_RED_COLOR;
                }
            }
            else
            {
                OtpProgressBarBackgroundColor = ConstHolder.OTP_PROGRESS_BAR_BACKGROUND_NORMAL_STATE;
                OtpLabelColor = ConstHolder.OTP_LABEL_COLOR_NORMAL_STATE;
                OtpProgressBarColor = ConstHolder.OTP_PROGRESSBAR_COLOR_NORMAL_STATE;
                currentBlinkColor = ConstHolder.OTP_BLINK_LIGTH_RED_COLOR;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each command forwards to a page switch or a handler below. An error while building them
        /// is only logged, and any command not yet built stays null.
        /// </summary>
        private void InitCommands()
        {
            try
            {
                // The command parameter is the OTP label; the copy reads its displayed content,
                // not otpLabelText.
                this.CopyButtonCommand = new DelegateCommand<System.Windows.Controls.Label>(OnCopyButtonClick);

                this.ReEnrollDeleteButtonCommand = new DelegateCommand<object>
                    (delegate (object o)
                {
                    SetShowMode(OtpPageEnum.DeletePage);
                });

                this.ReEnrollButtonCommand = new DelegateCommand<object>
                    (delegate (object o)
                {
                    OnStartReEnrollAccount(accountInfo);
                });

                this.DeleteButtonCommand = new DelegateCommand<object>
                    (delegate (object o)
                {
                    OnDeleteButtonClick();
                });

                this.CancelButtonCommand = new DelegateCommand<object>
                    (delegate (object o)
                {
                    // Cancel on the delete page goes to ReEnrollPage, not back to OtpPage.
                    SetShowMode(OtpPageEnum.ReEnrollPage);
                });

                this.EditAccountNameButtonCommand = new DelegateCommand<object>
                    (delegate (object o)
                {
                    OnEditAccountNameButtonClick();
                });

                this.EditAccountNameEnterButtonCommand = new DelegateCommand<string>(OnEditAccountNameEnterButton);
            }
            catch (Exception e)
            {
                log.Error(e.Message);
            }
        }

        /// <summary>
        /// Copies the shown code with its separating space removed ("123 456" becomes "123456"). It
        /// then disables the button and shows the copied text for 500 ms. Null or empty content
        /// does nothing.
        /// </summary>
        private void OnCopyButtonClick(Label otpLabel)
        {
            try
            {
                if (otpLabel != null && otpLabel.Content != null && !string.IsNullOrEmpty(otpLabel.Content.ToString()))
                {
                    System.Windows.Forms.Clipboard.SetText(otpLabel.Content.ToString().Replace(" ", ""));
                    CopyButtonIsEnabled = false;
                    CopyButtonText = Localisation.COPIED_TEXT;

                    // A System.Timers.Timer raises Elapsed on a thread-pool thread unless given a
                    // synchronizing object. It also repeats by default, so the handler stops it to
                    // make it fire once.
                    Timer timerCopyButtonState = new Timer();
                    timerCopyButtonState.Interval = 500;

                    timerCopyButtonState.Elapsed +=
                        (objSender, elapsedEventArgs) =>
                        {
                            timerCopyButtonState.Stop();
                            CopyButtonIsEnabled = true;
                            CopyButtonText = Localisation.COPY_TEXT;
                        };

                    timerCopyButtonState.Start();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
        }

        private void OnDeleteButtonClick()
        {
            try
            {
                if (DeleteOtpContentControl != null)
                {
                    this.DeleteOtpContentControl(this, accountInfo);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
        }

        private void OnStartReEnrollAccount(AccountInfo accountInfo)
        {
            try
            {
                if (StartReEnrollAccount != null)
                {
                    this.StartReEnrollAccount(accountInfo);
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        #endregion

        #region Edit Account name

        /// <summary>
        /// Opens the name editor and resets AccountName to the stored account name.
        /// </summary>
        private void OnEditAccountNameButtonClick()
        {
            try
            {
                EditAccountNameControlVisible = Visibility.Visible;
                AccountName = accountInfo.accountName;
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Closes the editor, then ignores an unchanged, null, empty or whitespace name. A valid
        /// name is trimmed and set on a deep copy of the account, and UpdateAccountInfoEvent
        /// receives the old and new objects before the copy replaces accountInfo. The equality
        /// check runs before trimming, so "Work " against a stored "Work" still raises the update
        /// with an equal name. AccountName is reset at the end, so a rejected entry shows the
        /// stored name again.
        /// </summary>
        private void OnEditAccountNameEnterButton(string newAccountName)
        {
            try
            {
                EditAccountNameControlVisible = Visibility.Hidden;

                if (newAccountName == accountInfo.accountName)
                {
                    //Nothing has been changed
                    return;
                }

                if (!String.IsNullOrWhiteSpace(newAccountName) && !String.IsNullOrEmpty(newAccountName))
                {
                    newAccountName = newAccountName.Trim();

                    if (!String.IsNullOrWhiteSpace(newAccountName))
                    {
                        AccountInfo newAccountInfo = Utilities.DeepCopy<AccountInfo>(accountInfo);
                        newAccountInfo.accountName = newAccountName;
                        OnUpdateAccountInfo(accountInfo, newAccountInfo);
                        accountInfo = newAccountInfo;
                    }
                }

                AccountName = accountInfo.accountName;
            }
            catch (Exception exception)
            {
                log.Error(exception);
            }
        }

        private void OnUpdateAccountInfo(AccountInfo oldAccountInfo, AccountInfo newAccountInfo)
        {
            if (UpdateAccountInfoEvent != null)
            {
                UpdateAccountInfoEvent(oldAccountInfo, newAccountInfo);
            }
        }

        #endregion

        #region Delegates

        /// <summary>
        /// DeleteOtpContentControlDelegate passes the sender view model so the owner can find the
        /// tile whose DataContext it is.
        /// </summary>
        public delegate void DeleteOtpContentControlDelegate(ViewModelBase viewModel, AccountInfo accountInfo);
        public delegate void StartReEnrollAccountDelegate(AccountInfo accountinfo);
        public delegate void UpdateAccountInfoDelegate(AccountInfo oldAccountInfo, AccountInfo newAccountInfo);
        public delegate void OtpPageChangedDelegate(OtpPageEnum otpPage);

        #endregion
    }
}
