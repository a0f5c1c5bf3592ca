/*
 * Welcome page whose Next button disables itself on click before raising the Next event;
 * CreateView enables it again.
 */
using System;
using System.Windows.Forms;

namespace KWL_Update
{
    public class IntroPanel : PanelBase
    {
        private Button ButtonNext;

        public IntroPanel()
        {
            AddLabel("Willkommen zum KWL Update.\n\nBitte das Gerät über USB anschließen und auf \"Weiter\" klicken. "
                + "Danach wird die Verbindung zum Gerät aufgebaut.", 20, 20, 540, 100);
            // A named handler, so the button is disabled before Next is raised.
            ButtonNext = AddButton("Weiter", 0, OnNextClick);
        }

        public void CreateView()
        {
            ButtonNext.Enabled = true;
        }

        private void OnNextClick(object sender, EventArgs e)
        {
            // no second Next while the connection runs
            ButtonNext.Enabled = false;
            SelectionNext();
        }
    }
}
