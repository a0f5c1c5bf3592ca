/*
 * Shows the connected unit's firmware and takes the path of an update file, typed or chosen in a
 * file dialog; Next stays disabled until the path names an existing file, and FileName hands that
 * path to the caller.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace KWL_Update
{
    // firmware of the connected unit and the choice of the update file
    public class InfoPanel : PanelBase
    {
        private Label LabelDevice;
        private TextBox TextBoxFile;
        private Button ButtonNext;

        public String FileName
        {
            get { return TextBoxFile.Text; }
        }

        public InfoPanel()
        {
            AddLabel("Angeschlossenes Gerät", 20, 20, 540, 20);
            LabelDevice = AddLabel("", 20, 45, 540, 90);
            AddLabel("Updatedatei", 20, 150, 540, 20);
            TextBoxFile = new TextBox();
            TextBoxFile.SetBounds(20, 175, 440, 23);
            TextBoxFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            TextBoxFile.TextChanged += new EventHandler(OnFileNameChanged);
            Controls.Add(TextBoxFile);
            Button ButtonBrowse = new Button();
            ButtonBrowse.Text = "Durchsuchen";
            ButtonBrowse.SetBounds(470, 174, 95, 25);
            ButtonBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ButtonBrowse.Click += new EventHandler(OnBrowseClick);
            Controls.Add(ButtonBrowse);
            ButtonNext = AddButton("Weiter", 0, delegate { SelectionNext(); });
            // Disabled at first because the box starts empty; only OnFileNameChanged enables it.
            ButtonNext.Enabled = false;
        }

        public void CreateView(Device_Info info)
        {
            LabelDevice.Text = info.GetInfoText();
        }

        private void OnBrowseClick(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Firmware und Updatepakete (*.firmware;*.update)|*.firmware;*.update|Alle Dateien (*.*)|*.*";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Setting Text raises TextChanged, so a chosen file passes the same check as a
                // typed one.
                TextBoxFile.Text = dialog.FileName;
            }
        }

        private void OnFileNameChanged(object sender, EventArgs e)
        {
            // File.Exists gives false for an empty text, an invalid path or a folder, so these
            // keep Next disabled; the file's content is not checked here.
            ButtonNext.Enabled = File.Exists(TextBoxFile.Text);
        }
    }
}
