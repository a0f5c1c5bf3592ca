// Stand-in for the WPF chart toolkit (System.Windows.Controls.DataVisualization.Toolkit),
// which is not to be had here: only the Chart control that Steuerelemente/AreaSeries.xaml places.
namespace System.Windows.Controls.DataVisualization.Charting
{
    public class Chart : Control
    {
    }
}
