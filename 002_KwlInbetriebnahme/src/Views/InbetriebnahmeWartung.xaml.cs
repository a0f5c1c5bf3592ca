/*
 * Code-behind for InbetriebnahmeWartung that only builds its XAML-declared content in the
 * constructor, with no state or logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaction logic for InbetriebnahmeWartung.xaml
    /// </summary>
    public partial class InbetriebnahmeWartung : UserControl
    {
        public InbetriebnahmeWartung()
        {
            InitializeComponent();
        }
    }
}
