using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaction logic for GroupIconView.xaml
    /// </summary>
    public partial class GroupIconView : UserControl
    {
        public GroupIconView()
        {
            // Loads the markup. Named elements are usable only after this call.
            InitializeComponent();
        }
    }
}
