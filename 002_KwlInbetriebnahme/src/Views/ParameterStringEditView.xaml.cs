using System.Windows;

namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaction logic for ParameterStringEditView.xaml
    /// </summary>
    public partial class ParameterStringEditView
    {
        public ParameterStringEditView()
        {
            // Loads the XAML markup. Named elements are null until then.
            InitializeComponent();
        }
    }
}
