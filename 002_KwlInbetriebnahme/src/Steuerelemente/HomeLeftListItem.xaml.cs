/*
 * Code-behind for a list item control that exposes one bindable string, DisplayText, for its
 * markup to show; the constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Steuerelemente
{
	public partial class HomeLeftListItem : UserControl
	{
        /// <summary>
        /// No metadata is passed, so the default value is null until something sets or binds it.
        /// </summary>
        public static DependencyProperty DisplayTextProperty = DependencyProperty.Register("DisplayText", typeof(string), typeof(HomeLeftListItem));

        public string DisplayText
        {
            get { return (string)GetValue(DisplayTextProperty); }
            set { SetValue(DisplayTextProperty, value); }
        }

        public HomeLeftListItem()
		{
			InitializeComponent();
		}


	}
}
