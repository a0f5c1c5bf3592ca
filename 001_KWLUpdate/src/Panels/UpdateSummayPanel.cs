/*
 * Closing page after a successful update, showing the firmware text from before and after side by
 * side once CreateView is called.
 */
using System.Windows.Forms;

namespace KWL_Update
{
    // firmware before and after the update
    public class UpdateSummayPanel : PanelBase
    {
        private Label LabelBefore;
        private Label LabelAfter;

        public UpdateSummayPanel()
        {
            AddLabel("Das Update wurde erfolgreich abgeschlossen.", 20, 20, 540, 20);
            AddLabel("Vor dem Update", 20, 55, 270, 20);
            LabelBefore = AddLabel("", 20, 80, 270, 110);
            AddLabel("Nach dem Update", 300, 55, 270, 20);
            LabelAfter = AddLabel("", 300, 80, 270, 110);
        }

        public void CreateView(Device_Info before, Device_Info after)
        {
            // Both arguments are dereferenced, so a null one throws NullReferenceException.
            LabelBefore.Text = before.GetInfoText();
            LabelAfter.Text = after.GetInfoText();
        }
    }
}
