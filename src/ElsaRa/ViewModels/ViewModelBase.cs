/*
 * Base for the window view models. It raises property change notifications for bindings and offers
 * events, some with no arguments and some carrying a bool, that ask the main window to switch
 * pages, toggle header buttons, lock the app or delete accounts. Each On helper invokes its event
 * only when a subscriber exists, so raising it with no listener does nothing. Subclasses set
 * TitleName and CurrentPageType.
 */
using System;
using System.ComponentModel;

namespace ElsaRa.ViewModels
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        #region Events

        public event PropertyChangedEventHandler PropertyChanged; //Handles property changed

        public event EmptyEventHandler ShowAddAccountWindow;

        public event HeaderButtonVisibilityChangeEventHandler HeaderEditButtonVisibilityChange;

        public event HeaderButtonVisibilityChangeEventHandler HeaderPinButtonVisibilityChange;

        public event EmptyEventHandler BackToMainPageEvent;

        public event EmptyEventHandler DeleteAllAccountsEvent;

        public event EmptyEventHandler LockApp;

        public event EmptyEventHandler ShowHomePage;

        public event EmptyEventHandler WindowStateChanged;

        #endregion Events

        public delegate void EmptyEventHandler();

        public delegate void FormValueChangedHandler(int value);

        public delegate void HeaderButtonVisibilityChangeEventHandler(bool visible);//bool = 1, button visible, else, false

        /// <summary>
        /// Checks the name first, so a misspelled name throws at once instead of updating nothing.
        /// The handler is copied to a local so an unsubscribe between the null check and the call
        /// cannot make it null.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            this.VerifyPropertyName(propertyName);

            var handler = this.PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        //Use this to verify that the property exists
        private void VerifyPropertyName(string propertyName)
        {
            // TypeDescriptor looks up the public properties of the runtime type, so subclass
            // property names pass; the check runs on every notification.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                throw new Exception("Invalid property name: " + propertyName);
            }
        }

        #region PropertyBinding

        private string titleName;

        /// <summary>
        /// Notifies only when the title actually changes.
        /// </summary>
        public string TitleName
        {
            get { return this.titleName; }
            set
            {
                if (this.titleName == value)
                    return;

                this.titleName = value;
                this.OnPropertyChanged("TitleName");
            }
        }
        

        /// <summary>
        /// Set by subclasses, as RegistrationWindowViewModel does with RegistrationWindowPage;
        /// changes raise no notification.
        /// </summary>
        public PageType CurrentPageType
        {
            get;
            protected set;
        }

        /// <summary>
        /// The base returns false; subclasses can override it.
        /// </summary>
        public virtual bool IsLockedView
        {
            get
            {
                return false;
            }
        }

        #endregion PropertyBinding

        public void OnShowAddAccountWindow()
        {
            //notify Main Window to "Add account" page
            if (ShowAddAccountWindow != null)
            {
                ShowAddAccountWindow();
            }
        }

        //this event notifies main window to change visibility of Header -> EditButton
        public void OnHeaderEditButtonVisibilityChange(bool visible)
        {
            if (HeaderEditButtonVisibilityChange != null)
            {
                HeaderEditButtonVisibilityChange(visible);
            }
        }

        //this event notifies main window to change visibility of Header -> Pin Button
        public void OnHeaderPinButtonVisibilityChange(bool visible)
        {
            if (HeaderPinButtonVisibilityChange != null)
            {
                HeaderPinButtonVisibilityChange(visible);
            }
        }

        public void OnBackToMainPage()
        {
            if (BackToMainPageEvent != null)
            {
                BackToMainPageEvent();
            }
        }

        //this function sends a signal to delete all records from DB
        public void OnViewModelDeleteAllAccounts()
        {
            if (DeleteAllAccountsEvent != null)
            {
                DeleteAllAccountsEvent();
            }
        }

        public void OnLockApp()
        {
            if (LockApp != null)
            {
                LockApp();
            }
        }

        public void OnShowHomePage()
        {
            if (ShowHomePage != null)
            {
                ShowHomePage();
            }
        }

        //notify main windows that window state has changed
        public void OnWindowStateChanged()
        {
            if (WindowStateChanged != null)
            {
                WindowStateChanged();
            }
        }
    }

    public enum HeaderButtonEnum
    {
        HomeButton,
        AddAccountButton,
        EditAccountButton,
        ChangePinButton,
        AboutButton
    }

    public enum OtpPageEnum
    {
        OtpPage,
        ReEnrollPage,
        DeletePage
    }

    public enum PageType
    {
        OTPWindowPage,
        RegistrationWindowPage,
        PinWindowPage
    }

    /// <summary>
    /// ReEnroll makes RegistrationWindowViewModel raise ReEnrollAccountFinishedEvent instead of
    /// AddNewAccountEvent.
    /// </summary>
    public enum RegistrationType
    {
        AddNewAccount,
        ReEnroll
    }
}
