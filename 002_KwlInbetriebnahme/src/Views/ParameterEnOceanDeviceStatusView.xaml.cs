/*
 * Code-behind for ParameterEnOceanDeviceStatusView that only builds its XAML-declared content; it
 * holds no state or logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaction logic for ParameterEnOceanDeviceStatusView.xaml
    /// </summary>
    public partial class ParameterEnOceanDeviceStatusView : UserControl
    {
        public ParameterEnOceanDeviceStatusView()
        {
            InitializeComponent();
        }
    }
}
