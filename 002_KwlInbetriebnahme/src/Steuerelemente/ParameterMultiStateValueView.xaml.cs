using Dratelio.Interface.Gruppen;
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für ParameterMultiStateValueView.xaml
    /// </summary>
    public partial class ParameterMultiStateValueView : UserControl
    {
        public ParameterMultiStateValueView()
        {
            // Builds the element tree from ParameterMultiStateValueView.xaml; the root is named
            // _this.
            InitializeComponent();
        }
    }
}
