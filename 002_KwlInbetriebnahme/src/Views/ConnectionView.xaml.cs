/*
 * Code-behind for ConnectionView: the constructor builds the XAML-declared content, and the USB
 * click handler performs no action.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.DataVisualization.Charting;

namespace KwlInbetriebnahme.Views
{
    public partial class ConnectionView : UserControl
    {
        public ConnectionView()
        {
            InitializeComponent();
        }

        private void USB_Click_1(object sender, RoutedEventArgs e)
        {

        }
    }
}
