/*
 * Code-behind for a user control whose code does nothing beyond loading its XAML-defined layout in
 * the constructor.
 */
using System.Windows.Controls;


namespace KwlInbetriebnahme.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für DatumUhrzeitItem.xaml
    /// </summary>
    public partial class DatumUhrzeitItem : System.Windows.Controls.UserControl
	{
		public DatumUhrzeitItem()
		{
			InitializeComponent();
		
		}

	
	}
}
