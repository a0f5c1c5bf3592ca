/*
 * Code-behind that loads the XAML content of ParameterStringValueEditView; no base type is named
 * in this declaration.
 */
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaction logic for ParameterStringValueEditView.xaml
    /// </summary>
    public partial class ParameterStringValueEditView
    {
        public ParameterStringValueEditView()
        {
            InitializeComponent();
        }
    }
}
