/*
 * Lets the user enter or confirm an enrolment URL and runs the enrolment page in an embedded
 * WebView2 browser. When the view model raises NavigateWebBrowserToUri, the site's root is added
 * as a trusted site, the browser is rebuilt with its own environment and then navigated; start,
 * completion and error events go back to the view model or the error label. A start link given
 * through ParamsString can supply a URL, shown the next time the window becomes visible, and an
 * account name passed with each completed navigation until an enrolment finishes.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using ElsaRa.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElsaRa.Views;

namespace ElsaRa
{
    /// <summary>
    /// Interaction logic for RegistrationWindow.xaml
    /// </summary>
    public partial class RegistrationWindow : UserControl, IView
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        private RegistrationWindowViewModel viewModel;
        /// <summary>
        /// Replaced by a new instance on every navigation; null until the first one.
        /// </summary>
        private WebView2Extended appBrowser;
        private const int kMaxDocumentHeight = 500;
        string strParams;
        string strParamURL;
        /// <summary>
        /// Account name from the last start link; passed to the view model with each completed
        /// navigation and cleared when an account is added or re-enrolled.
        /// </summary>
        string strParamAccountName;

        public RegistrationWindow(RegistrationWindowViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            this.viewModel.NavigateWebBrowserToUri += OnNavigateToUri;
            DataContext = viewModel;
            MouseDown += RegistrationWindow_MouseDown;

            // The handler is attached before the text is set, so the assignment below runs it,
            // enabling the Start button when the URL is non-empty and clearing the error text.
            URLTextBox.TextChanged += OnURLTextBoxTextChanged;
            RegisterButton.IsEnabled = URLTextBox.Text.Length > 0;
            URLTextBox.Text = viewModel.GetRegistrationUrl();

            RegisterButton.Content = Properties.Localisation.BUTTON_START;
            backToMainMenu.Text = Properties.Localisation.BUTTON_CANCEL;
            AddAccount.Content = Properties.Localisation.REGISTRATION_WINDOW_TITLE_NAME;

            // The description tells the user either to type a URL or that one has already been
            // filled in.
            if (String.IsNullOrEmpty(URLTextBox.Text))
            {
                AddAccountDescription.Content = Properties.Localisation.REGISTRATION_ENTER_URL;
            } else
            {
                AddAccountDescription.Content = Properties.Localisation.REGISTRATION_PROVIDED_URL_BY_ADMIN;
            }
            

            URLTextBox.CaretIndex = URLTextBox.Text.Length;
            viewModel.ErrorLabelText = "";
            URLTextBox.Focus();

            this.IsVisibleChanged += OnRegistrationWindowIsVisibleChanged;

            // Stops any page still loading in the current browser and clears the error text;
            // nothing happens before the first navigation has created a browser.
            this.viewModel.StopOldNavigationEvent += () =>
            {
                if (appBrowser != null)
                {
                    appBrowser.Stop();
                    this.viewModel.ErrorLabelText = "";
                }
            };

            // The account name from a start link names only the enrolment that follows it.
            this.viewModel.AddNewAccountEvent += newAccount => strParamAccountName = null;
            this.viewModel.ReEnrollAccountFinishedEvent += (oldAccount, newAccount) => strParamAccountName = null;
        }

        public ViewModelBase ViewModel
        {
            get { return DataContext as ViewModelBase; }
        }

        public Visibility BackToMainPageVisibility
        {
            get
            {
                return this.backToMainMenu.Visibility;
            }
            set
            {
                this.backToMainMenu.Visibility = value;
            }
        }
        

        public String ParamsString {
            get
            {
                return strParams;
            }
            set
            {
                // The raw string is kept as given even when parsing it fails.
                strParams = value;

                try
                {
                    // Example: a link with an address and a blank account name leaves strParamURL
                    // set to the address and strParamAccountName null, since whitespace-only names
                    // count as absent.
                    Dictionary<String, String> schemeParams = URLScheme.GetURLSchemeParams(strParams);
                    if (schemeParams.ContainsKey(ConstHolder.URL_SCHEME_PARAMETER_ADDRESS))
                    {
                        strParamURL = schemeParams[ConstHolder.URL_SCHEME_PARAMETER_ADDRESS];
                    } else
                    {
                        strParamURL = null;
                    }

                    if (schemeParams.ContainsKey(ConstHolder.URL_SCHEME_PARAMETER_ACCOUNT_NAME))
                    {
                        if(!String.IsNullOrWhiteSpace(schemeParams[ConstHolder.URL_SCHEME_PARAMETER_ACCOUNT_NAME]))
                        {
                            strParamAccountName = schemeParams[ConstHolder.URL_SCHEME_PARAMETER_ACCOUNT_NAME];
                        } else
                        {
                            strParamAccountName = null;
                        }
                        
                    } else
                    {
                        strParamAccountName = null;
                    }
                } catch (Exception ex)
                {
                    // Values from an earlier link are not kept for a link that fails to parse.
                    strParamURL = null;
                    strParamAccountName = null;
                    log.Error(ex.Message);
                }

            }
        }

        /* Triggered when the registration window gets visible and invisible
         */
        private void OnRegistrationWindowIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {   //if visible
                // BeginInvoke runs the update after the visibility change has been handled; Send
                // is the highest dispatcher priority, so it goes ahead of other queued work.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(delegate ()
                {
                    try
                    {
                        // A URL from a start link is used once and then cleared, so the next time
                        // the window opens it falls back to the view model's registration URL.
                        if (!String.IsNullOrEmpty(strParamURL))
                        {
                            URLTextBox.Text = strParamURL;
                            strParamURL = null;
                        } else
                        {
                            URLTextBox.Text = viewModel.GetRegistrationUrl();
                        }
                    
                        if (String.IsNullOrEmpty(URLTextBox.Text))
                        {
                            AddAccountDescription.Content = Properties.Localisation.REGISTRATION_ENTER_URL;
                        } else
                        {
                            AddAccountDescription.Content = Properties.Localisation.REGISTRATION_PROVIDED_URL_BY_ADMIN;
                        }

                        URLTextBox.CaretIndex = URLTextBox.Text.Length;
                        URLTextBox.Focus();
                    }
                    catch (Exception ex)
                    {
                        viewModel.RegContentRowVisibility = Visibility.Visible;
                        viewModel.ErrorLabelText = ex.Message;
                        log.Error(ex.Message);
                    }
                }));
            }
            else
            {   //if invisible or window closed
                // Clearing the text runs OnURLTextBoxTextChanged, which disables the Start button
                // and clears the error label.
                URLTextBox.Text = string.Empty;
            }
        }

        private void OnAppBrowserNavigateError(object sender, WebView2NavigateErrorEventArgs e)
        {
            try
            {
                // The message tells a missing connection apart from a URL the browser could not
                // load.
                if (!Utilities.IsConnectedToInternet())
                {
                    viewModel.ErrorLabelText = Properties.Localisation.NETWORK_ERROR;
                }
                else
                {
                    viewModel.ErrorLabelText = Properties.Localisation.INVALID_URL_ERROR;
                }

                try
                {
                    // if an error happens after adding to trusted sites, it causes security problems, so we delete it
                    var uriUser = new Uri(e.Url);
                    Utilities.DeleteTrustedSiteFromIE(uriUser.AbsoluteUri.Replace(uriUser.AbsolutePath, ""));
                }
                catch (Exception exc)
                {
                    log.Error(exc.Message);
                }

                // The URL entry row is shown again and the close button hidden so the user can
                // correct the address and retry.
                viewModel.RegContentRowVisibility = Visibility.Visible;
                viewModel.OnCloseButtonVisibilityChanged(Visibility.Hidden);
                URLTextBox.CaretIndex = URLTextBox.Text.Length;
                URLTextBox.Focus();
                log.Error(string.Format("OnAppBrowserNavigateError. Statuscode: {0}, URL: {1}", e.StatusCode, e.Url));
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
        }

        private async void OnNavigateToUri(Uri navigationURL)
        {

            try
            {
                // A failure to add the trusted site is only logged; the navigation still goes
                // ahead.
                var isTrusted = Utilities.AddTrustedSiteToIE(navigationURL.AbsoluteUri.Replace(navigationURL.AbsolutePath, ""));

                if (!isTrusted)
                {
                    log.Error("Could not added trusted site to InternetExplorer.");
                }

                // clear browser data before going to new page; the browser must have its
                // environment before anything else starts it
                await ResetAppBrowserWindow();

                // When URLMonikers.userAgentAltered is false, the generated string is appended to
                // the browser's default user agent, so the page receives both.
                if (!URLMonikers.userAgentAltered)
                {
                    await appBrowser.EnsureCoreWebView2Async(null);
                    appBrowser.CoreWebView2.Settings.UserAgent += URLMonikers.GenerateUserAgentString();
                    log.Debug("UserAgent value updated");
                }

                // Setting Source starts the navigation; its events arrive through the handlers
                // attached in ResetAppBrowserWindow.
                appBrowser.Source = navigationURL;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
        }

        private void RegistrationWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A left click anywhere in the window puts the caret at the end of the URL and focuses
            // the box.
            if (e.ChangedButton == MouseButton.Left)
            {
                URLTextBox.CaretIndex = URLTextBox.Text.Length;
                URLTextBox.Focus();
            }
        }
        
        private void OnURLTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            RegisterButton.IsEnabled = URLTextBox.Text.Length > 0;
            viewModel.ErrorLabelText = "";
        }

        /// <summary>
        /// Builds a new browser for every navigation. The old control is detached from the host,
        /// its handlers are removed and it is disposed before the replacement is created; the new
        /// one uses a WebView2 environment whose user data folder is ApplicationData\Passcode, and
        /// its handlers are attached only after its core is ready.
        /// </summary>
        async Task ResetAppBrowserWindow()
        {
            if (appBrowser != null)
            {
                this.wfHostWebBrowser.Child.Controls.Remove(appBrowser);
                appBrowser.NavigationStarting -= OnAppBrowserNavigationStarting;
                appBrowser.NavigationCompleted -= OnAppBrowserNavigationCompleted;
                appBrowser.NavigateError -= OnAppBrowserNavigateError;
                appBrowser.Dispose();
                appBrowser = null;
            }
 
            appBrowser = new WebView2Extended();

            string appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string userPath = appdata + "\\Passcode";
            CoreWebView2Environment env = await CoreWebView2Environment.CreateAsync(null, userPath);
            await appBrowser.EnsureCoreWebView2Async(env);

            appBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            
            
            appBrowser.NavigationStarting += OnAppBrowserNavigationStarting;
            appBrowser.NavigationCompleted += OnAppBrowserNavigationCompleted;
            appBrowser.NavigateError += OnAppBrowserNavigateError;
            this.wfHostWebBrowser.Child.Controls.Add(appBrowser);

        }

        /// <summary>
        /// Both handlers forward to the view model; completion also passes the pending account name
        /// and the browser the page loaded in.
        /// </summary>
        private void OnAppBrowserNavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e) { viewModel.OnBrowserNavigating(e); }

        private void OnAppBrowserNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e) { viewModel.OnBrowserNavigated(e, strParamAccountName, appBrowser); }
    }
}
