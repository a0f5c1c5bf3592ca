/*
 * Code-behind for ParameterZpNewShowView that only builds its XAML-declared content, with no state
 * or logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaction logic for ParameterZpNewShowView.xaml
    /// </summary>
    public partial class ParameterZpNewShowView : UserControl
    {
        public ParameterZpNewShowView()
        {
            InitializeComponent();
        }
    }
}
