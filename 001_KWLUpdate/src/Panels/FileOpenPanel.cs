/*
 * Shows the firmware texts of the device and of the update file in two columns, with start and
 * back buttons that raise the Next and Back events; the labels stay empty until CreateView fills
 * them.
 */
using System.Windows.Forms;

namespace KWL_Update
{
    // firmware of the unit and of the update file side by side
    public class FileOpenPanel : PanelBase
    {
        private Label LabelDevice;
        private Label LabelUpdate;

        public FileOpenPanel()
        {
            AddLabel("Gerät", 20, 20, 270, 20);
            LabelDevice = AddLabel("", 20, 45, 270, 110);
            AddLabel("Updatedatei", 300, 20, 270, 20);
            LabelUpdate = AddLabel("", 300, 45, 270, 110);
            AddLabel("Mit \"Update starten\" wird die Updatedatei auf das Gerät übertragen.", 20, 170, 540, 40);
            // Column 0 puts "Update starten" at the right and "Zurück" one slot to its left.
            AddButton("Update starten", 0, delegate { SelectionNext(); });
            AddButton("Zurück", 1, delegate { SelectionBack(); });
        }

        public void CreateView(Device_Info device, Device_Info update)
        {
            LabelDevice.Text = device.GetInfoText();
            LabelUpdate.Text = update.GetInfoText();
        }
    }
}
