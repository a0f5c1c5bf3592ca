/*
 * Code-behind for a day-selection view that exposes a bindable Title string for its markup; the
 * constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Views
{

	public partial class ParameterZpCopyDaySelectionView : UserControl
	{

		/// <summary>
		/// The default is an empty string rather than null, so an unset title shows no text.
		/// </summary>
		public static DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(ParameterZpCopyDaySelectionView), new UIPropertyMetadata(string.Empty));

		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		public ParameterZpCopyDaySelectionView()
		{
			InitializeComponent();
		}
	}

}
