/*
 * Code-behind for a WPF control that shows one OTP account row. Init sets the button captions,
 * binds the OTP label and wires hover colouring and click-to-edit on the account name. When the
 * edit box loses focus, its text is committed through the view model, and the name grid is resized
 * when the view model reports a page change. Init reads DataContext once, so it must run after the
 * view model is assigned. The paste handler flattens pasted text to a single line.
 */
using ElsaRa.Properties;
using ElsaRa.ViewModels;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using System.Text.RegularExpressions;

namespace ElsaRa.Views
{
    public partial class OtpContentControl : UserControl
    {
        /// <summary>
        /// Applied to accountNameLabelGrid: the larger width on OtpPage, the smaller on any other
        /// page.
        /// </summary>
        private const  int kAccountNameLabelGridMaxWidth = 378;
        private const  int kAccountNameLabelGridMinWidth = 355;

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        public OtpContentControl()
        {
            InitializeComponent();       
        }

        public UIElement GetElementForDragAndDrop() {
            return dragDropLabel;
        }
 
        public void Init()
        {
            
            otpLabel.SetBinding(ContentProperty, new Binding("OTPLabelText"));

            reEnrollButton.Content = Localisation.RE_ENROLL_BUTTON_TEXT;
            deleteButton.Content = Localisation.DELETE_BUTTON_TEXT;
            cancelButton.Text = Localisation.CANCEL_BUTTON_TEXT;
            
            editAccountNameControl.IsVisibleChanged += OnEditAccountNameControlVisibilityChanged;
            accountNameLabel.MouseEnter += (sender, e) =>
            {
                OnChangeAccountNameForegroundColor(ConstHolder.OTP_EDIT_ACCOUNT_OVER_COLOR);
            };
            editAccountNameBtn.MouseEnter += (sender, e) =>
            {
                OnChangeAccountNameForegroundColor(ConstHolder.OTP_EDIT_ACCOUNT_OVER_COLOR);
            };

            accountNameLabel.MouseLeave += (sender, e) =>
            {
                OnChangeAccountNameForegroundColor(ConstHolder.DEF_TEXT_COLOR);
            };

            editAccountNameBtn.MouseLeave += (sender, e) =>
            {
                OnChangeAccountNameForegroundColor(ConstHolder.DEF_TEXT_COLOR);
            };

            accountNameLabel.MouseLeftButtonDown += (sender, e) =>
            {
                // Clicking the name runs the edit button's command, but only when the edit column
                // is visible and CanExecute allows it.
                if (editAccountNameBtnColumn.Visible && editAccountNameBtn.Command != null && editAccountNameBtn.Command.CanExecute(null))
                {
                    editAccountNameBtn.Command.Execute(null);
                }
            };

            editAccountNameControl.LostFocus += (sender, e) =>
            {
                OtpContentControlViewModel viewModel = DataContext as OtpContentControlViewModel;
                // The else branch logs for any failure: no view model, no command, or text
                // rejected by CanExecute.
                if (viewModel != null && viewModel.EditAccountNameEnterButtonCommand != null && viewModel.EditAccountNameEnterButtonCommand.CanExecute(editAccountNameControl.Text))
                {
                    viewModel.EditAccountNameEnterButtonCommand.Execute(editAccountNameControl.Text);
                }
                else
                {
                    log.Error("ViewModel can not be null");
                }
            };

            // The subscription is made only here, so a DataContext assigned after Init gets no
            // page-change handler.
            OtpContentControlViewModel otpContentControlViewModel = DataContext as OtpContentControlViewModel;
            if (otpContentControlViewModel != null) {
                otpContentControlViewModel.OtpPageChangedEvent += (otpPage) => {
                    if (otpPage == OtpPageEnum.OtpPage) {
                        accountNameLabelGrid.Width = kAccountNameLabelGridMaxWidth;
                    } else {
                        accountNameLabelGrid.Width = kAccountNameLabelGridMinWidth;
                    }
                };
            }
        }

        private void OnEditAccountNameControlVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {  
            // NewValue is the new IsVisible value, so only becoming visible acts.
            if ((bool)e.NewValue)
            {
                // Queued rather than run inline, so it runs after this visibility-change handler
                // returns; any exception is logged, not rethrown.
                Dispatcher.BeginInvoke(DispatcherPriority.Send, (Action)(() => {
                    try
                    {
                        // Caret to end, then select all, then focus, so typing replaces the whole
                        // name.
                        editAccountNameControl.CaretIndex = editAccountNameControl.Text.Length;
                        editAccountNameControl.SelectAll();
                        editAccountNameControl.Focus();
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                }));
            }
        }

        private void OnChangeAccountNameForegroundColor(Brush color)
        {
            // When the edit column is hidden, the name keeps its current colour on hover.
            if (editAccountNameBtnColumn.Visible)
            {
                accountNameLabel.Foreground = color;
            }          
        }

        private void PastingHandler(object sender, DataObjectPastingEventArgs e)
        {
            try
            {
                string text = null;
                // Unicode text is preferred, with any string format as the fallback.
                if (e.DataObject.GetDataPresent(DataFormats.UnicodeText))
                {
                    text = (string)e.DataObject.GetData(DataFormats.UnicodeText);
                }
                else if (e.DataObject.GetDataPresent(typeof(string)))
                {
                    text = (string)e.DataObject.GetData(typeof(string));
                }

                if (!string.IsNullOrEmpty(text))
                {
                    // On Windows, "ab\r\ncd\n" becomes "ab cd\n" here, then "ab cd " after the
                    // regex replaces the stray \n or \r.
                    text = text.Replace(Environment.NewLine, " ");
                    text = Regex.Replace(text, @"\n|\r", " ");
                    ((TextBox)sender).SelectedText = text;
                }

                // The default paste is cancelled even when text is null or empty, so non-text data
                // pastes nothing; accepted text was already inserted through SelectedText.
                e.CancelCommand();
            }
            catch (Exception ex)
            {
                // If an exception occurs before CancelCommand, the default paste is not cancelled
                // and proceeds.
                log.Error(ex);
            }
        }
    }
}
