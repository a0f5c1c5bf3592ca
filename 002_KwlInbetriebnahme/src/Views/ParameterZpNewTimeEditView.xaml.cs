/*
 * Code-behind for ParameterZpNewTimeEditView whose constructor only calls InitializeComponent to
 * build the XAML-declared content; no state is kept.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization;



namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaction logic for ParameterZpNewTimeEditView.xaml
    /// </summary>
    public partial class ParameterZpNewTimeEditView : UserControl
    {
        public ParameterZpNewTimeEditView()
        {
            InitializeComponent();
        }
    }
}
