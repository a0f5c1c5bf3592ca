/*
 * Code-behind that only loads the XAML-declared content of FactorySettingsUpdateView; it holds no
 * state or logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaction logic for FactorySettingsUpdateView.xaml
    /// </summary>
    public partial class FactorySettingsUpdateView : UserControl
    {
        public FactorySettingsUpdateView()
        {
         InitializeComponent();
        }

    }
}
