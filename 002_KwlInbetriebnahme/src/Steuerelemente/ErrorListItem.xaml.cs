/*
 * Code-behind for the ErrorListItem user control; its constructor only loads the control's XAML
 * markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für ErrorListItem.xaml
    /// </summary>
    public partial class ErrorListItem : UserControl
    {
        public ErrorListItem()
        {
            InitializeComponent();
        }
    }
}
