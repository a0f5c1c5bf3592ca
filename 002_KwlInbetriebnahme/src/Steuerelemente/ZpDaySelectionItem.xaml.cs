/*
 * Code-behind for the ZpDaySelectionItem user control, which loads its XAML markup and adds its
 * own Content dependency property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace KwlInbetriebnahme.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für ZpDaySelectionItem.xaml
    /// </summary>
    public partial class ZpDaySelectionItem : UserControl
    {
        /// <summary>
        /// This static field hides the inherited ContentControl.ContentProperty and registers a
        /// separate property, so assigning Content through this class does not replace the visual
        /// content loaded by InitializeComponent.
        /// </summary>
        public static DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ZpDaySelectionItem));
        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }
        public ZpDaySelectionItem()
        {
            InitializeComponent();
        }
    }
}
