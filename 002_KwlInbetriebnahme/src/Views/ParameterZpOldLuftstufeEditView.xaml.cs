/*
 * Code-behind for ParameterZpOldLuftstufeEditView; it has no logic beyond loading its XAML-defined
 * layout in the constructor.
 */
using System.Windows.Controls;
using KwlInbetriebnahme.Datenbankstrukturen;
using KwlInbetriebnahme.KWL;
using KwlInbetriebnahme.KWLTelegramm;

namespace KwlInbetriebnahme.Views
{
    public partial class ParameterZpOldLuftstufeEditView : UserControl
    {

        public ParameterZpOldLuftstufeEditView()
        {
            InitializeComponent();
        }
    }
}
