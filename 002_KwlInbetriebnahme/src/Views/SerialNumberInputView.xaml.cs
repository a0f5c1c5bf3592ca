/*
 * Code-behind for serial-number entry that filters typed text so that only ASCII letters and
 * digits reach the text box.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaction logic for SerialNumberInputView.xaml
    /// </summary>
    public partial class SerialNumberInputView : UserControl
    {
        public SerialNumberInputView()
        {
         InitializeComponent();
        }
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string allowed = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            // The typed text is tested as a substring of the allowed set; marking a rejected
            // character as handled stops the TextBox from inserting it.
            if (!allowed.Contains(e.Text)) e.Handled = true;
            base.OnPreviewTextInput(e);
        }
    }
}
