/*
 * Code-behind for ParameterZpOldDaySelectionView, which has one bindable Title string for its
 * markup to display; the constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Views
{
   
    public partial class ParameterZpOldDaySelectionView : UserControl
    {


        /// <summary>
        /// The default is an empty string rather than null, so an unset or unbound title shows no
        /// text.
        /// </summary>
        public static DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(ParameterZpOldDaySelectionView), new UIPropertyMetadata(string.Empty));
        
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        public ParameterZpOldDaySelectionView()
        {
            InitializeComponent();
        }
    }
}
