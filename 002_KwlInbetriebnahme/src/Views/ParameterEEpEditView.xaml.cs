/*
 * Code-behind for ParameterEEpEditView; the constructor's InitializeComponent call builds the
 * XAML-declared content, and there is no further logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization;



namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaction logic for ParameterEEpEditView.xaml
    /// </summary>
    public partial class ParameterEEpEditView : UserControl
    {
        public ParameterEEpEditView()
        {
            InitializeComponent();
        }
    }
}
