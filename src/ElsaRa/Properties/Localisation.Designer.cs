namespace ElsaRa.Properties {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс был автоматически создан при помощи StronglyTypedResourceBuilder
    // класс с помощью таких средств, как ResGen или Visual Studio.
    // Для добавления или удаления члена измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Localisation {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Localisation() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ElsaRa.Properties.Localisation", typeof(Localisation).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку с текстом об авторских правах.
        /// </summary>
        internal static string ABOUT_COPY_RIGTH_TEXT {
            get {
                return ResourceManager.GetString("ABOUT_COPY_RIGTH_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку с заголовком окна «О программе».
        /// </summary>
        internal static string ABOUT_TITLE {
            get {
                return ResourceManager.GetString("ABOUT_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку с информацией о версии.
        /// </summary>
        internal static string ABOUT_VERSION {
            get {
                return ResourceManager.GetString("ABOUT_VERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add account.
        /// </summary>
        internal static string ADD_ACCOUNT_BUTTON_TEXT {
            get {
                return ResourceManager.GetString("ADD_ACCOUNT_BUTTON_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Passcode.
        /// </summary>
        internal static string APPLICATION_PRODUCT_NAME {
            get {
                return ResourceManager.GetString("APPLICATION_PRODUCT_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cancel.
        /// </summary>
        internal static string BUTTON_CANCEL {
            get {
                return ResourceManager.GetString("BUTTON_CANCEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Close.
        /// </summary>
        internal static string BUTTON_CLOSE {
            get {
                return ResourceManager.GetString("BUTTON_CLOSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Enter.
        /// </summary>
        internal static string BUTTON_ENTER {
            get {
                return ResourceManager.GetString("BUTTON_ENTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Start.
        /// </summary>
        internal static string BUTTON_START {
            get {
                return ResourceManager.GetString("BUTTON_START", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cancel.
        /// </summary>
        internal static string CANCEL_BUTTON_TEXT {
            get {
                return ResourceManager.GetString("CANCEL_BUTTON_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Copied!.
        /// </summary>
        internal static string COPIED_TEXT {
            get {
                return ResourceManager.GetString("COPIED_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на COPY.
        /// </summary>
        internal static string COPY_TEXT {
            get {
                return ResourceManager.GetString("COPY_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Could not save cookie data..
        /// </summary>
        internal static string COULD_NOT_SAVE_COOKIE_DATA {
            get {
                return ResourceManager.GetString("COULD_NOT_SAVE_COOKIE_DATA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на TOKEN.
        /// </summary>
        internal static string DEF_ACCOUNT_NAME {
            get {
                return ResourceManager.GetString("DEF_ACCOUNT_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Delete.
        /// </summary>
        internal static string DELETE_BUTTON_TEXT {
            get {
                return ResourceManager.GetString("DELETE_BUTTON_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You can add one or more of your accounts. Tap the + button to get started..
        /// </summary>
        internal static string EMPTY_PAGE_LABEL_INFO_TEXT {
            get {
                return ResourceManager.GetString("EMPTY_PAGE_LABEL_INFO_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You have entered an invalid URL!.
        /// </summary>
        internal static string INVALID_URL_ERROR {
            get {
                return ResourceManager.GetString("INVALID_URL_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на A network error occured while communicating with the HID!.
        /// </summary>
        internal static string NETWORK_ERROR {
            get {
                return ResourceManager.GetString("NETWORK_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на PIN successfully changed..
        /// </summary>
        internal static string PIN_SUCCESS_CHANGED {
            get {
                return ResourceManager.GetString("PIN_SUCCESS_CHANGED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CHANGE PIN.
        /// </summary>
        internal static string PIN_WINDOW_CHANGE_PIN_TITLE {
            get {
                return ResourceManager.GetString("PIN_WINDOW_CHANGE_PIN_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Retry. Choose Another PIN.
        /// </summary>
        internal static string PIN_WINDOW_CHOOSE_ANOTHER_PIN {
            get {
                return ResourceManager.GetString("PIN_WINDOW_CHOOSE_ANOTHER_PIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Please enter your new PIN (5-15 characters).
        /// </summary>
        internal static string PIN_WINDOW_CHOOSE_NEW_PIN_INFO {
            get {
                return ResourceManager.GetString("PIN_WINDOW_CHOOSE_NEW_PIN_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Please choose a PIN (5-15 characters).
        /// </summary>
        internal static string PIN_WINDOW_CHOOSE_PIN_INFO {
            get {
                return ResourceManager.GetString("PIN_WINDOW_CHOOSE_PIN_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Please confirm your new PIN.
        /// </summary>
        internal static string PIN_WINDOW_CONFIRM_NEW_PIN {
            get {
                return ResourceManager.GetString("PIN_WINDOW_CONFIRM_NEW_PIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Please confirm your PIN.
        /// </summary>
        internal static string PIN_WINDOW_CONFIRM_PIN {
            get {
                return ResourceManager.GetString("PIN_WINDOW_CONFIRM_PIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CREATE PIN.
        /// </summary>
        internal static string PIN_WINDOW_CREATE_PIN_TITLE {
            get {
                return ResourceManager.GetString("PIN_WINDOW_CREATE_PIN_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ENTER PIN.
        /// </summary>
        internal static string PIN_WINDOW_ENTER_PIN_TITLE {
            get {
                return ResourceManager.GetString("PIN_WINDOW_ENTER_PIN_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на For this action, please enter your PIN to continue..
        /// </summary>
        internal static string PIN_WINDOW_ENTERPIN_TO_CONTINUE {
            get {
                return ResourceManager.GetString("PIN_WINDOW_ENTERPIN_TO_CONTINUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Incorrect PIN. Only 3 attempts allowed. After which all VIP credentials will be deleted from your HID. This action cannot be undone..
        /// </summary>
        internal static string PIN_WINDOW_INCORRECT_PIN_ATTEMPT {
            get {
                return ResourceManager.GetString("PIN_WINDOW_INCORRECT_PIN_ATTEMPT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на To activate your account, please re-enter existing credentials. You need to authenticate with a weak PIN only once..
        /// </summary>
        internal static string PIN_WINDOW_INFO_LABEL_TEXT {
            get {
                return ResourceManager.GetString("PIN_WINDOW_INFO_LABEL_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на . Choose a PIN with at least &lt;b&gt;&quot;5&quot;&lt;/b&gt; characters..
        /// </summary>
        internal static string PIN_WINDOW_MIGRATION_PIN_TEXT_DETAILS {
            get {
                return ResourceManager.GetString("PIN_WINDOW_MIGRATION_PIN_TEXT_DETAILS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на . This PIN will be used in the future and it will replace your currently used PIN..
        /// </summary>
        internal static string PIN_WINDOW_MIGRATION_PREVIOUS_INFO {
            get {
                return ResourceManager.GetString("PIN_WINDOW_MIGRATION_PREVIOUS_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Your PINS dont match. Type it again..
        /// </summary>
        internal static string PIN_WINDOW_PIN_DOES_NOT_MATCH {
            get {
                return ResourceManager.GetString("PIN_WINDOW_PIN_DOES_NOT_MATCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Please try again. Your PIN must be at least &lt;b&gt;&quot;5&quot;&lt;/b&gt; characters in length..
        /// </summary>
        internal static string PIN_WINDOW_PIN_ERROR_INFO {
            get {
                return ResourceManager.GetString("PIN_WINDOW_PIN_ERROR_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Update PIN.
        /// </summary>
        internal static string PIN_WINDOW_UPDATE_PIN_BUTTON {
            get {
                return ResourceManager.GetString("PIN_WINDOW_UPDATE_PIN_BUTTON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Your PIN is considered weak. A strong PIN is composed of at least 5 characters. Please try again!.
        /// </summary>
        internal static string PIN_WINDOW_WEAK_PIN {
            get {
                return ResourceManager.GetString("PIN_WINDOW_WEAK_PIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на . &lt;p&gt;A strong PIN is composed of at least &lt;b&gt;&quot;5&quot;&lt;/b&gt; characters.&lt;/p&gt;.
        /// </summary>
        internal static string PIN_WINDOW_WEAK_PIN_PART_DETAILS {
            get {
                return ResourceManager.GetString("PIN_WINDOW_WEAK_PIN_PART_DETAILS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Re-enroll.
        /// </summary>
        internal static string RE_ENROLL_BUTTON_TEXT {
            get {
                return ResourceManager.GetString("RE_ENROLL_BUTTON_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Please enter your registration URL.
        /// </summary>
        internal static string REGISTRATION_ENTER_URL {
            get {
                return ResourceManager.GetString("REGISTRATION_ENTER_URL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Registration URL has been provided by your administrator.
        /// </summary>
        internal static string REGISTRATION_PROVIDED_URL_BY_ADMIN {
            get {
                return ResourceManager.GetString("REGISTRATION_PROVIDED_URL_BY_ADMIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на setup.
        /// </summary>
        internal static string REGISTRATION_WINDOW_TITLE_NAME {
            get {
                return ResourceManager.GetString("REGISTRATION_WINDOW_TITLE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Enter URL.
        /// </summary>
        internal static string WATERMARK_TEXT {
            get {
                return ResourceManager.GetString("WATERMARK_TEXT", resourceCulture);
            }
        }
    }
}
