/*
 * Code-behind for the day-selection view that loads its XAML content and exposes a Title string as
 * a dependency property, so Title can be bound, styled or set from markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization;



namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaction logic for ParameterZpNewDaySelectionView.xaml
    /// </summary>
    public partial class ParameterZpNewDaySelectionView : UserControl
    {
        /// <summary>
        /// Registered with an empty-string default, so Title reads as an empty string, not null,
        /// until a value is set.
        /// </summary>
        public static DependencyProperty TitleProperty =
        DependencyProperty.Register("Title", typeof(string), typeof(ParameterZpNewDaySelectionView), new UIPropertyMetadata(string.Empty));
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public ParameterZpNewDaySelectionView()
        {
            InitializeComponent();
        }
    }
}
