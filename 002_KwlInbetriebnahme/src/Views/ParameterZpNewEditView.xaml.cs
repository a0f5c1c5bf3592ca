/*
 * Code-behind for ParameterZpNewEditView; its constructor does nothing except load the XAML
 * layout.
 */
using System.Windows.Controls;
using KwlInbetriebnahme.Datenbankstrukturen;



namespace KwlInbetriebnahme.Views
{
    public partial class ParameterZpNewEditView : UserControl
    {

        public ParameterZpNewEditView()
        {
            InitializeComponent();
        }
       
    }
}
