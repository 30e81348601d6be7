/*
 * Sets up the process at startup: the thread and WPF cultures follow the system's default
 * language, log4net is reset to write to a single log file, and WpfSingleInstance.Make runs before
 * the base startup handling. Language and logging are set up first, so anything shown or logged in
 * the later steps already uses them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace ElsaRa
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Returns the system default language identifier, which CultureInfo.GetCultureInfo accepts
        /// as an LCID.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern short GetSystemDefaultLangID();

        protected override void OnStartup(StartupEventArgs e)
        {
            InitLang();
            InitLogger();
            WpfSingleInstance.Make();
            base.OnStartup(e);
        }
        
        private void InitLang()
        {
            var culture = CultureInfo.GetCultureInfo(GetSystemDefaultLangID());
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            ElsaRa.Properties.Localisation.Culture = culture;
            // WPF elements do not take their language from the thread culture, so the default of
            // FrameworkElement.Language is overridden; elements created afterwards format bound
            // values with this culture.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                      typeof(FrameworkElement),
                      new FrameworkPropertyMetadata(
                      XmlLanguage.GetLanguage(culture.IetfLanguageTag)));
        }
        
        private void InitLogger()
        {
            // reset logger configuration
            var hierarchy = (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository();
            hierarchy.Root.RemoveAllAppenders();
            
            // The log path is ApplicationData\<entry assembly name>\<entry assembly name>.log;
            // MinimalLock opens the file only for each write, and AppendToFile keeps entries from
            // earlier sessions.
            var fa = new FileAppender
            {
                AppendToFile = true,
                LockingModel = new FileAppender.MinimalLock(),
                File = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Assembly.GetEntryAssembly().GetName().Name, $"{Assembly.GetEntryAssembly().GetName().Name + ".log"}")
            };

            var patternLayout = new PatternLayout
            {
                ConversionPattern = "%date %level %logger - %message%newline%exception"
            };

            // The layout is activated and attached before the appender is activated, so the
            // appender starts with a working layout.
            patternLayout.ActivateOptions();
            fa.Layout = patternLayout;
            fa.ActivateOptions();

            // configuration
            BasicConfigurator.Configure(fa);
        }
    }
}
