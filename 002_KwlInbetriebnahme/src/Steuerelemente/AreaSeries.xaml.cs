/*
 * Code-behind for the AreaSeries user control; its constructor only loads the control's XAML
 * markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für AreaSeries.xaml
    /// </summary>
    public partial class AreaSeries : UserControl
    {
        public AreaSeries()
        {
            InitializeComponent();
        }
    }
}
