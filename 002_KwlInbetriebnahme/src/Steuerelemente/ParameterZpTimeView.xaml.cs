/*
 * Code-behind for a user control that loads its XAML markup and adds a DynamicText string
 * dependency property for the markup or a parent to bind to.
 */
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für ParameterZpTimeView.xaml
    /// </summary>
    public partial class ParameterZpTimeView : UserControl
    {
        /// <summary>
        /// The metadata sets the default to null, so DynamicText is null until something assigns
        /// it.
        /// </summary>
        public static readonly DependencyProperty DynamicTextProperty =
            DependencyProperty.Register("DynamicText", typeof(string), typeof(ParameterZpTimeView),
                                                        new FrameworkPropertyMetadata(null));
        public string DynamicText
        {
            get { return (string)GetValue(DynamicTextProperty); }
            set { SetValue(DynamicTextProperty, value); }
        }

        public ParameterZpTimeView()
        {
            InitializeComponent();
        }
    }
}
