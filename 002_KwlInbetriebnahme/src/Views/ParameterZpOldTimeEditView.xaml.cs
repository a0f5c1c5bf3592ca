/*
 * Code-behind for ParameterZpOldTimeEditView; its constructor does nothing except load the XAML
 * layout.
 */
using KwlInbetriebnahme.ViewModels;
using System.Windows.Controls;


namespace KwlInbetriebnahme.Views
{
    public partial class ParameterZpOldTimeEditView : UserControl
    {
        public ParameterZpOldTimeEditView()
        {
            InitializeComponent();
        }
    }
}
