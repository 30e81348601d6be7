/*
 * Shows a splash window for three seconds after it loads, then replaces it with the main window.
 */
using System;
using System.Reflection;
using System.Timers;
using System.Windows;

namespace ElsaRa
{
    /// <summary>
    /// Interaction logic for Splash.xaml
    /// </summary>
    public partial class Splash : Window
    {
        public Splash()
        {
            InitializeComponent();
            Loaded += OnWindowLoaded;
            labelProductName.Text = Properties.Localisation.APPLICATION_PRODUCT_NAME;
            Title = Assembly.GetEntryAssembly().GetName().Name;
        }

        void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the window work is
            // marshalled to the UI thread with Dispatcher.Invoke; the timer is stopped first
            // because it would otherwise fire again every 3000 ms.
            var timer = new Timer();
            timer.Interval = 3000;
            timer.Elapsed += (objSender, elapsedEventArgs) =>
            {
                timer.Stop();
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        // The main window is shown before the splash closes, so a window stays
                        // open throughout the handover.
                        Hide();
                        var mainWindow = new MainWindow(new ViewModels.MainWindowViewModel());
                        mainWindow.Show();
                        Close();
                    }
                 ));
            };

            timer.Start();
        }

        /*******************
         * private methods *
         *******************/

        private delegate void CloseSplashDelegate();
    }
}
