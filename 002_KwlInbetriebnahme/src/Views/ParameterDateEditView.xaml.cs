/*
 * Code-behind for the date edit view, whose constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace KwlInbetriebnahme.Views
{
	/// <summary>
	/// Interaktionslogik für ParameterDateEditView.xaml
	/// </summary>
	public partial class ParameterDateEditView : UserControl
	{
		public ParameterDateEditView()
		{
			InitializeComponent();
		}
	}
}
