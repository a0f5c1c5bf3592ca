/*
 * Builds a fixed 400 by 160 error view in code, with a bold title, an info text and an OK button;
 * OK closes only the form handed in through AssignForm.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace KWL_Update.MessageBox
{
    // error message shown in a form of its own size; OK closes the form
    public class MessageError : UserControl
    {
        /// <summary>
        /// Null until AssignForm is called; OK then does nothing.
        /// </summary>
        private Form HostForm;

        public MessageError(String text, String info)
        {
            Size = new Size(400, 160);
            Label LabelText = new Label();
            LabelText.Text = text;
            LabelText.Font = new Font(Font, FontStyle.Bold);
            LabelText.SetBounds(15, 15, 370, 20);
            Label LabelInfo = new Label();
            LabelInfo.Text = info;
            LabelInfo.SetBounds(15, 45, 370, 60);
            Button ButtonOk = new Button();
            ButtonOk.Text = "OK";
            ButtonOk.SetBounds(300, 120, 85, 25);
            // Wired to OnOkClick, the only path by which this control closes its window.
            ButtonOk.Click += new EventHandler(OnOkClick);
            Controls.Add(LabelText);
            Controls.Add(LabelInfo);
            Controls.Add(ButtonOk);
        }

        public void AssignForm(Form form)
        {
            HostForm = form;
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            if (HostForm != null)
            {
                HostForm.Close();
            }
        }
    }
}
