/*
 * Code-behind for EnOceanEditView: the constructor loads the XAML-defined element tree, and the
 * mouse-down and target-updated handlers have empty bodies, so those events change nothing here.
 */
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaction logic for EnOceanEditView.xaml
    /// </summary>
    public partial class EnOceanEditView : UserControl
    {
        public EnOceanEditView()
        {
            InitializeComponent();
        }

        private void Grid_MouseDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void TextBlock_TargetUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {

        }
    }
}
