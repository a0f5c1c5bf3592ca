/*
 * Code-behind for the HinweisListItem user control; its constructor only loads the control's XAML
 * markup through InitializeComponent, with no further logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für HinweisListItem.xaml
    /// </summary>
    public partial class HinweisListItem : UserControl
    {
        public HinweisListItem()
        {
            InitializeComponent();
        }
    }
}
