/*
 * Code-behind for the GroupListItem user control; its constructor only loads the control's XAML
 * markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für GroupListItem.xaml
    /// </summary>
    public partial class GroupListItem : UserControl
    {
        public GroupListItem()
        {
            InitializeComponent();
        }
    }
}
