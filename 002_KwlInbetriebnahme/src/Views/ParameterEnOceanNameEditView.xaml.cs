/*
 * Code-behind for ParameterEnOceanNameEditView whose constructor only calls InitializeComponent to
 * build the XAML-declared content; no state is kept.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization;


namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaction logic for ParameterEnOceanNameEditView.xaml
    /// </summary>
    public partial class ParameterEnOceanNameEditView : UserControl
    {

        public ParameterEnOceanNameEditView()
        {
            InitializeComponent();
        }

    }
}
