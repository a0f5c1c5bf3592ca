/*
 * Code-behind for the time edit view, whose constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace KwlInbetriebnahme.Views
{
	/// <summary>
	/// Interaktionslogik für ParameterTimeEditView.xaml
	/// </summary>
	public partial class ParameterTimeEditView : UserControl
	{
		public ParameterTimeEditView()
		{
			InitializeComponent();
		}
	}
}
