/*
 * Code-behind for the message view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace KwlInbetriebnahme.Views
{
	public partial class MessageView : UserControl
	{
		public MessageView()
		{
			InitializeComponent();
		}
	}
}
