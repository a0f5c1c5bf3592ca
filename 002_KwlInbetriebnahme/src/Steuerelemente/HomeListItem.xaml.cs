/*
 * Code-behind for the HomeListItem user control, which loads its XAML markup and adds a Content
 * dependency property of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für HomeListItem.xaml
    /// </summary>
    public partial class HomeListItem : UserControl
    {
        /// <summary>
        /// Registered for HomeListItem and held in this static field, which hides the inherited
        /// ContentControl.ContentProperty; setting Content through this class stores the value
        /// separately, so it does not replace the content built by InitializeComponent.
        /// </summary>
        public static DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(HomeListItem));
        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public HomeListItem()
        {
            InitializeComponent();
        }
    }
}
