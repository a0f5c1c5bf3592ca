using System.Windows;
using KwlInbetriebnahme.ViewModel;

namespace KwlInbetriebnahme
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = new MainViewModel();
        }
    }
}
