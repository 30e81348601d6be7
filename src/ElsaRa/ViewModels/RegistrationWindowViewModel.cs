/*
 * Drives the add-account and re-enroll flow. The user's enrollment address is moved to https, and
 * the embedded WebView2 browser opens a restart page beside it. After each completed navigation,
 * the browser's cookies for the stored enrollment address are read. When at least one known cookie
 * is present, their values become a new AccountInfo, which is handed to subscribers either as a
 * new account or as the replacement for the account being re-enrolled. StartRegistration must run
 * first so the registration type is set, and urlToNavigate carries the address from the navigation
 * step to the cookie step; failures show the entry form again with an error text.
 */
using log4net;
using Microsoft.Web.WebView2.Core;
using ElsaRa.Properties;
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace ElsaRa.ViewModels
{
    public class RegistrationWindowViewModel : ViewModelBase
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private Visibility regContentRowVisibility;
        private string errorLabelText;
        /// <summary>
        /// Set by StartRegistration and read in OnBrowserNavigated to choose between the re-enroll
        /// and add-account events.
        /// </summary>
        private RegistrationType currentRegType;
        /// <summary>
        /// Set only by the StartRegistration overload that takes an account; on re-enroll it
        /// supplies the account name and is passed on as the old account.
        /// </summary>
        private AccountInfo currentAccountInfo;
        /// <summary>
        /// The normalized enrollment address, not the restart page the browser opens; cookies are
        /// read for it, it becomes the new account's url, and its host is the fallback account
        /// name.
        /// </summary>
        private string urlToNavigate;

        private IAccounsManager accountsManager;

        /// <summary>
        /// Cookie names this class recognizes; ValidateCookies needs any one of them, and
        /// StoreCookieData reads every one of them.
        /// </summary>
        private static List<string> cookieNames = new List<string>
        {
            ConstHolder.COOKIE_OTPLENGTH, ConstHolder.COOKIE_PINCONTROL, ConstHolder.COOKIE_PINLENGTH, ConstHolder.COOKIE_SECRETKEY, ConstHolder.COOKIE_SERVERTIME, ConstHolder.COOKIE_TIMEINTERVAL, ConstHolder.COOKIE_TIMEOUT, ConstHolder.COOKIE_FAILEDWIPE
        };

        #region Events

        public event NavigateWebBrowserToUriHandler NavigateWebBrowserToUri; //used to navigate web browser to new uri
        public event CloseButtonVisibilityHandler CloseButtonVisibilityEvent; //set main window close button visibility
        public event AddNewAccountEventHandler AddNewAccountEvent; //event used to save new account information
        public event ReEnrollAccountFinishedHandler ReEnrollAccountFinishedEvent; //event used to notify UI that the account has been enrolled
        public event StopOldNavigationHandler StopOldNavigationEvent; //event used when user is going back from registration page to main page

        #endregion Events

        public delegate void AddNewAccountEventHandler(AccountInfo newAccount);

        public delegate void CloseButtonVisibilityHandler(Visibility visibility);

        public delegate void NavigateWebBrowserToUriHandler(Uri navigateTo);

        public delegate void ReEnrollAccountFinishedHandler(AccountInfo oldAccount, AccountInfo newAccount);

        public delegate void StopOldNavigationHandler();

        /// <summary>
        /// A null accounts manager throws ArgumentNullException; otherwise sets the title and page
        /// type the base class exposes, builds both commands and starts with the entry form shown.
        /// </summary>
        public RegistrationWindowViewModel(IAccounsManager accountsManager)
        {
            this.accountsManager = accountsManager;
            if (accountsManager == null)
            {
                throw new ArgumentNullException("Accounts call back can not be null");
            }

            //initialize base Class properties --> Begin
            TitleName = Localisation.REGISTRATION_WINDOW_TITLE_NAME; //initialize window title name
            CurrentPageType = PageType.RegistrationWindowPage;
            //initialize base Class properties <-- End

            //initialize commands -- > Begin
            RegButtonCommand = new DelegateCommand<System.Windows.Controls.TextBox>(text_box =>
            {
                // The command parameter is the address TextBox itself, so its text is read at
                // click time; a missing box is only logged.
                if (text_box != null)
                {
                    this.OnRegButtonClick(text_box.Text);
                }
                else
                {
                    log.Error("RegButtonCommand. textBox has null reference");
                }
            }
            );
            // Returns to the main page through the base class event.
            BackToMainMenuCommand = new DelegateCommand<object>(o =>
            {
                OnBackToMainPage();
            });
            //initialize commands < -- End

            RegContentRowVisibility = Visibility.Visible; //set registration from visible
        }

        public ICommand RegButtonCommand
        {
            get;
            protected set;
        }
        public ICommand BackToMainMenuCommand
        {
            get;
            protected set;
        }

        #region Properties

        /// <summary>
        /// Notifies on every set, even with an equal value, unlike RegContentRowVisibility below.
        /// </summary>
        public string ErrorLabelText
        {
            get { return errorLabelText; }
            set
            {
                errorLabelText = value;
                this.OnPropertyChanged("ErrorLabelText");
            }
        }

        /// <summary>
        /// Visible shows the address entry form and Hidden is set while the browser is in use; it
        /// notifies only on a real change.
        /// </summary>
        public Visibility RegContentRowVisibility
        {
            get { return regContentRowVisibility; }
            set
            {
                if (regContentRowVisibility == value)
                    return;

                regContentRowVisibility = value;
                this.OnPropertyChanged("RegContentRowVisibility");
            }
        }
        #endregion Properties

        #region Functions

        /// <summary>
        /// Fixed localized placeholder for the address box, so it never raises a change
        /// notification.
        /// </summary>
        public String WaterMarkTextBinding
        {
            get { return Localisation.WATERMARK_TEXT; }
        }

        /// <summary>
        /// Re-enroll entry point: it stores the type and the old account, stops any earlier
        /// navigation, then goes straight to the browser with the account's stored url instead of
        /// waiting for input.
        /// </summary>
        public void StartRegistration(RegistrationType regType, AccountInfo currentAccountInfo)
        {
            this.currentRegType = regType;
            this.currentAccountInfo = currentAccountInfo;
            this.StopOldNavigation();
            this.OnRegButtonClick(currentAccountInfo.url);
        }

        /// <summary>
        /// Add-account entry point: it stops any earlier navigation and shows the form, and the
        /// typed address then arrives through RegButtonCommand; currentAccountInfo keeps whatever
        /// it held before.
        /// </summary>
        public void StartRegistration(RegistrationType regType)
        {
            this.currentRegType = regType;
            this.StopOldNavigation();
            RegContentRowVisibility = Visibility.Visible;
        }

        public string GetRegistrationUrl()
        {
            return accountsManager.RegistrationUrl;
        }

        /// <summary>
        /// Hides the entry form, then raises NavigateWebBrowserToUri with the restart page address.
        /// </summary>
        private void ShowBrowserWindow(System.Uri navigationURL)
        {
            RegContentRowVisibility = Visibility.Hidden;
            this.OnNavigateWebBrowserToUri(navigationURL);
        }

        /// <summary>
        /// Exact, case-sensitive match against cookieNames.
        /// </summary>
        private bool ValidateCookieByName(string cookieName)
        {
            return (cookieNames.Contains(cookieName));
        }

        /// <summary>
        /// True when at least one cookie carries a known name; the others may be absent, and
        /// StoreCookieData then leaves their fields at their defaults. A null list throws inside
        /// the try and yields false.
        /// </summary>
        private bool ValidateCookies(List<CoreWebView2Cookie> cookies)
        {
            try
            {
                var cookieNamesFound = new List<string>();
                foreach (CoreWebView2Cookie cookie in cookies)
                {
                    if (this.ValidateCookieByName(cookie.Name))
                    {
                        cookieNamesFound.Add(cookie.Name);
                    }
                }

                return (!cookieNamesFound.IsEmpty());
            }
            catch (Exception ex)
            {
                log.Error("ValidateCookies", ex);
                return false;
            }
        }

        /// <summary>
        /// Fills a fresh AccountInfo from the cookies and reports success. On false the out value
        /// may be partly filled and is not used by the caller. Unknown names are skipped, and a
        /// repeated name overwrites the earlier value. Any exception, including the one thrown for
        /// an empty list, is logged and turned into false.
        /// </summary>
        private bool StoreCookieData(out AccountInfo accountInfo, List<CoreWebView2Cookie> cookies)
        {
            accountInfo = new AccountInfo();
            try
            {
                // The stored enrollment address, not the page that set the cookies.
                accountInfo.url = this.urlToNavigate;

                log.Debug("StoreCookieData - beginning of foreach loop.");
                if (cookies == null || cookies.IsEmpty())
                {
                    throw new ArgumentException("Could not get cookie data.");
                }

                //loop through the cookies and keep the data that we need
                foreach (CoreWebView2Cookie currentCookie in cookies)
                {
                    string cookieValue = currentCookie.Value;

                    if (currentCookie.Name.Equals(ConstHolder.COOKIE_SERVERTIME))
                    {
                        // The value must be in the same unit as Utilities.EpochTime; non-numeric
                        // text throws and the call returns false. The sign is kept: server 1000
                        // with local 1030 gives -30, and server 1030 with local 1000 gives 30.
                        int serverTime = Convert.ToInt32(cookieValue);

                        int epochInt = Utilities.EpochTime(DateTime.UtcNow);

                        accountInfo.serverTimeOffset = serverTime - epochInt;
                    }
                    else if (currentCookie.Name.Equals(ConstHolder.COOKIE_SECRETKEY))
                    {
                        // Secret key text that contains "bad data" in any letter case rejects the
                        // whole cookie set.
                        if (cookieValue.ToLower().Contains("bad data"))
                        {
                            return false;
                        }

                        accountInfo.secretKey = cookieValue;
                    }
                    else if (currentCookie.Name.Equals(ConstHolder.COOKIE_OTPLENGTH))
                    {
                        // Non-numeric text here returns false directly, without the logging the
                        // catch would add.
                        if (!Int32.TryParse(cookieValue, out int otpLength))
                        {
                            return false;
                        }

                        accountInfo.otpLength = otpLength;
                    }
                    else if (currentCookie.Name.Equals(ConstHolder.COOKIE_TIMEINTERVAL))
                    {
                        if (!Int32.TryParse(cookieValue, out int timeInterval))
                        {
                            return false;
                        }

                        accountInfo.timeInterval = timeInterval;
                    }
                    else if (currentCookie.Name.Equals(ConstHolder.COOKIE_PINCONTROL))
                    {
                        // Convert.ToBoolean accepts only "true" or "false" text in any case; other
                        // text throws and is caught below as a failure.
                        accountInfo.hasPin = Convert.ToBoolean(cookieValue);
                    }
                    else if (currentCookie.Name.Equals(ConstHolder.COOKIE_PINLENGTH))
                    {
                        if (!Int32.TryParse(cookieValue, out int pinLength))
                        {
                            return false;
                        }

                        accountInfo.pinLength = pinLength;
                    }
                    else if (currentCookie.Name.Equals(ConstHolder.COOKIE_FAILEDWIPE))
                    {
                        // An empty value leaves failedWipe at its default, and only non-numeric
                        // text fails; the timeout below follows the same rule.
                        if (!string.IsNullOrEmpty(cookieValue))
                        {
                            if (!Int32.TryParse(cookieValue, out int failedWipe))
                            {
                                return false;
                            }

                            accountInfo.failedWipe = failedWipe;
                        }
                    }
                    else if (currentCookie.Name.Equals(ConstHolder.COOKIE_TIMEOUT))
                    {
                        if (!string.IsNullOrEmpty(cookieValue))
                        {
                            if (!Int32.TryParse(cookieValue, out int timeOut))
                            {
                                return false;
                            }

                            accountInfo.timeOut = timeOut;
                        }
                    }
                }

                log.Debug("StoreCookieData - Finished data encryption, exiting StoreCookieData function.");

                return true;
            }
            catch (Exception e)
            {
                log.Error("StoreCookieData", e);
                return false;
            }
        }

        private void StopOldNavigation()
        {
            // Raised at the start of each StartRegistration; with no subscriber nothing happens.
            if (StopOldNavigationEvent != null)
            {
                StopOldNavigationEvent();
            }
        }

        private void OnNavigateWebBrowserToUri(Uri navigationURL)
        {
            if (NavigateWebBrowserToUri != null)
            {
                NavigateWebBrowserToUri(navigationURL);
            }
        }

        /// <summary>
        /// Public so the view can also toggle the close button; this class shows it while the
        /// browser is in use and hides it on success or error.
        /// </summary>
        public void OnCloseButtonVisibilityChanged(Visibility visibility)
        {
            if (CloseButtonVisibilityEvent != null)
            {
                CloseButtonVisibilityEvent(visibility);
            }
        }

        private void OnRegButtonClick(string url)
        {
            try
            {
                // A null url throws here and lands in the catch, which shows the invalid-address
                // text.
                string urlString = url.Trim();

                if (!Uri.IsWellFormedUriString(urlString, UriKind.RelativeOrAbsolute))
                {
                    throw new ArgumentException(Localisation.INVALID_URL_ERROR);
                }

                //this provision to Windows network stack that there is a valid internet connection.
                Dns.GetHostName();

                // If the trimmed text is empty, nothing below runs: no navigation and no message.
                if (!string.IsNullOrEmpty(urlString))
                {
                    OnCloseButtonVisibilityChanged(Visibility.Visible);
                    if (!urlString.ToLower().Contains("http"))
                    {
                        urlString = "https://" + urlString;
                    }
                    else
                    {
                        if (!urlString.ToLower().Contains("https"))
                        {
                            // The scheme is matched in any case, so "HTTP://host" also moves to https.
                            urlString = Regex.Replace(urlString, "^http:", "https:", RegexOptions.IgnoreCase);
                        }
                    }

                    Uri fullUrl = new Uri(urlString);

                    if (fullUrl.AbsolutePath.Replace("/", "").Length == 0)
                    {
                        urlString += ConstHolder.DEF_ENROLLMENT_URL_PATH;
                    }

                    string enrollUrl = urlString;
                    string logoffUrl = String.Empty;

                    // The restart page is built beside the enrollment address. Without ".aspx" it
                    // is appended as a child with exactly one slash; with ".aspx" the last segment
                    // is replaced.
                    if (!enrollUrl.ToLower().Contains(".aspx"))
                    {
                        if (enrollUrl.EndsWith("/"))
                        {
                            logoffUrl = enrollUrl + "restart.aspx";
                        }
                        else
                        {
                            logoffUrl = enrollUrl + "/restart.aspx";
                        }
                    }
                    else
                    {
                        var index = enrollUrl.LastIndexOf("/");
                        // after the select ("https:///), so we don't end up with a "http:/"
                        if (index > 7)
                        {
                            enrollUrl = enrollUrl.Remove(index);
                        }
                        logoffUrl = enrollUrl + "/restart.aspx";
                    }
                    // A malformed result throws UriFormatException, which the catch handles.
                    Uri regFullUrl = new Uri(logoffUrl);

                    // Stored only after every earlier step succeeded, so a failed attempt keeps
                    // the previous address for the cookie lookup.
                    this.urlToNavigate = urlString;
                    this.ShowBrowserWindow(regFullUrl);
                }
            }
            catch (Exception e)
            {
                // Any failure restores the entry form, hides the close button and shows the
                // localized invalid-address text rather than the exception message.
                this.OnCloseButtonVisibilityChanged(Visibility.Hidden);
                RegContentRowVisibility = Visibility.Visible;
                ErrorLabelText = Localisation.INVALID_URL_ERROR;
                log.Error(e.Message);
            }
        }

        public void OnBrowserNavigating(CoreWebView2NavigationStartingEventArgs e)
        {
            string navigationUri = e.Uri;

            // Cancels URIs that contain "javascript:" anywhere, matched case-sensitively, unless
            // they call __doPostBack, so page postbacks still run.
            if (navigationUri.Contains("javascript:") && !navigationUri.Contains("javascript:__doPostBack"))
            {
                e.Cancel = true;
            }
        }

        //after navigating to a new page, we check the returned cookies and decide wether to move to registration window or back to Add Account window.
        public async void OnBrowserNavigated(CoreWebView2NavigationCompletedEventArgs e, string accountName, WebView2Extended appBrowser)
        {
            // Runs after every completed navigation. Cookies are read for urlToNavigate, not for
            // the page just loaded, and with no known cookie the method does nothing and browsing
            // continues. As an async void handler it catches each error here, including a null
            // urlToNavigate before any address was accepted, and shows it in the error label.
            try
            {
                Uri currentUri = new Uri(urlToNavigate);
                var cookies = await appBrowser.CoreWebView2.CookieManager.GetCookiesAsync(currentUri.ToString());
                if (ValidateCookies(cookies))
                {
                    log.Debug("AppBrowser_Navigated - Embedded browser navigated to oathprovision.aspx, clearing settings.");
                    // Not awaited: clearing continues asynchronously while the cookie list already
                    // fetched is parsed.
                    this.ClearBrowserCache(appBrowser);

                    //Store the cookie data in the newAccountInfo structure
                    log.Debug("AppBrowser_Navigated - Attempting to save cookie data.");

                    AccountInfo newAccountInfo;
                    if (StoreCookieData(out newAccountInfo, cookies))
                    {
                        if (!string.IsNullOrEmpty(accountName))
                        {
                            newAccountInfo.accountName = accountName;
                            accountName = null;
                        }
                        else
                        {
                            newAccountInfo.accountName = (new Uri(urlToNavigate)).Host;
                        }

                        log.Debug("AppBrowser_Navigated - Successfully saved cookie data.");

                        this.OnCloseButtonVisibilityChanged(Visibility.Hidden);

                        // Re-enroll keeps the old account's name, overriding the choice above, and
                        // reports the old and new accounts together.
                        if (this.currentRegType == RegistrationType.ReEnroll)
                        {
                            newAccountInfo.accountName = currentAccountInfo.accountName;
                            this.OnReEnrollAccountFinished(currentAccountInfo, newAccountInfo); //Notify UI that account has been reEnrolled
                        }
                        else
                        {
                            this.OnAddNewAccount(newAccountInfo); //Notify UI that the account has been added
                        }
                    }
                    else
                    {
                        // Rejected cookie data reaches the catch below, which shows this localized
                        // message.
                        throw new InvalidOperationException(Localisation.COULD_NOT_SAVE_COOKIE_DATA);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("AppBrowser_Navigated", ex);
                RegContentRowVisibility = Visibility.Visible;
                ErrorLabelText = ex.Message;
            }
        }

        private void OnAddNewAccount(AccountInfo newAccountInfo)
        {
            if (AddNewAccountEvent != null)
            {
                AddNewAccountEvent(newAccountInfo);
            }
        }

        private void OnReEnrollAccountFinished(AccountInfo oldAccountInfo, AccountInfo newAccountInfo)
        {
            if (ReEnrollAccountFinishedEvent != null)
            {
                ReEnrollAccountFinishedEvent(oldAccountInfo, newAccountInfo);
            }
        }

        /// <summary>
        /// Clears the browser profile's browsing data; being async void, callers cannot await it.
        /// </summary>
        private async void ClearBrowserCache(WebView2Extended appBrowser)
        {
            await appBrowser.CoreWebView2.Profile.ClearBrowsingDataAsync();
        }

        #endregion //Functions
    }
}
