/*
 * Code-behind for the GroupListView user control; its constructor only loads the control's XAML
 * markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für GroupListView.xaml
    /// </summary>
    public partial class GroupListView : UserControl
    {
        public GroupListView()
        {
            InitializeComponent();
        }
    }
}
