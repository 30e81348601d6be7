using System.Reflection;
using System.Windows;

namespace ElsaRa
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            Title = Properties.Localisation.ABOUT_TITLE;
            labelProductName.Text = Properties.Localisation.APPLICATION_PRODUCT_NAME;
            // The version comes from the executing assembly and is placed into the localised
            // format string.
            labelVersion.Text = string.Format(Properties.Localisation.ABOUT_VERSION, Assembly.GetExecutingAssembly().GetName().Version);
            labelCopyright.Text = Properties.Localisation.ABOUT_COPY_RIGTH_TEXT;
            closeButton.Content = Properties.Localisation.BUTTON_CLOSE;
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
