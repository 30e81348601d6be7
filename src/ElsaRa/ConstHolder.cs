/*
 * Shared constants for the app: URL scheme and parameter names, OTP page colors, timing defaults,
 * registry paths and cookie names.
 */
using System.Windows.Media;

namespace ElsaRa
{
    public static class ConstHolder
    {
        /// <summary>
        /// Name of the custom URL scheme, followed by its query parameters for the server address
        /// and the account name.
        /// </summary>
        public static string URL_SCHEME_ID = "elsara";
        public static string URL_SCHEME_PARAMETER_ADDRESS = "saotpurl";
        public static string URL_SCHEME_PARAMETER_ACCOUNT_NAME = "acctname";

        public static string DEF_ENROLLMENT_URL_PATH = "/NorsaNo998";

        /// <OTP Page>
        public static Brush OTP_LABEL_COLOR_NORMAL_STATE = new SolidColorBrush(Color.FromRgb(12, 32, 40)); //(#FF0C2028)
        /// <summary>
        /// Each brush is one static instance, shared by every control that uses it.
        /// </summary>
        public static Brush OTP_PROGRESS_BAR_BACKGROUND_NORMAL_STATE = new SolidColorBrush(Color.FromRgb(186, 204, 210)); //(#FFBACCD2)
        public static Brush OTP_PROGRESSBAR_COLOR_NORMAL_STATE = new SolidColorBrush(Color.FromRgb(0, 127, 178)); //(#FF007FB2)
        public static Brush OTP_BLINK_DARK_RED_COLOR = new SolidColorBrush(Color.FromRgb(173, 38, 69)); //(#FFAD2645)
        public static Brush OTP_BLINK_LIGTH_RED_COLOR = new SolidColorBrush(Color.FromRgb(193, 42, 82)); //(#FFC12A52)
        public static Brush OTP_BLINK_PROGRESS_BAR_BACKGROUND = new SolidColorBrush(Color.FromRgb(151, 151, 151)); //(#FF979797)
        #region WPF Controls Coloring
        public static Brush DEF_TEXT_COLOR = new SolidColorBrush(Color.FromRgb(61, 77, 83)); //(#FF3D4D53);
        public static Brush OTP_EDIT_ACCOUNT_OVER_COLOR = new SolidColorBrush(Color.FromRgb(61, 77, 83)); //(#FF3D4D53)
        #endregion
        #region Timers
        /// <summary>
        /// AccountsManager falls back to these when no account supplies a value: FailedWipe with no
        /// accounts, TimeOut with no PIN account.
        /// </summary>
        public static int DEFAULT_FAILED_WIPE = 10; //ten times is default failed wipe value
        public static int DEFAULT_TIMEOUT_TO_LOCK_APP = 120; //120 sec is default timeout to lock an app
        public static int PIN_CHANGED_LABEL_VISIBILITY_TIME_IN_MSEC = 1500; //1.5 sec to display pin changed label in settings page
        public static int DEFAULT_TIME_OTP_GENERATION_INTERVAL = 60; //60 sec interval for OTP genration if not specified otherwise
        public static int DEFAULT_TIME_SHOW_PASSWORD = 180; //180 sec to show OTP pass
        #endregion

        /// <Registry>
        public static string LM_APPLICATION_REGISTRY_PATH = @"SOFTWARE\NorsaNo\Passcode\";
        /// <summary>
        /// The machine path above is read under HKEY_LOCAL_MACHINE for the reserve registration
        /// URL. This per-user path is the tree deleted under HKEY_CURRENT_USER after old data is
        /// migrated.
        /// </summary>
        public static string APPLICATION_REGISTRY_PATH = @"Software\NorsaNo\Passcode\";
        /// <summary>
        /// Internet Explorer zone map keys for trusted sites, in the Enhanced Security
        /// Configuration list and the normal list.
        /// </summary>
        public static string TRUSTED_IE_SITES_ESC_DOMAINS = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\ZoneMap\EscDomains\";
        public static string TRUSTED_IE_SITES_DOMAINS = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\ZoneMap\Domains\";

        /// <JS Cookie names>
        public static string COOKIE_TIMEINTERVAL = "TimeInterval";
        /// <summary>
        /// Cookie names for the OTP and PIN policy values. Their letter case differs from one to
        /// another, so each must be used exactly as written.
        /// </summary>
        public static string COOKIE_SERVERTIME = "ServerTime";
        public static string COOKIE_SECRETKEY = "SecretKey";
        public static string COOKIE_OTPLENGTH = "OTPLength";
        public static string COOKIE_PINCONTROL = "PINControl";
        public static string COOKIE_PINLENGTH = "pinlength";
        public static string COOKIE_TIMEOUT = "timeout";
        public static string COOKIE_FAILEDWIPE = "failedwipe";
    }
}
