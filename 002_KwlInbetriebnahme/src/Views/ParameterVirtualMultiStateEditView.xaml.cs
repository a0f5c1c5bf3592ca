/*
 * Code-behind for ParameterVirtualMultiStateEditView; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace KwlInbetriebnahme.Views
{
	public partial class ParameterVirtualMultiStateEditView : UserControl
	{
		public ParameterVirtualMultiStateEditView()
		{
			InitializeComponent();
		}
	}
}
