/*
 * Code-behind for ParameterZpOldEditView; the constructor's InitializeComponent call builds the
 * XAML-declared content, and there is no further logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization;



namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaction logic for ParameterZpOldEditView.xaml
    /// </summary>
    public partial class ParameterZpOldEditView : UserControl
    {

        public ParameterZpOldEditView()
        {
            InitializeComponent();
        }

    }
}
