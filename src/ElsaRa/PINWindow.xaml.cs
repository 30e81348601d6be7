/*
 * Runs the PIN screen as a small state machine driven by view model events. Each event handler
 * calls StartFlow, which resets all flow state and visible panels, and only then sets that flow's
 * extras. ShowStep sets the prompt and prepares the box for a step, and Submit, from the button or
 * the Enter key, checks the entry and moves to the next step. A wrong existing PIN counts toward
 * the wipe limit, where all accounts are deleted and the error page is shown. A saved new PIN
 * leads to the home page, either at once or after a timed confirmation message.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ElsaRa.Properties;
using ElsaRa.ViewModels;
using ElsaRa.Views;

namespace ElsaRa
{
    /// <summary>
    /// Interaction logic for PINWindow.xaml. Each flow may first check an existing PIN, then has a
    /// new PIN chosen and confirmed.
    /// </summary>
    public partial class PINWindow : UserControl, IView
    {
        /// <summary>
        /// EnterCurrentPin happens only when there is a PIN to check. ChooseNewPin and
        /// ConfirmNewPin always follow in that order.
        /// </summary>
        private enum PinStep
        {
            EnterCurrentPin,
            ChooseNewPin,
            ConfirmNewPin
        }

        private PINWindowViewModel viewModel;
        private PinStep step;
        /// <summary>
        /// The entry must equal this value in EnterCurrentPin. When it is null or empty, that step
        /// is skipped.
        /// </summary>
        private string pinToCheck;
        /// <summary>
        /// Holds the PIN accepted at ChooseNewPin so the confirmation can be compared with it. Each
        /// new flow clears it.
        /// </summary>
        private string newPin;
        private string choosePinText;
        private string confirmPinText;
        /// <summary>
        /// When set, a successful save shows the changed message before the home page. Only the
        /// change flow sets it, after StartFlow has cleared it.
        /// </summary>
        private bool showPinChangedLabel;

        public PINWindow(PINWindowViewModel viewModel)
        {
            InitializeComponent();
            DataContext = this.viewModel = viewModel;

            weakPinRun.Text = Localisation.PIN_WINDOW_WEAK_PIN;
            chooseAnotherPinButton.Content = Localisation.PIN_WINDOW_CHOOSE_ANOTHER_PIN;
            backToMainMenu.Text = Localisation.BUTTON_CANCEL;
            errorLabel.Text = Localisation.PIN_WINDOW_PIN_ERROR_INFO;
            closeErrorPageButton.Content = Localisation.BUTTON_CLOSE;

            viewModel.CreatePinEvent += () =>
            {
                StartFlow(null, Localisation.PIN_WINDOW_CHOOSE_PIN_INFO, Localisation.PIN_WINDOW_CONFIRM_PIN);
                // This is set after StartFlow because StartFlow hides the information label.
                viewModel.InformationLabelVisibility = viewModel.NeedToShowInfoLabel();
            };
            viewModel.ChangePinEvent += () =>
            {
                StartFlow(viewModel.GetCurrentPin(), Localisation.PIN_WINDOW_CHOOSE_NEW_PIN_INFO, Localisation.PIN_WINDOW_CONFIRM_NEW_PIN);
                // Both values are set after StartFlow, because StartFlow resets them.
                viewModel.BackToMainPageButtonVisibility = true;
                showPinChangedLabel = true;
            };
            // This flow only checks the PIN. With null choose text, a correct PIN goes straight to
            // the home page.
            viewModel.AppPinRequestEvent += () => StartFlow(viewModel.GetCurrentPin(), null, null);
            viewModel.DowngradePinEvent += () =>
            {
                // The entry is checked against the previous PIN rather than the current one. The
                // button text replaces the Enter caption that StartFlow sets.
                StartFlow(viewModel.GetPrevPin(), Localisation.PIN_WINDOW_CHOOSE_NEW_PIN_INFO, Localisation.PIN_WINDOW_CONFIRM_NEW_PIN);
                enterButton.Content = viewModel.UpdatePinButtonText;
            };
            viewModel.MigratePinEvent += () =>
            {
                StartFlow(viewModel.GetCurrentPin(), viewModel.MigrationLabelInfoText, Localisation.PIN_WINDOW_CONFIRM_NEW_PIN);
                // The panel is shown after StartFlow, because StartFlow collapses it.
                migrationPanel.Visibility = Visibility.Visible;
            };
        }

        public ViewModelBase ViewModel
        {
            get { return DataContext as ViewModelBase; }
        }

        /// <summary>
        /// An existing PIN is entered with its own length, a new one with the length the accounts
        /// require.
        /// </summary>
        private int RequiredLength
        {
            // For example, a current PIN "4821" gives 4 while checking, then PINLength for the new
            // PIN. pinToCheck is non-empty here, because StartFlow enters this step only in that
            // case.
            get { return step == PinStep.EnterCurrentPin ? pinToCheck.Length : (int)viewModel.PINLength; }
        }

        /// <summary>
        /// Without a PIN to check the flow starts at choosing one; without a text to choose one the
        /// flow ends at the home page once the PIN is right.
        /// </summary>
        private void StartFlow(string pinToCheck, string choosePinText, string confirmPinText)
        {
            this.pinToCheck = pinToCheck;
            this.choosePinText = choosePinText;
            this.confirmPinText = confirmPinText;
            // The reset covers everything a previous flow may have left, so each event handler
            // sets its own extras after this call.
            showPinChangedLabel = false;
            newPin = null;

            viewModel.BackToMainPageButtonVisibility = false;
            viewModel.ChooseAnotherPinButtonVisibility = false;
            viewModel.WeakPinErrorLabelVisibility = false;
            viewModel.InformationLabelVisibility = false;
            migrationPanel.Visibility = Visibility.Collapsed;
            errorPage.Visibility = Visibility.Collapsed;
            pinPage.Visibility = Visibility.Visible;
            pinBox.IsEnabled = true;
            enterButton.Content = Localisation.BUTTON_ENTER;
            messageLabel.Text = string.Empty;

            ShowStep(string.IsNullOrEmpty(pinToCheck) ? PinStep.ChooseNewPin : PinStep.EnterCurrentPin);
        }

        private void ShowStep(PinStep nextStep)
        {
            step = nextStep;
            switch (step)
            {
                case PinStep.EnterCurrentPin:
                    viewModel.LabelInfoText = Localisation.PIN_WINDOW_ENTERPIN_TO_CONTINUE;
                    break;
                case PinStep.ChooseNewPin:
                    viewModel.LabelInfoText = choosePinText;
                    break;
                case PinStep.ConfirmNewPin:
                    viewModel.LabelInfoText = confirmPinText;
                    break;
            }

            pinBox.Clear();
            pinBox.MaxLength = RequiredLength;
            enterButton.IsEnabled = false;
            // Focus is queued on the dispatcher at Input priority rather than set directly.
            Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => pinBox.Focus()));
        }

        private void Submit()
        {
            string pin = pinBox.Password;
            // Presses with a short entry are ignored. So is any submission once ShowPinChanged has
            // disabled the box.
            if (pin.Length != RequiredLength || !pinBox.IsEnabled)
            {
                return;
            }

            messageLabel.Text = string.Empty;
            switch (step)
            {
                case PinStep.EnterCurrentPin:
                    if (pin != pinToCheck)
                    {
                        OnWrongPin();
                        return;
                    }
                    // A correct PIN resets the failed-attempt counter to zero.
                    viewModel.ChangeFailedAttempsValue(0);
                    // Null choose text marks the check-only flow.
                    if (choosePinText == null)
                    {
                        viewModel.OnShowHomePage();
                        return;
                    }
                    ShowStep(PinStep.ChooseNewPin);
                    break;
                case PinStep.ChooseNewPin:
                    if (IsWeakPin(pin))
                    {
                        // The step stays ChooseNewPin. The choose-another button hides the warning
                        // and restarts the same step.
                        pinBox.Clear();
                        viewModel.WeakPinErrorLabelVisibility = true;
                        viewModel.ChooseAnotherPinButtonVisibility = true;
                        return;
                    }
                    newPin = pin;
                    ShowStep(PinStep.ConfirmNewPin);
                    break;
                case PinStep.ConfirmNewPin:
                    if (pin != newPin)
                    {
                        // A mismatch goes back to choosing, so both entries must be typed again.
                        // The message is set after ShowStep and cleared by the next Submit.
                        ShowStep(PinStep.ChooseNewPin);
                        messageLabel.Text = Localisation.PIN_WINDOW_PIN_DOES_NOT_MATCH;
                        return;
                    }
                    viewModel.SaveNewPin(pin);
                    if (showPinChangedLabel)
                    {
                        ShowPinChanged();
                    }
                    else
                    {
                        viewModel.OnShowHomePage();
                    }
                    break;
            }
        }

        private void OnWrongPin()
        {
            pinBox.Clear();
            int failedWipe = viewModel.GetFailedWipe();
            int failedAttempts = viewModel.GetFailedAttempts() + 1;
            // Example: with a wipe limit of 5 and 3 earlier failures, this failure stores 4 and
            // the message reports 1 attempt left. The next failure reaches 5 and deletes every
            // account.
            viewModel.ChangeFailedAttempsValue(failedAttempts);
            if (failedAttempts >= failedWipe)
            {
                viewModel.DeleteAllAccounts();
                // The PIN page is hidden, so no further entry is possible after the wipe.
                pinPage.Visibility = Visibility.Collapsed;
                errorPage.Visibility = Visibility.Visible;
                return;
            }
            messageLabel.Text = string.Format(Localisation.PIN_WINDOW_INCORRECT_PIN_ATTEMPT, failedWipe - failedAttempts);
        }

        private void ShowPinChanged()
        {
            // Disabling the box makes Submit ignore input while the message is showing.
            pinBox.IsEnabled = false;
            viewModel.BackToMainPageButtonVisibility = false;
            messageLabel.Text = Localisation.PIN_SUCCESS_CHANGED;
            DispatcherTimer timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(ConstHolder.PIN_CHANGED_LABEL_VISIBILITY_TIME_IN_MSEC)
            };
            timer.Tick += (sender, e) =>
            {
                // The timer stops on its first tick, so the home page is shown only once.
                timer.Stop();
                viewModel.OnShowHomePage();
            };
            timer.Start();
        }

        /// <summary>
        /// Weak: all digits the same, or each digit one more (1234) or one less (4321) than the one
        /// before.
        /// </summary>
        private static bool IsWeakPin(string pin)
        {
            bool same = true, ascending = true, descending = true;
            // Differences are character codes, which for digits match their values. "1111" keeps
            // same true, "3456" keeps ascending, "9876" keeps descending, and "1357" clears all
            // three. With zero or one digit the loop never runs, so the PIN counts as weak.
            for (int i = 1; i < pin.Length; i++)
            {
                int difference = pin[i] - pin[i - 1];
                same &= difference == 0;
                ascending &= difference == 1;
                descending &= difference == -1;
            }
            return same || ascending || descending;
        }

        private void OnEnterButtonClick(object sender, RoutedEventArgs e)
        {
            Submit();
        }

        private void OnChooseAnotherPinButtonClick(object sender, RoutedEventArgs e)
        {
            viewModel.WeakPinErrorLabelVisibility = false;
            viewModel.ChooseAnotherPinButtonVisibility = false;
            ShowStep(PinStep.ChooseNewPin);
        }

        private void OnPinBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed text containing any non-digit is rejected.
            e.Handled = !e.Text.All(char.IsDigit);
        }

        private void OnPinBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
            else if (e.Key == Key.Enter)
            {
                e.Handled = true;
                Submit();
            }
        }

        private void OnPinBoxPasswordChanged(object sender, RoutedEventArgs e)
        {
            // The button is enabled only at exactly the required length. MaxLength keeps longer
            // input out.
            enterButton.IsEnabled = pinBox.Password.Length == RequiredLength;
        }

        private void OnPinBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            string text = e.DataObject.GetData(DataFormats.UnicodeText) as string;
            // A paste that is missing, empty, or holds any non-digit is cancelled.
            if (string.IsNullOrEmpty(text) || !text.All(char.IsDigit))
            {
                e.CancelCommand();
            }
        }
    }
}
