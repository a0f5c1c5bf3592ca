/*
 * Code-behind for the home screen view, which loads its XAML layout in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace KwlInbetriebnahme.Views
{
	public partial class HomeView : UserControl
	{
		public HomeView()
		{
			InitializeComponent();
		}

		private void ListView_MouseDown_1(object sender, MouseButtonEventArgs e)
		{
	
		}
	}
}
