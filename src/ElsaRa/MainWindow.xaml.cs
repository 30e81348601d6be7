using System.Windows;
using System.Windows.Input;
using ElsaRa.ViewModels;

namespace ElsaRa
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow(MainWindowViewModel viewModel)
        {
            InitializeComponent();
            Title = Properties.Localisation.APPLICATION_PRODUCT_NAME;
            DataContext = viewModel;
            viewModel.InitViewModel();
        }

        // The window has no system chrome, so the header moves it.
        private void OnHeaderMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
